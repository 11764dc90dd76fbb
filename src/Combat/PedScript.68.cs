using System;
using System.Runtime.CompilerServices;
using Engine;
using GTA;
using GTA.Math;
using Localization;
using Microsoft.VisualBasic;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            internal partial class ChaseState : TaskBase
            {
                /// <summary>
                /// Runs once per update as a state machine on PainLevel: 0 idle, 1 approach, 2
                /// start animation, 3 wait for the animation point, 4 hold 300 ms, 5 pull in, 6
                /// pull close, 7 blast, 8 release. Each transition sets startTime again, so each
                /// timer measures time spent in the current stage.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void UpdateAim()
                {
                    base.UpdateAim();
                    PedState owner = (PedState)Owner;
                    target = owner.Target;
                    // A target that is ragdolling or dead ends the sequence at once, whatever the
                    // stage.
                    if (IsRagdolling(target) || !((Entity)target).IsAlive)
                    {
                        SetStopped(this, true);
                        return;
                    }
                    if (PainLevel <= 0)
                    {
                        return;
                    }
                    // From stage 2 on, every stage is capped at 2000 ms since its own startTime.
                    // This check runs before the stage branches below, so a stage that stalls
                    // still ends the sequence.
                    if (PainLevel > 1)
                    {
                        TimeSpan elapsed = DateAndTime.Now.Subtract(startTime);
                        if (elapsed.TotalMilliseconds > 2000d)
                        {
                            SetStopped(this, true);
                            return;
                        }
                        // In stages 2 to 6 the target is held with a downward push of -20 on Z.
                        // ScaleToLength with length 0 leaves only that Z component.
                        if (PainLevel < 7)
                        {
                            Vector3 push = ScaleToLength(Normalized(Difference(ComputeOffset(false, 1d), GetPosition6(target))), 0d);
                            push.Z -= 20f;
                            NativeCalls.ApplyForce(target, push, 2, true);
                        }
                        owner.CanAdvance = true;
                        owner.IsEngaged = true;
                        // Stages 5 to 8 refresh the owner's LastResetTime on every update.
                        if (PainLevel > 4)
                        {
                            owner.LastResetTime = GetCurrentTime10();
                        }
                        // In stages 2 to 4 the target is launched away from the attacker. The
                        // direction scaled by 10, plus 10% of its current velocity, plus 1.5
                        // upward, is multiplied by the owner's impulse. The owner is then pushed
                        // with 1.1 times the resulting speed.
                        if (PainLevel < 5)
                        {
                            SetVelocity(target, AddVectors(AddVectors(ScaleVector10(Normalized(Difference(GetPosition6(target), ComputeOffset(true, 1d))), 10f), ScaleVector10(((Entity)Target).Velocity, 0.1f)), ScaleVector10(Vector3.WorldUp, 1.5f)) * (float)owner.GetImpulse());
                            owner.ApplyPushForce(GetVelocity(target).Length() * 1.1, false);
                        }
                    }

                    // Stage 1 only approaches. Out of range 55 the owner moves toward the target,
                    // and the sequence resets if that move fails. Within range the grab starts and
                    // the timer begins.
                    if (PainLevel == 1)
                    {
                        if (!owner.IsWithinRange((Entity)Target, 55d))
                        {
                            if (!owner.TryMoveEntity(ComputeOffset(true, 1d), (Entity)Target, 80, 1d, true))
                            {
                                SetStopped(this, true);
                            }
                            return;
                        }
                        PainLevel = 2;
                        owner.UpdateBlend2();
                        owner.PlayImpactEffects(20d);
                        startTime = GetCurrentTime10();
                    }
                    else if (PainLevel == 2)
                    {
                        // The first pass in stage 2 only starts the animation. The stage advances
                        // on the next update, once the animation is playing.
                        if (!NativeCalls.IsPlayingAnim(target, ResolveHash(8104), ResolveHash(72060), 1d))
                        {
                            NativeCalls.PlayAnim(target, ResolveHash(8104), ResolveHash(72060), 2d * owner.BlendSpeed, NativeCalls.animFlags.unk2_air, false, 1d, 0.0605354329943657, true);
                            return;
                        }
                        PainLevel = 3;
                        ApplyForce4(target, ResolveHash(8104), ResolveHash(72060), 1d * owner.AnimSpeed);
                        startTime = GetCurrentTime10();
                    }
                    else if (PainLevel == 3)
                    {
                        // Stage 3 waits until the animation no longer reports playing at the
                        // 0.0905 check, then nearly freezes it at 0.01 times AnimSpeed for the 300
                        // ms hold in stage 4.
                        if (!NativeCalls.IsPlayingAnim(target, ResolveHash(8104), ResolveHash(72060), 0.0905354329943657))
                        {
                            PainLevel = 4;
                            ApplyForce4(target, ResolveHash(8104), ResolveHash(72060), 0.01 * owner.AnimSpeed);
                            startTime = GetCurrentTime10();
                        }
                    }
                    else if (PainLevel == 4)
                    {
                        TimeSpan elapsed = GetCurrentTime10().Subtract(startTime);
                        if (elapsed.TotalMilliseconds > 300)
                        {
                            PainLevel = 5;
                            owner.ApplyEffects((Entity)Target, 20, false, 1d);
                            startTime = GetCurrentTime10();
                        }
                    }
                    else if (PainLevel == 5)
                    {
                        // The target's velocity is set to 20 times its offset from the attacker's
                        // point, so it closes faster the farther away it is. For example, a 2 m
                        // gap gives 40 before the impulse factor.
                        SetVelocity(target, ScaleVector10(Difference(ComputeOffset(true, 1d), GetPosition6(target)) * 20f, (float)owner.GetImpulse()));
                        owner.ApplyPushForce(((Entity)target).Velocity.Length() * 1.1, false);
                        if (owner.IsWithinRange((Entity)Target, 4d))
                        {
                            PainLevel = 6;
                            ApplyForce4(target, ResolveHash(8104), ResolveHash(72060), 1.75 * owner.AnimSpeed);
                            startTime = GetCurrentTime10();
                        }
                    }
                    else if (PainLevel == 6)
                    {
                        // Same pull as stage 5, but scaled by GetSpeedFactor, which returns the
                        // same GetImpulse value.
                        SetVelocity(target, ScaleVector10(ScaleVector10(ComputeOffset(true, 1d) - GetPosition6(target), 20f), (float)GetSpeedFactor(owner)));
                        owner.ApplyPushForce(GetVelocity(target).Length() * 1.1, false);
                        bool animFinished = false;
                        if (!NativeCalls.IsPlayingAnim(target, ResolveHash(8104), ResolveHash(72060), 0.220535432994366))
                        {
                            ApplyForce4(target, ResolveHash(8104), ResolveHash(72060), 0.1);
                            animFinished = true;
                        }
                        // The blast fires when the target comes within 2 or the animation passes
                        // its 0.2205 check, whichever happens first.
                        if (owner.IsWithinRange((Entity)Target, 2d) || animFinished)
                        {
                            PainLevel = 7;
                            // BasePosition keeps the target's position relative to itself, scaled
                            // by 1.15. This is computed before the blast moves it.
                            BasePosition = ScaleVector10(((Entity)Target).GetOffsetFromWorldCoords(GetPosition6(target)), 1.15f);
                            NativeCalls.SetAnimSpeed(target, ResolveHash(8104), ResolveHash(72060), 1.5 * owner.AnimSpeed);
                            Vector3 blastDirection = Normalized(Difference(ComputeOffset(false, 1d), GetPosition6(target)));
                            blastDirection.Z = (float)(blastDirection.Z + 0.1);
                            int component = ((ActorData)owner.Config).ComponentK;
                            owner.ApplyHit((Entity)Target, !IsSuspended);
                            // Blast damage is 12 * 5 = 60, applied in the blast direction computed
                            // above, which is tilted 0.1 upward.
                            TriggerResponse(200);
                            owner.ApplyBlastDamage((Entity)Target, blastDirection, 12d * 5d, component, 1d, 0d, 1d);
                            RequestMoveTo(2, 0.1 * ((ActorData)owner.Config).CoolRate, ((Entity)target).Position);
                            AssignTarget(owner, Target);
                            lastCheckTime = GetCurrentTime10();
                            startTime = GetCurrentTime10();
                        }
                    }
                    else if (PainLevel == 7)
                    {
                        if (!NativeCalls.IsPlayingAnim(target, ResolveHash(8104), ResolveHash(72060), 0.220535432994366))
                        {
                            PainLevel = 8;
                            ApplyForce4(target, ResolveHash(8104), ResolveHash(72060), 0.1 * owner.AnimSpeed);
                            startTime = GetCurrentTime10();
                        }
                    }
                    else if (PainLevel == 8)
                    {
                        // While the owner is armed but not enabled, the target's velocity decays
                        // by 5% per update during the final 400 ms.
                        bool slowDown = !owner.IsEnabled && owner.IsArmed;
                        if (slowDown)
                        {
                            SetVelocity(target, GetVelocity((Ped)target) * 0.95f);
                        }
                        TimeSpan elapsed = GetCurrentTime10().Subtract(startTime);
                        if (elapsed.TotalMilliseconds > 400)
                        {
                            // This is the only stage that ends with immediate false. Every other
                            // stop in this method passes true.
                            SetStopped(this, false);
                        }
                    }
                }

                /// <summary>
                /// Stage 0 is left alone, so repeated resets do not stop the animation again or
                /// touch the blend again.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void Reset(bool immediate)
                {
                    base.Reset(immediate);
                    if (PainLevel > 0)
                    {
                        PainLevel = 0;
                        ((PedState)Owner).UpdateBlend2();
                        NativeCalls.StopAnim(target, ResolveHash(8104), ResolveHash(72060), 1.5);
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static DateTime GetCurrentTime10()
                {
                    return DateAndTime.Now;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsRagdolling(object ped) => ((Ped)ped).IsRagdoll;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetStopped(object state, bool immediate) => ((ChaseState)state).Reset(immediate);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetPosition6(object entity) => ((Entity)entity).Position;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 Difference(Vector3 left, Vector3 right)
                {
                    return left - right;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 Normalized(Vector3 vector)
                {
                    return Vector3.Normalize(vector);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 ScaleToLength(Vector3 vector, double length)
                {
                    return NativeCalls.ScaleToLength(vector, length);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 ScaleVector10(Vector3 vector, float factor)
                {
                    return vector * factor;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 AddVectors(Vector3 left, Vector3 right)
                {
                    return left + right;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetVelocity(object entity, Vector3 velocity) => ((Entity)entity).Velocity = velocity;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetVelocity(object entity) => ((Entity)entity).Velocity;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object ResolveHash(int id)
                {
                    return HashLookup.Resolve(id);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ApplyForce4(object entity, object dictionary, object name, double speed)
                {
                    NativeCalls.SetAnimSpeed(entity, dictionary, name, speed);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static double GetSpeedFactor(object state) => ((PedState)state).GetImpulse();

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool RequestMoveTo(int kind, double strength, Vector3 position)
                {
                    return NativeCalls.RequestMoveTo(kind, strength, position);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void AssignTarget(object state, object entity) => ((PedState)state).RemoveEntity((Entity)entity);
            }

            internal partial class GlideController : TaskBase
            {
                private DateTime startTime;

                private object pedEntity;

                private DateTime lastCheckTime;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public GlideController(PedState owner, int slot = -1) : base(owner, slot)
                {
                    ClearSharedState();
                }

                /// <summary>
                /// Only an idle controller (PainLevel 0) accepts a new target. Calls while it is
                /// active are ignored, so a running glide keeps its original target and start time.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void ClearEntries(Entity entity, Vector3 position = default)
                {
                    if (PainLevel == 0)
                    {
                        PainLevel = 1;
                        Target = entity;
                        IsQueued = false;
                        IsPending = false;
                        BasePosition = default(Vector3);
                        startTime = GetNow();
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public bool HasActivated()
                {
                    return PainLevel > 0;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public override bool IsInterruptible()
                {
                    // Interruption is possible only past stage 4, and only after more than
                    // weightLimit ms since lastCheckTime. Before stage 5 it always returns false.
                    if (PainLevel > 4)
                    {
                        TimeSpan elapsed = GetNow().Subtract(lastCheckTime);
                        return elapsed.TotalMilliseconds > weightLimit;
                    }
                    return false;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public override bool IsBlocked()
                {
                    return PainLevel > 1;
                }
            }
        }
    }
}
