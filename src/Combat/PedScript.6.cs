#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Combat
{
    public partial class PedScript : GTA.Script
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateNearbyPeds()
        {
            // Only level 1 is lifted to 2; higher levels are left alone.
            if (((Player)LocalPlayer()).WantedLevel == 1)
            {
                SetPlayerWantedLevel(LocalPlayer(), 2);
            }

            UpdatePedestrians();

            if (hasPendingChange)
            {
                DateTime spawnCheckTime = GetCurrentTime();
                TimeSpan sinceSpawn = spawnCheckTime.Subtract(lastSpawnTime);
                // Throttle: far-ped dispatch runs at most once every 10 seconds, and only while a
                // change is pending.
                if (sinceSpawn.TotalSeconds > 10.0)
                {
                    lastSpawnTime = GetCurrentTime();
                    bool handled = false;

                    foreach (Ped ped in nearbyPeds)
                    {
                        try
                        {
                            bool isFar = false;
                            // First pass only takes peds off screen, so their behaviour changes
                            // out of the player's view.
                            if (Engine.NativeCalls.ecz(ped) && !IsEntityOnScreen(ped) && !AreEqual(ped, PlayerCharacter(LocalPlayer())))
                            {
                                Vector3 position = ped.Position;
                                isFar = position.DistanceTo(GetBoundsCenter()) > 10f;
                            }

                            if (isFar)
                            {
                                // Any off-screen hit suppresses the fallback pass below.
                                handled = true;
                                UpdatePedBehavior(null, ped, false);
                            }
                        }
                        catch (Exception ex)
                        {
                            ProjectData.SetProjectError(ex);
                            ProjectData.ClearProjectError();
                        }
                    }

                    // Fallback when no off-screen ped qualified: the first ped farther than 10
                    // from the bounds centre is updated, even if on screen, so at most one visible
                    // ped is affected per 10 s window.
                    if (!handled)
                    {
                        foreach (Ped ped in nearbyPeds)
                        {
                            try
                            {
                                bool isFar = false;
                                if (CheckState(ped) && !AreEqual(ped, PlayerCharacter(LocalPlayer())))
                                {
                                    Vector3 position = EntityPosition(ped);
                                    isFar = position.DistanceTo(GetBoundsCenter()) > 10f;
                                }

                                if (isFar)
                                {
                                    UpdatePedBehavior(null, ped, false);
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                SetProjectError(ex);
                                ClearProjectError();
                            }
                        }
                    }
                }
            }

            if (EntryCount(activeTasks) > 0)
            {
                // Indices run this tick; used below so the current task is not processed twice in
                // one tick.
                List<int> processed = new List<int>();
                DateTime clearCheckTime = DateAndTime.Now;
                TimeSpan sinceClear = clearCheckTime.Subtract(lastClearTime);
                if (sinceClear.TotalMilliseconds > 20.0)
                {
                    lastClearTime = GetCurrentTime();
                    // Walks backwards so removing a failed task at i does not shift the indices
                    // still to visit.
                    for (int i = activeTasks.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            // A task runs only when its context is idle and its controller reports
                            // ready.
                            bool ready = !((PedState)activeTasks[i].Context).IsActive && IsControllerReady(activeTasks[i].Context);
                            if (ready)
                            {
                                activeTasks[i].ProcessPeds();
                                processed.Add(i);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A task that throws is dropped from both the entry record and the
                            // queue.
                            ProjectData.SetProjectError(ex);
                            RemoveEntry(activeTasks[i]);
                            RemoveQueueItemAt(activeTasks, i);
                            ClearProjectError();
                        }
                    }
                }

                // Round-robin step over one task per tick; currentIndex wraps to 0 past the end.
                // If the queue emptied above, indexing throws and the catch swallows it.
                try
                {
                    // A task is finished once its target is no longer valid or no longer alive.
                    bool finished = !CheckState(((PedState)activeTasks[currentIndex].Context).Target)
                        || !IsAlive(((PedState)activeTasks[currentIndex].Context).Target);
                    if (finished)
                    {
                        RemoveEntry(activeTasks[currentIndex]);
                        RemoveQueueItemAt(activeTasks, currentIndex);
                        // After removal the same index now points at the next task, so it advances
                        // only if it fell past the end.
                        if (currentIndex > activeTasks.Count - 1)
                        {
                            currentIndex = 0;
                        }
                    }
                    else
                    {
                        // Skips the task if the batch pass already ran it this tick or it is still
                        // active.
                        if (!processed.Contains(currentIndex) && !((PedState)activeTasks[currentIndex].Context).IsActive)
                        {
                            activeTasks[currentIndex].ProcessPeds();
                        }

                        currentIndex++;
                        if (currentIndex > EntryCount(activeTasks) - 1)
                        {
                            currentIndex = 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    ProjectData.ClearProjectError();
                }
            }

            // Each spawned character takes its step; one whose ped is gone throws and is left to
            // the respawn clean-up.
            foreach (AvoidanceState record in displayRecords)
            {
                try
                {
                    record.Update();
                }
                catch (Exception ex)
                {
                    SetProjectError(ex);
                    ClearProjectError();
                }
            }

            if (activeTarget != null)
            {
                ((DrunkAnimator)activeTarget).ProcessPeds();
                // Each tick the target reports flight-ready, lastAlertTime moves to now.
                if (((PedState)((DrunkAnimator)activeTarget).Context).IsFlightReady())
                {
                    lastAlertTime = GetCurrentTime();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CleanupPedList()
        {
            // Backwards loop so RemoveAt(i) is safe during iteration.
            for (int i = pedsToClear.Count - 1; i >= 0; i--)
            {
                try
                {
                    Ped ped = pedsToClear[i];
                    bool alive = CheckState(ped) && ped.IsAlive;
                    if (!alive)
                    {
                        pedsToClear.RemoveAt(i);
                    }
                    else if (CheckState(GetPedVehicle(ped)))
                    {
                        // Peds in a vehicle or fleeing are disarmed and released rather than kept
                        // fighting.
                        WeaponCollectionSelect(ped.Weapons, WeaponHash.Unarmed);
                        RemovePedAt(pedsToClear, i);
                    }
                    else if (IsPedFleeing(ped))
                    {
                        WeaponCollectionSelect(ped.Weapons, WeaponHash.Unarmed);
                        RemovePedAt(pedsToClear, i);
                    }
                    else
                    {
                        // Keeps the fight task from being overridden by ambient behaviour; the bat
                        // is re-given and re-selected every tick.
                        SetAlwaysKeepTask(ped, true);
                        GiveWeapon(ped.Weapons, WeaponHash.Bat, 1, true, true);
                        ((WeaponCollection)WeaponsOf(ped)).Select(WeaponHash.Bat);
                        FightHatedTargets(TaskOf(ped), 50f);
                    }
                }
                catch (Exception ex)
                {
                    SetProjectError(ex);
                    pedsToClear.RemoveAt(i);
                    ClearProjectError();
                }
            }

            DateTime checkTime = GetCurrentTime();
            TimeSpan sinceTick = checkTime.Subtract(lastTickTime);
            // Validation and recruiting below run at most once every 10 seconds.
            if (!(sinceTick.TotalSeconds > 10.0))
            {
                return;
            }

            lastTickTime = DateAndTime.Now;
            for (int j = pedsToClear.Count - 1; j >= 0; j--)
            {
                try
                {
                    Ped ped = pedsToClear[j];
                    bool invalid = !CheckState(ped) || !ped.IsAlive || Conversions.ToBoolean(IsPedTracked(ped));
                    if (ToBool(invalid))
                    {
                        // Throwing routes invalid or tracked peds into the catch, which removes
                        // them.
                        throw new Exception((string)GetLocalizedText(17030));
                    }
                }
                catch (Exception ex)
                {
                    SetProjectError(ex);
                    RemovePedAt(pedsToClear, j);
                    ClearProjectError();
                }
            }

            // Recruits only while fewer than 3 peds are held; every eligible nearby ped is
            // prepared in one pass, so the count can exceed 3.
            if (GetPedCount(pedsToClear) < 3)
            {
                foreach (Ped ped in nearbyPeds)
                {
                    try
                    {
                        bool eligible = false;
                        // Eligible: valid, not the player, any vehicle passes the check and is
                        // under 5 speed, male, human, not already held and not tracked.
                        if (CheckState(ped)
                            && !AreEqual(ped, PlayerCharacter(LocalPlayer()))
                            && Engine.NativeCalls.ecz(ped.CurrentVehicle)
                            && !(GetVehicleSpeed(GetPedVehicle(ped)) >= 5f)
                            && GetPedGender(ped) == Gender.Male
                            && ped.IsHuman
                            && !Engine.NativeCalls.emz(pedsToClear, ped.Handle)
                            && ToBool(InvertValue(IsPedTracked(ped))))
                        {
                            // The active target's default anchor ped is excluded from recruiting.
                            eligible = activeTarget == null
                                || !Engine.NativeCalls.eqb(((PedState)((DrunkAnimator)activeTarget).Context).DefaultAnchor, ped);
                        }

                        if (ToBool(eligible))
                        {
                            PreparePed(ped);
                        }
                    }
                    catch (Exception ex)
                    {
                        SetProjectError(ex);
                        ClearProjectError();
                    }
                }
            }
        }
    }
}
