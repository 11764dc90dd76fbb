using System;
using Engine;
using GTA;
using GTA.Math;
using Localization;
using ScriptHost;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            internal partial class ApproachBehavior : TaskBase
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public override bool IsInterruptible()
                {
                    // Once the hit has landed (state 5 and later), the behaviour may be
                    // interrupted only after weightLimit milliseconds have passed since
                    // cooldownStart. Before the hit it can never be interrupted.
                    if (PainLevel > 4)
                    {
                        DateTime now = GetNow();
                        TimeSpan elapsed = now.Subtract(cooldownStart);
                        return elapsed.TotalMilliseconds > weightLimit;
                    }
                    return false;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public override bool IsBlocked()
                {
                    // Any state past the approach (2 and up) blocks other actions. State 1 is
                    // still only walking toward the target and does not block.
                    return PainLevel > 1;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public override void UpdateAim()
                {
                    base.UpdateAim();
                    PedState owner = (PedState)Owner;
                    cachedTarget = owner.Target;
                    // A ragdolled or dead victim ends the sequence at once, whatever the state. A
                    // forced Reset then stops the held animation.
                    if (IsRagdolled(cachedTarget) || !IsAlive3(cachedTarget))
                    {
                        Reset(true);
                        return;
                    }
                    // State 0 means idle. Nothing below may run until ClearEntries has set state
                    // 1.
                    if (PainLevel <= 0)
                    {
                        return;
                    }
                    if (PainLevel > 1)
                    {
                        // For every state from 2 on, if lastUpdate has not been refreshed for 2000
                        // ms the whole sequence is dropped. Each state transition below has to
                        // reset lastUpdate, or the sequence times out mid-animation.
                        if (GetNow().Subtract(lastUpdate).TotalMilliseconds > 2000d)
                        {
                            CallDeactivate(this, true);
                            return;
                        }
                        if (!IsQueued)
                        {
                            // If the behaviour is not queued, the owner is turned toward the
                            // victim's position. If it is queued and not pending, a force is
                            // applied to the victim along the same line.
                            owner.UpdateHeading(NormalizeVector13(SubtractVector(ComputeOffset(false, 1d), GetPosition10(cachedTarget))), false, 10d);
                        }
                        else if (!IsPending)
                        {
                            Vector3 push = ExtendVector(Vector3.Normalize(ComputeOffset(false, 1d) - GetPosition10(cachedTarget)), 0d);
                            NativeCalls.ApplyForce(cachedTarget, push, 2, true);
                        }
                        // Until the hit lands, the victim is pulled toward a point 0.35 units
                        // short of the grip offset, along the line from the victim. The velocity
                        // is ten times the remaining gap, so a 0.5 unit gap gives a speed of 5.
                        // From state 5 on the victim is left free, so the zero velocity set at the
                        // hit is kept.
                        if (PainLevel < 5)
                        {
                            SetVelocity(cachedTarget, SubtractVector(ComputeOffset(true, 1d) - MultiplyVector(NormalizeVector13(SubtractVector(ComputeOffset(true, 1d), GetPosition10(cachedTarget))), 0.35f), ((Entity)cachedTarget).Position) * 10f);
                        }
                        owner.CanAdvance = true;
                        owner.IsEngaged = true;
                    }

                    if (PainLevel == 1)
                    {
                        // Within 2 units the owner grips. Farther away it keeps moving, and the
                        // sequence is dropped when a move cannot be started.
                        if (!owner.IsWithinRange((Entity)Target, 2d))
                        {
                            if (!owner.TryMoveEntity(ComputeOffset(true, 1d), (Entity)Target, 80, 1d, true))
                            {
                                CallDeactivate(this, true);
                            }
                            return;
                        }
                        PainLevel = 2;
                        // The victim's position relative to Target is stored, pushed outward by
                        // 15%. For example, an offset of (0, 1, 0) becomes (0, 1.15, 0).
                        BasePosition = GetOffsetFromWorld(Target, GetPosition10(cachedTarget)) * 1.15f;
                        ClearPunchTarget(Owner);
                        lastUpdate = GetNow();
                    }
                    else if (PainLevel == 2)
                    {
                        // The animation is started on one frame and its speed is adjusted on a
                        // later frame once it reports playing. The flags differ when the owner is
                        // enabled.
                        if (!NativeCalls.IsAnimPlaying(cachedTarget, GetBoneId(10284), HashLookup.Lookup(43148), 1d))
                        {
                            NativeCalls.animFlags flags = NativeCalls.animFlags.unk2_air;
                            if (owner.IsEnabled)
                            {
                                flags = (NativeCalls.animFlags)48;
                            }
                            NativeCalls.PlayAnim(cachedTarget, GetBoneId(10284), GetBoneId(43148), 4d, flags, false, 1d, 0.1158256123065951, true);
                            return;
                        }
                        NativeCalls.SetAnimSpeed(cachedTarget, GetBoneId(10284), HashLookup.Lookup(43148), 0.1);
                        // The sequence moves past the near-frozen windup when the owner is not
                        // enabled, when TryPlayAnim succeeds, or after 300 ms, so it can never
                        // stall here for good.
                        bool advance = !owner.IsEnabled || owner.TryPlayAnim() || GetNow().Subtract(lastUpdate).TotalMilliseconds > 300d;
                        if (advance)
                        {
                            PainLevel = 3;
                            SetNativeFloat(cachedTarget, GetBoneId(10284), GetBoneId(43148), 0.1);
                            // This uses the same clock as GetNow, so the 2000 ms timeout restarts
                            // from here.
                            lastUpdate = Microsoft.VisualBasic.DateAndTime.Now;
                        }
                    }
                    else if (PainLevel == 3)
                    {
                        if (owner.IsEnabled)
                        {
                            TryReset(Owner);
                        }
                        PainLevel = 4;
                        // Setting the speed to 1.15 plays the strike slightly faster than normal.
                        // State 4 then waits for the animation to pass the given phase.
                        SetNativeFloat(cachedTarget, GetBoneId(10284), GetBoneId(43148), 1.15);
                    }
                    else if (PainLevel == 4)
                    {
                        // The hit waits until the animation is no longer reported playing past the
                        // given point. Until then this state returns early every frame.
                        if (NativeCalls.IsAnimPlaying(cachedTarget, GetBoneId(10284), GetBoneId(43148), 0.216193249702454))
                        {
                            return;
                        }
                        PainLevel = 5;
                        SetNativeFloat(cachedTarget, HashLookup.Lookup(10284), GetBoneId(43148), 1d);
                        // The victim is stopped before the blast, so the blast direction below is
                        // not mixed with the leftover pull velocity.
                        SetVelocity(cachedTarget, GetZeroVector());
                        Vector3 direction = GetVectorFromAngle(GetHeading(cachedTarget));
                        // The blast follows the victim's heading with a slight downward tilt.
                        direction.Z = -0.1f;
                        if (IsSuspended)
                        {
                            PlayHitSound(Owner, TPunchHitSound.basic);
                        }
                        else if (IsQueued)
                        {
                            owner.ApplyHit((Entity)Target, true);
                        }
                        else
                        {
                            PlayHitSound(Owner, TPunchHitSound.medium);
                        }
                        TriggerResponse(200);
                        double multiplier = 1d;
                        int damage = ((ActorData)owner.Config).ComponentC;
                        // When queued, the force is multiplied by three (36 instead of 12) and
                        // damage by 1.5, rounded. For example, 7 becomes 11 under banker's
                        // rounding of 10.5 to 10... actually Math.Round(10.5) gives 10, so 7
                        // becomes 10. The checked cast throws if the result overflows an int.
                        // IsSuspended is cleared after the sound choice above has already used it.
                        if (IsQueued)
                        {
                            multiplier = 3d;
                            damage = checked((int)RoundValue(damage * 1.5));
                            IsSuspended = false;
                        }
                        owner.ApplyBlastDamage((Entity)Target, direction, 12d * multiplier, damage, 2d, 0d, 1d);
                        // The impulse scales with the owner's DrainRate, at 0.06 per unit.
                        ApplyImpulse(2, 0.06 * ((ActorData)owner.Config).DrainRate, GetPosition10(cachedTarget));
                        // cooldownStart sets the start of the IsInterruptible window, so it has to
                        // be set when the hit lands.
                        cooldownStart = Microsoft.VisualBasic.DateAndTime.Now;
                        lastUpdate = GetNow();
                    }
                    else if (PainLevel == 5)
                    {
                        if (owner.IsEnabled)
                        {
                            TryReset(Owner);
                        }
                        // Once the follow-through animation ends, it is slowed to 0.1 and a short
                        // 250 ms hold begins.
                        if (!NativeCalls.IsAnimPlaying(cachedTarget, GetBoneId(10284), GetBoneId(43148), 0.2971739247322086))
                        {
                            PainLevel = 6;
                            NativeCalls.SetAnimSpeed(cachedTarget, HashLookup.Lookup(10284), GetBoneId(43148), 0.1);
                            lastUpdate = GetNow();
                        }
                    }
                    else if (PainLevel == 6)
                    {
                        if (owner.IsEnabled)
                        {
                            owner.TryPlayAnim();
                        }
                        // This is the normal end of the sequence: a non-forced reset after the 250
                        // ms hold.
                        if (GetNow().Subtract(lastUpdate).TotalMilliseconds > 250d)
                        {
                            CallDeactivate(this, false);
                        }
                    }
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public override void Reset(bool force)
                {
                    base.Reset(force);
                    // Cleanup runs only when a sequence was active, so repeated resets do not stop
                    // animations or clear owner state twice.
                    if (PainLevel > 0)
                    {
                        PainLevel = 0;
                        ClearPunchTarget(Owner);
                        ResetPunchState(Owner);
                        NativeCalls.StopAnim(cachedTarget, GetBoneId(10284), GetBoneId(43148), 1.5);
                    }
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static void ShutdownRuntime()
                {
                    Bootstrap.Initialize();
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static bool HasNoActiveState()
                {
                    return ActiveState == null;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static ApproachBehavior GetActiveState()
                {
                    return (ApproachBehavior)ActiveState;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static DateTime GetNow()
                {
                    return Microsoft.VisualBasic.DateAndTime.Now;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static bool IsRagdolled(object ped)
                {
                    return ((Ped)ped).IsRagdoll;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static bool IsAlive3(object entity)
                {
                    return ((Entity)entity).IsAlive;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static void CallDeactivate(object behavior, bool force)
                {
                    ((ApproachBehavior)behavior).Reset(force);
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static Vector3 GetPosition10(object entity)
                {
                    return ((Entity)entity).Position;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static Vector3 SubtractVector(Vector3 left, Vector3 right)
                {
                    return left - right;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static Vector3 NormalizeVector13(Vector3 vector)
                {
                    return Vector3.Normalize(vector);
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static Vector3 ExtendVector(Vector3 vector, double amount)
                {
                    return NativeCalls.RotateVector(vector, amount);
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static Vector3 MultiplyVector(Vector3 vector, float factor)
                {
                    return vector * factor;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static void SetVelocity(object entity, Vector3 velocity)
                {
                    ((Entity)entity).Velocity = velocity;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static Vector3 GetOffsetFromWorld(object entity, Vector3 worldCoords)
                {
                    return ((Entity)entity).GetOffsetFromWorldCoords(worldCoords);
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static void ClearPunchTarget(object owner)
                {
                    ((PedState)owner).UpdateBlend2();
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static object GetBoneId(int id)
                {
                    return HashLookup.Lookup(id);
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static void SetNativeFloat(object entity, object dictionary, object name, double value)
                {
                    NativeCalls.SetAnimSpeed(entity, dictionary, name, value);
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static bool TryReset(object owner)
                {
                    return ((PedState)owner).TryPlayAnim();
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static Vector3 GetZeroVector()
                {
                    return Vector3.Zero;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static float GetHeading(object entity)
                {
                    return ((Entity)entity).Heading;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static Vector3 GetVectorFromAngle(double heading)
                {
                    return NativeCalls.HeadingToDirection(heading);
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static void PlayHitSound(object owner, TPunchHitSound sound)
                {
                    ((PedState)owner).PlayHitSound(sound);
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static double RoundValue(double value)
                {
                    return System.Math.Round(value);
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static bool ApplyImpulse(int type, double strength, Vector3 position)
                {
                    return NativeCalls.ApplyImpulse(type, strength, position);
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static void ResetPunchState(object owner)
                {
                    ((PedState)owner).ApplyEffects();
                }
            }

            internal partial class FlightStateMachine : TaskBase
            {
                private DateTime approachStart;

                private object approachTarget;

                private DateTime lastHitTime;

                private static object cachedState;

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public FlightStateMachine(PedState owner, int priority = -1)
                    : base(owner, priority)
                {
                    EnsureBootstrapped();
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public override void ClearEntries(Entity entity, Vector3 position = default(Vector3))
                {
                    // A new sequence starts only from idle and only with a valid entity. Otherwise
                    // the call is ignored, so a running sequence is never restarted.
                    bool canStart = PainLevel == 0 && NativeCalls.IsValidEntity(entity);
                    if (!canStart)
                    {
                        return;
                    }
                    PainLevel = 1;
                    Target = entity;
                    // The queued and pending flags and the stored offset are cleared, so nothing
                    // carries over from a previous sequence.
                    IsQueued = false;
                    IsPending = false;
                    BasePosition = default(Vector3);
                    approachStart = GetNow();
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public bool IsEngaged()
                {
                    return PainLevel > 0;
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public override bool IsInterruptible()
                {
                    // This matches ApproachBehavior.IsInterruptible, except that the window is
                    // measured from lastHitTime.
                    if (PainLevel > 4)
                    {
                        DateTime now = Microsoft.VisualBasic.DateAndTime.Now;
                        TimeSpan elapsed = now.Subtract(lastHitTime);
                        return elapsed.TotalMilliseconds > weightLimit;
                    }
                    return false;
                }
            }
        }
    }
}
