using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace Combat
{
    public partial class PedScript : Script
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PreparePed(Ped o)
        {
            CallNative(unchecked((Hash)(-4032282232082276974L)), new InputArgument[] { o, (InputArgument)ToInputArgument(attackIndex) });

            CallNative(unchecked((Hash)(-4673070063755315283L)), new InputArgument[] { (InputArgument)ToInputArgument(5), attackIndex, groupIndex });

            SetAlwaysKeepTask(o, true);

            LeaveVehicle2(TaskOf(o), GetPedVehicle(o), false);

            // The bat is equipped only when the ped was unarmed, so an armed ped keeps its current
            // weapon in hand.
            bool flag = ((Weapon)GetCurrentWeapon(WeaponsOf(o))).Hash == WeaponHash.Unarmed;
            GiveWeapon(WeaponsOf(o), WeaponHash.Bat, 1, flag, true);

            // Prepared peds are remembered so they can be cleared later.
            pedsToClear.Add(o);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdatePedestrians()
        {
            // Nothing is tuned or shown unless at least one mode is on or a change is pending.
            bool isActive = EntryCount(activeTasks) > 0 || isPaused4 || isDisabled || isFleeEnabled || hasPendingChange;
            if (!isActive)
            {
                return;
            }

            CallNative(unchecked((Hash)(-7646032285877768974L)), new InputArgument[] { (InputArgument)ToInputArgumentFloat(2f) });
            Function.Call((Hash)8815058788752046232L, new InputArgument[] { (InputArgument)ToInputArgumentFloat(2f), (InputArgument)ToInputArgumentFloat(2f) });
            CallNative((Hash)2619521048766764343L, new InputArgument[] { (InputArgument)ToInputArgumentFloat(2f) });
            CallNative(unchecked((Hash)(-5497991812566059053L)), new InputArgument[] { (InputArgument)ToInputArgumentFloat(2f) });

            if (activeTarget != null)
            {
                Function.Call(unchecked((Hash)(-2659617315630001164L)), new InputArgument[] { (InputArgument)Game.Player, (InputArgument)ToInputArgument(1) });
            }

            // Scales with task count and is capped at 2, e.g. 50 tasks give 0.5 and a spawnRate of
            // 13; 300 tasks give 2 and 50. checked throws if the result leaves the short range.
            double rate = SmallerValue(2d, EntryCount(activeTasks) / 100d);
            spawnRate = checked((short)RoundValue(25d * rate));

            Engine.NativeCalls.ShowSubtitle(string.Concat(new string[]
            {
                (string)GetLocalizedText(17042),
                (string)IntToText(EntryCount(activeTasks)),
                (string)GetLocalizedText(17052),
                Conversions.ToString(GetPedCount(nearbyPeds)),
                Localization.HashLookup.GetText(17066),
                (string)IntToText(GetIntListCount(recentHandles)),
                Localization.HashLookup.GetText(17080),
                (string)IntToText(lostHandles.Count)
            }), 100);

            DateTime now = GetCurrentTime();
            TimeSpan timeSpan = now.Subtract(startTime);
            // The pedestrian scan runs at most once per second; startTime is reset before the work
            // so a slow pass does not trigger again on the next frame.
            if (timeSpan.TotalMilliseconds > 1000d)
            {
                startTime = DateTime.Now;
                // nearbyPeds is rebuilt from scratch on each scan, then sorted by distance
                // afterwards.
                ClearPedList(nearbyPeds);

                // Walks backwards so RemovePedAt does not shift the indices still to be visited;
                // dead or missing peds are dropped from the recover list.
                for (int i = GetPedCount(pedsToRecover) - 1; i >= 0; i--)
                {
                    if (!CheckState(pedsToRecover[i]) || !pedsToRecover[i].IsAlive)
                    {
                        RemovePedAt(pedsToRecover, i);
                    }
                }

                // Same backward pruning for the flee list, so later handle lookups only meet live
                // peds.
                for (int i = pedsToFlee.Count - 1; i >= 0; i--)
                {
                    if (!CheckState(pedsToFlee[i]) || !IsAlive(pedsToFlee[i]))
                    {
                        RemovePedAt(pedsToFlee, i);
                    }
                }

                Ped[] array = (Ped[])NearbyPeds(Engine.NativeCalls.GetPlayerPosition(), 100f);
                for (int i = 0; i < array.Length; i++)
                {
                    Ped peditem = array[i];
                    try
                    {
                        // Only peds that still exist and are not already tracked go on; CheckState
                        // runs first so IsPedTracked is never asked about a missing ped.
                        bool isUntracked = CheckState(peditem) && Conversions.ToBoolean(Operators.NotObject(IsPedTracked(peditem)));
                        if (!ToBool(isUntracked))
                        {
                            continue;
                        }

                        if (peditem.IsHuman)
                        {
                            if (!IsAlive(peditem))
                            {
                                bool isStranger = ToBool(InvertValue(IsPedTracked(peditem))) && !AreEqual(peditem, PlayerCharacter(LocalPlayer()));
                                if (ToBool(isStranger))
                                {
                                    UpdatePedBehavior(null, peditem, false);
                                }
                                continue;
                            }

                            bool isCandidate = false;
                            if ((isDisabled || isFleeEnabled) && ToBool(InvertValue(IsPedTracked(peditem))))
                            {
                                isCandidate = !Engine.NativeCalls.IsRelated(peditem, PlayerCharacter(Game.Player));
                            }

                            if (ToBool(isCandidate))
                            {
                                bool isHostile = Engine.NativeCalls.IsHostile(peditem);
                                if ((isDisabled && !isHostile) || (isFleeEnabled && isHostile))
                                {
                                    UpdatePedBehavior(null, peditem, false);
                                }
                            }
                        }

                        nearbyPeds.Add(peditem);
                        now = GetCurrentTime();
                        timeSpan = now.Subtract(lastAlertTime);
                        // Nearby peds are only stirred up within 10 seconds of lastAlertTime, and
                        // only when IsSelectionReady is false for them.
                        if (timeSpan.TotalMilliseconds < 10000d && !IsSelectionReady(peditem))
                        {
                            if (IsPedInCombat(peditem) || IsPedInMeleeCombat(peditem))
                            {
                                PreparePed(peditem);
                            }
                            else
                            {
                                Vector3 velocity = Vector3.Zero;
                                bool isRunning = false;
                                if (IsPedFleeing(peditem))
                                {
                                    velocity = GetEntityVelocity(peditem);
                                    // Only a fleeing ped moving faster than 5 units per second
                                    // counts as running.
                                    isRunning = velocity.Length() > 5f;
                                }

                                if (isRunning)
                                {
                                    // A running ped is handled in two passes about a second apart:
                                    // the first pass ragdolls it and records it, and if it is
                                    // still running on the next pass it cowers for 2000 and is
                                    // moved to the flee list.
                                    if (Engine.NativeCalls.ContainsHandle(pedsToRecover, peditem.Handle))
                                    {
                                        MakePedCower(TaskOf(peditem), 2000);
                                        pedsToRecover.Remove(peditem);
                                        // Guarded so a ped is added to the flee list at most once.
                                        if (!Engine.NativeCalls.ContainsHandle(pedsToFlee, HandleOf(peditem)))
                                        {
                                            pedsToFlee.Add(peditem);
                                        }
                                    }
                                    else
                                    {
                                        pedsToRecover.Add(peditem);
                                        Engine.NativeCalls.SetPedToRagdoll(peditem, 1000, 1000, Engine.NativeCalls.TRagdollType.try_toStand, true, true, false);
                                    }
                                }
                                else if (Engine.NativeCalls.ContainsHandle(pedsToFlee, HandleOf(peditem)))
                                {
                                    pedsToFlee.Remove(peditem);
                                    ClearAllTasks2(TaskOf(peditem));
                                    SetAlwaysKeepTask(peditem, true);
                                    ((Tasks)TaskOf(peditem)).FleeFrom(EntityPosition(peditem), 3000);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        ClearProjectError();
                    }
                }

                Engine.NativeCalls.SortByDistance(ref nearbyPeds, GetBoundsCenter(), true);
                now = GetCurrentTime();
                timeSpan = now.Subtract(lastAlertTime);
                // The cleanup runs only within 30 seconds of lastAlertTime.
                if (timeSpan.TotalMilliseconds < 30000d)
                {
                    CleanupPedList();
                }
            }

            now = DateTime.Now;
            timeSpan = now.Subtract(lastCheckTime2);
            // Nearby vehicles are refreshed on their own one-second timer, separate from the
            // pedestrian scan.
            if (timeSpan.TotalMilliseconds > 1000d)
            {
                lastCheckTime2 = GetCurrentTime();
                ClearVehicleList(nearbyVehicles);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessFrame()
        {
            ResetSceneA();
            ResetSceneB();
            ResetSceneC();
            UpdateTargets();
        }
    }
}
