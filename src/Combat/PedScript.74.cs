using GTA;
using GTA.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Combat
{
    public partial class PedScript : GTA.Script
    {
        private partial class AvoidanceState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool CanUseThrowAttack()
            {
                return ToBool(CompareObjectsEqual(GetHeroTarget(Agent), (object)PedScript.TSpecialAttack.ai_melee, false)) ||
                       ToBool(CompareObjectsEqual(GetHeroTarget(Agent), (object)PedScript.TSpecialAttack.ai_throwVictim, false));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void RefreshSpecialAttacks()
            {
                // The queue is rebuilt only once it is empty, so every queued attack gets used
                // before any one repeats.
                bool flag = GetAttackCount(specialAttacks) <= 0;
                if (!flag)
                    return;

                List<PedScript.TSpecialAttack> attackList = new List<PedScript.TSpecialAttack>();
                AddIfAvailable(PedScript.TSpecialAttack.ai_melee, attackList);
                AddIfAvailable(PedScript.TSpecialAttack.melee_upperTakeDownGroundPunch, attackList);
                AddIfAvailable(PedScript.TSpecialAttack.melee_upperTakeDown, attackList);
                AddIfAvailable(PedScript.TSpecialAttack.heartRipOff, attackList);
                AddIfAvailable(PedScript.TSpecialAttack.headRipOff, attackList);

                // If none of the preferred attacks is available, fall back to every attack bound
                // in the context's groups.
                if (attackList.Count == 0)
                {
                    foreach (Engine.NativeCalls.ActionBinding.AttackGroup group in ((Engine.NativeCalls.ActionBinding)((PedScript.PedState)Agent).Context).hag)
                    {
                        foreach (Engine.NativeCalls.ActionBinding.AttackEntry entry in group.hgz)
                        {
                            // The checked cast throws OverflowException if an entry value does not
                            // fit in an int.
                            AddIfAvailable((PedScript.TSpecialAttack)checked((int)entry.hfd), attackList);
                        }
                    }
                }

                if (GetAttackCount(attackList) <= 0)
                    return;

                // Pick random indices until every candidate is in the queue. Repeated picks of an
                // already queued attack are skipped, so the queue ends up holding the candidates
                // in random order. The loop relies on attackList holding no duplicates, since only
                // then can the two counts become equal.
                while (GetAttackCount(specialAttacks) != GetAttackCount(attackList) && attackList.Count > 0)
                {
                    int index = RandomNext(PedScript.randomSource, 0, attackList.Count);
                    bool missing = !specialAttacks.Contains(attackList[index]);
                    if (missing)
                    {
                        specialAttacks.Add(attackList[index]);
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Tick()
            {
                ResetAi(Agent);
                ClearAttackList(specialAttacks);
                ConfigureAttack(0.0);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ConfigureAttack(double distance)
            {
                bool any;
                PedScript.TSpecialAttack attack;
                // The timestamp is updated before the distance gate. The cooldown window in
                // UpdatePhase therefore restarts even when no new attack is chosen.
                lastAttackTime = GetNow();
                if (!(distance < 100.0))
                    return;

                RefreshSpecialAttacks();
                // Clear the target first so that an empty queue leaves the hero with no attack,
                // not with the previous one.
                SetHeroTarget(Agent, (object)0);
                if (GetAttackCount(specialAttacks) == 0)
                    return;

                attackCounter = 0;
                // The checked cast to short throws OverflowException for values outside the short
                // range.
                attackCooldown = checked((short)RandomNext(PedScript.randomSource, 5000, 10000));
                attack = specialAttacks[0];
                RemoveAttackAt(specialAttacks, 0);
                SetHeroTarget(Agent, (object)attack);

                // After more than three timed-out phases (retryCount is raised in UpdatePhase),
                // fall back to plain melee if slot 100 is set. The counter resets whether or not
                // the fallback applies.
                if (retryCount > 3)
                {
                    retryCount = 0;
                    if (IsAttackSlotSet(((PedScript.PedState)Agent).Context, 100))
                    {
                        SetHeroTarget(Agent, (object)PedScript.TSpecialAttack.ai_melee);
                    }
                }

                // After a recent hit, melee, throw and thrown-vehicle attacks are swapped for a
                // ground punch.
                if (HasRecentHit())
                {
                    any = ToBool(CompareObjectsEqual(GetHeroTarget(Agent), (object)PedScript.TSpecialAttack.ai_melee, false)) ||
                          ToBool(Operators.CompareObjectEqual(GetHeroTarget(Agent), (object)PedScript.TSpecialAttack.ai_throwVictim, false)) ||
                          ToBool(Operators.CompareObjectEqual(GetHeroTarget(Agent), (object)PedScript.TSpecialAttack.ai_thrownVehicle, false));
                    if (ToBool((object)any))
                    {
                        SetHeroTarget(Agent, (object)PedScript.TSpecialAttack.groundPunch);
                    }
                }

                // This second draw replaces the cooldown drawn above. Each attack lasts 5000 to
                // 10000 ms or until attackLimit uses, whichever comes first.
                attackCooldown = checked((short)RandomNext(PedScript.randomSource, 5000, 10000));
                // Usually 1 to 3 or 4 uses, depending on whether RandomNext excludes its upper
                // bound. Melee overrides this below with the 4 to 8 range.
                attackLimit = checked((byte)RandomNext(PedScript.randomSource, 1, 4));

                object target = GetHeroTarget(Agent);
                // A target that compares equal to true gets the longest reaction delay.
                if (ToBool(Operators.ConditionalCompareObjectEqual(target, (object)true, false)))
                {
                    reactionDelay = 100.0;
                    return;
                }
                if (ConditionalEquals(target, (object)PedScript.TSpecialAttack.groundPunch, false))
                {
                    reactionDelay = 15.0;
                    return;
                }
                if (ToBool(Operators.ConditionalCompareObjectEqual(target, (object)PedScript.TSpecialAttack.ai_melee, false)))
                {
                    reactionDelay = 30.0;
                    attackLimit = checked((byte)RandomNext(PedScript.randomSource, 4, 8));
                }
                else
                {
                    reactionDelay = 50.0;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ResetTimeout()
            {
                // This sets the timeout, in milliseconds, for phase 2 of attacks other than melee,
                // throw and thrown vehicle.
                maxDuration = 1000;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void UpdatePhase()
            {
                DateTime currentTime = DateAndTime.Now;
                TimeSpan timeDiff = currentTime.Subtract(lastAttackTime);
                // The current attack expires when its cooldown has elapsed or its use limit is
                // reached, for example 7000 ms or 3 uses. A new attack is then configured.
                bool expired = timeDiff.TotalMilliseconds > attackCooldown || attackCounter >= attackLimit;
                if (expired)
                {
                    ConfigureAttack(0.0);
                }

                // Any active phase ends at once if the anchor entity is no longer valid.
                if (mode > 0)
                {
                    bool anchorLost = !Engine.NativeCalls.ecz(((PedScript.PedState)Agent).DefaultAnchor);
                    if (anchorLost)
                    {
                        mode = 0;
                        return;
                    }
                }

                // Phase 1 lasts a single update. It moves to phase 2 and stamps lastTauntTime,
                // from which the phase 2 timeouts are measured.
                if (mode == 1)
                {
                    mode = 2;
                    bool noTarget = ToBool(Operators.ConditionalCompareObjectEqual(GetHeroTarget(Agent), (object)PedScript.TSpecialAttack.none, false));
                    if (noTarget)
                    {
                        // If no attack is set when entering phase 2, choose one now.
                        ConfigureAttack(0.0);
                    }
                    lastTauntTime = GetNow();
                    return;
                }

                if (mode != 2)
                    return;

                // A thrown-vehicle attack has no hold phase and returns to idle right away.
                if (ConditionalEquals(GetHeroTarget(Agent), (object)PedScript.TSpecialAttack.ai_thrownVehicle, false))
                {
                    mode = 0;
                }
                else
                {
                    var attackMood = ToBool(CompareObjectsEqual(GetHeroTarget(Agent), (object)PedScript.TSpecialAttack.ai_melee, false)) ||
                                     ToBool(CompareObjectsEqual(GetHeroTarget(Agent), (object)PedScript.TSpecialAttack.ai_throwVictim, false));
                    if (ToBool((object)attackMood))
                    {
                        SetFlags(Agent, false, false);
                        currentTime = GetNow();
                        timeDiff = currentTime.Subtract(lastTauntTime);
                        // Melee and throw attacks end after only 10 ms in phase 2.
                        if (timeDiff.TotalMilliseconds > 10.0)
                        {
                            mode = 0;
                            ClearTasks(Agent);
                            // When the current target is melee or throw, the anchor is kept as the
                            // current weapon and failCount grows. Otherwise the weapon is cleared.
                            if (CanUseThrowAttack())
                            {
                                failCount = checked((short)(failCount + 1));
                                currentWeapon = ((PedScript.PedState)Agent).DefaultAnchor;
                            }
                            else
                            {
                                currentWeapon = null;
                            }
                        }
                    }
                    else
                    {
                        SetHeroActive(Agent, false);
                        currentTime = GetNow();
                        timeDiff = currentTime.Subtract(lastTauntTime);
                        // Other attacks end after maxDuration ms (1000 after ResetTimeout). Each
                        // such timeout counts toward the fallback in ConfigureAttack.
                        if (timeDiff.TotalMilliseconds > maxDuration)
                        {
                            mode = 0;
                            ((PedScript.PedState)Agent).ProcessAttacks(false);
                            retryCount = checked((short)(retryCount + 1));
                        }
                    }
                }

                // While the hero is ready, keep refreshing lastSpeechTime so the idle fallback
                // below does not fire.
                if (IsHeroReady(Agent))
                {
                    lastSpeechTime = DateAndTime.Now;
                }

                // When idle for more than 1000 ms with a valid anchor, the target's task is set to
                // fight the anchor for 20000 ms.
                if (mode == 0 && IsValidTarget(((PedScript.PedState)Agent).DefaultAnchor))
                {
                    currentTime = DateAndTime.Now;
                    timeDiff = currentTime.Subtract(lastSpeechTime);
                    if (timeDiff.TotalMilliseconds > 1000.0)
                    {
                        FightAgainst2(GetPedTask(((PedScript.PedState)Agent).Target), (GTA.Ped)((PedScript.PedState)Agent).DefaultAnchor, 20000);
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void AddIfAvailable(PedScript.TSpecialAttack attack, List<PedScript.TSpecialAttack> list)
            {
                bool any;
                any = Conversions.ToBoolean(((Engine.NativeCalls.ActionBinding)((PedScript.PedState)Agent).Context).hcb((int)attack));
                if (any)
                {
                    any = Conversions.ToBoolean(((PedScript.PedState)Agent).HasRecordFor((int)attack));
                    if (any)
                    {
                        list.Add(attack);
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool HasSeatOccupant(GTA.Entity entity)
            {
                bool flag;
                GTA.Vehicle vehicle;
                GTA.Ped ped;
                bool flag2;
                short seatIndex;
                flag2 = Engine.NativeCalls.edc(entity);
                flag = flag2;
                bool result;
                if (!flag)
                {
                    result = false;
                }
                else
                {
                    vehicle = (GTA.Vehicle)(object)entity;
                    ped = null;
                    seatIndex = -1;
                    result = false;

                    while (seatIndex <= 14)
                    {
                        ped = (GTA.Ped)GetPedOnSeat3(vehicle, (GTA.VehicleSeat)seatIndex);
                        flag2 = IsValidTarget(ped) && (AreEqual(ped, GroupLeader) || Engine.NativeCalls.emz(nearbyPeds, GetHandle(ped)));
                        if (flag2)
                        {
                            result = true;
                            break;
                        }
                        // The checked increment cannot overflow, because the loop stops after 14.
                        seatIndex = checked((short)(seatIndex + 1));
                    }
                }
                return result;
            }

            #region "PROCEDURE"

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ResetState()
            {
                ScriptHost.Bootstrap.kjx();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 GetZeroPosition()
            {
                return GTA.Math.Vector3.Zero;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static DateTime GetNow()
            {
                return DateAndTime.Now;
            }
            /// <summary>
            /// True while no cached profile is held.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsSentinelClear() => cachedProfile is null;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static AvoidanceState GetSentinel() => (AvoidanceState)cachedProfile;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEntityValid(object entity) => Engine.NativeCalls.elv(entity);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RemoveBlip(object blip) => ((GTA.Blip)blip).Remove();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsValidTarget(object entity) => Engine.NativeCalls.ecz(entity);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RemoveEntity(object state) => ((PedScript.PedState)state).remove();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool GetVisible(object entity) => ((GTA.Entity)entity).IsVisible;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetVisible(object entity, bool value) => ((GTA.Entity)entity).IsVisible = value;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsSpawnReady(object activity) => ((PedScript.PedState.ActivityState)activity).IsActive();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 GetPosition(object entity) => ((GTA.Entity)entity).Position;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEntityAlive(object entity) => ((GTA.Entity)entity).IsAlive;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetCanRagdoll(object ped, bool value) => ((GTA.Ped)ped).CanRagdoll = value;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetPedTask(object ped) => ((GTA.Ped)ped).Task;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ResetAi(object state) => ((PedScript.PedState)state).Cleanup();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetFlags(object state, bool first, bool second) => ((PedScript.PedState)state).RecordState(first, second);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ClearTasks(object state) => ((PedScript.PedState)state).ApplyEffects2();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetHealth(object entity) => ((GTA.Entity)entity).Health;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetHealth(object entity, int value) => ((GTA.Entity)entity).Health = value;

            #endregion
        }
    }
}
