using GTA;
using System;
using System.Runtime.CompilerServices;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            internal partial class PedChaseTask : TaskBase
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void UpdateAim()
                {
                    base.UpdateAim();
                    cachedTarget = ((PedState)Owner).Target;
                    // The victim must be upright and alive at every stage; a ragdolled or dead
                    // target ends the grab at once with a forced reset.
                    if (IsRagdolled(cachedTarget) || !IsEntityAlive(cachedTarget))
                    {
                        Reset(true);
                        return;
                    }
                    // Stage 0 means idle, so nothing below runs until ClearEntries or a caller
                    // sets PainLevel to 1.
                    if (PainLevel <= 0)
                    {
                        return;
                    }
                    if (PainLevel > 1)
                    {
                        // Any stage past 1 that goes more than 2000 ms without a fresh
                        // lastSampleTime aborts the grab. Only stages 5 and 6 can wait on distance
                        // alone, so this is their timeout.
                        if (CurrentTime().Subtract(lastSampleTime).TotalMilliseconds > 2000.0)
                        {
                            Reset(true);
                            return;
                        }
                        // Before the strike (stages 2 to 6) the victim is turned to face the
                        // offset point, with the heading lowered by 20 in Z.
                        if (PainLevel < 7)
                        {
                            GTA.Math.Vector3 lookOffset = Engine.NativeCalls.ecn(GTA.Math.Vector3.Normalize(SubtractVectors(ComputeOffset(false, 1.0), GetPosition5(cachedTarget))), 0.0);
                            lookOffset.Z -= 20f;
                            Engine.NativeCalls.epf(cachedTarget, lookOffset, 2, true);
                        }
                        ((PedState)Owner).CanAdvance = true;
                        ((PedState)Owner).IsEngaged = true;
                        // From stage 5 on, LastResetTime is refreshed every tick, so anything
                        // timed from it waits until the grab ends.
                        if (PainLevel > 4)
                        {
                            ((PedState)Owner).LastResetTime = CurrentTime();
                        }
                        // Stages 2 to 4 keep the victim moving: 10 units along the line away from
                        // the offset point, plus a tenth of Target's velocity, plus 1.5 up, all
                        // scaled by the owner's impulse. For example, with a multiplier of 1 and a
                        // still Target, the speed is about sqrt(100 + 2.25), roughly 10.1. The
                        // owner's push is 1.1 times the resulting speed.
                        if (PainLevel < 5)
                        {
                            SetVelocity(cachedTarget, AddVectors(AddVectors(ScaleVector9(NormalizeVector11(SubtractVectors(GetPosition5(cachedTarget), ComputeOffset(true, 1.0))), 10f), GetVelocity(Target) * 0.1f), ScaleVector9(GetWorldUp(), 1.5f)) * (float)GetSpeedMultiplier(Owner));
                            ((PedState)Owner).ApplyPushForce(GetVelocity(cachedTarget).Length() * 1.1, false);
                        }
                    }

                    // Stage machine driven by PainLevel: 1 moves toward the target, 2 starts the
                    // grab clip, 3 waits for its early phase, 4 holds 300 ms, 5 pulls the victim
                    // in, 6 waits for contact or clip phase, 7 strikes, 8 releases after 400 ms.
                    // Each advance stamps lastSampleTime so the next timed stage counts from its
                    // own start.
                    switch (PainLevel)
                    {
                        case 1:
                            // The approach counts as done within 55 units. Otherwise the owner
                            // keeps moving, and a failed move cancels the grab.
                            if (((PedState)Owner).IsWithinRange((GTA.Entity)Target, 55.0))
                            {
                                PainLevel = 2;
                                RefreshTarget(Owner);
                                ((PedState)Owner).PlayImpactEffects(20.0);
                                lastSampleTime = CurrentTime();
                            }
                            else if (!((PedState)Owner).TryMoveEntity(ComputeOffset(true, 1.0), (GTA.Entity)Target, 80, 1.0, true))
                            {
                                Reset(true);
                            }
                            break;
                        case 2:
                            // Stage 2 keeps asking to start the clip until the check at 1.0
                            // passes. The clip is started with a blend-in of twice BlendSpeed.
                            if (!Engine.NativeCalls.efc(cachedTarget, GetHash(8310), GetHash(71820), 1.0))
                            {
                                Engine.NativeCalls.eeo(cachedTarget, GetHash(8310), GetHash(71820), 2.0 * ((PedState)Owner).BlendSpeed, Engine.NativeCalls.animFlags.unk2_air, false, 1.0, 0.134725568294525, true);
                            }
                            else
                            {
                                PainLevel = 3;
                                ApplyImpulse(cachedTarget, GetHash(8310), GetHash(71820), 1.0 * ((PedState)Owner).AnimSpeed);
                                lastSampleTime = Microsoft.VisualBasic.DateAndTime.Now;
                            }
                            break;
                        case 3:
                            // Stage 3 waits until the check at phase 0.2647 no longer holds, then
                            // nearly freezes the clip at 0.01 times AnimSpeed.
                            if (!Engine.NativeCalls.efc(cachedTarget, GetHash(8310), GetHash(71820), 0.264725568294525))
                            {
                                PainLevel = 4;
                                ApplyImpulse(cachedTarget, GetHash(8310), GetHash(71820), 0.01 * ((PedState)Owner).AnimSpeed);
                                lastSampleTime = CurrentTime();
                            }
                            break;
                        case 4:
                            if (CurrentTime().Subtract(lastSampleTime).TotalMilliseconds > 300.0)
                            {
                                PainLevel = 5;
                                ((PedState)Owner).ApplyEffects((GTA.Entity)Target, 20, false, 1.0);
                                lastSampleTime = CurrentTime();
                            }
                            break;
                        case 5:
                            // Stages 5 and 6 use a spring-like pull. Velocity is 20 times the gap
                            // to the offset point, so a 2-unit gap gives 40 units per second
                            // before the multiplier. It shrinks as the victim closes in.
                            SetVelocity(cachedTarget, ScaleVector9(ScaleVector9(SubtractVectors(ComputeOffset(true, 1.0), GetPosition5(cachedTarget)), 20f), (float)GetSpeedMultiplier(Owner)));
                            ((PedState)Owner).ApplyPushForce(((GTA.Entity)cachedTarget).Velocity.Length() * 1.1, false);
                            // Contact within 4 units starts stage 6 and speeds the clip to 1.75
                            // times AnimSpeed.
                            if (((PedState)Owner).IsWithinRange((GTA.Entity)Target, 4.0))
                            {
                                PainLevel = 6;
                                ApplyImpulse(cachedTarget, GetHash(8310), GetHash(71820), 1.75 * ((PedState)Owner).AnimSpeed);
                                lastSampleTime = CurrentTime();
                            }
                            break;
                        case 6:
                            SetVelocity(cachedTarget, ScaleVector9(ScaleVector9(SubtractVectors(ComputeOffset(true, 1.0), GetPosition5(cachedTarget)), 20f), (float)GetSpeedMultiplier(Owner)));
                            ((PedState)Owner).ApplyPushForce(((GTA.Entity)cachedTarget).Velocity.Length() * 1.1, false);
                            bool animationStarted = false;
                            // If the clip has passed the 0.3447 check, it is slowed to 0.1. That
                            // counts as contact, so stage 7 starts even when the 2-unit range is
                            // never reached.
                            if (!Engine.NativeCalls.efc(cachedTarget, GetHash(8310), GetHash(71820), 0.344725568294525))
                            {
                                Engine.NativeCalls.efj(cachedTarget, GetHash(8310), GetHash(71820), 0.1);
                                animationStarted = true;
                            }
                            if (((PedState)Owner).IsWithinRange((GTA.Entity)Target, 2.0) || animationStarted)
                            {
                                PainLevel = 7;
                                // BasePosition stores the victim's offset from Target, pushed out
                                // 15 percent. It is captured before the strike while the victim is
                                // still held.
                                BasePosition = ScaleVector9(GetOffsetFromWorld(Target, GetPosition5(cachedTarget)), 1.15f);
                                ApplyImpulse(cachedTarget, GetHash(8310), GetHash(71820), 1.5 * ((PedState)Owner).AnimSpeed);
                                GTA.Math.Vector3 direction = GTA.Math.Vector3.Normalize(SubtractVectors(ComputeOffset(false, 1.0), GetPosition5(cachedTarget)));
                                // The blast direction is tilted up by 0.1 in Z after normalising,
                                // so it is no longer unit length.
                                direction.Z = (float)(direction.Z + 0.1);
                                int component = ((ActorData)((PedState)Owner).Config).ComponentJ;
                                // ApplyHit's flag is the inverse of IsSuspended and is set before
                                // the blast damage is applied.
                                SetEntityFlag(Owner, Target, !IsSuspended);
                                TriggerResponse(200);
                                ((PedState)Owner).ApplyBlastDamage((GTA.Entity)Target, direction, 60.0, component, 1.0, 0.0, 1.0);
                                Engine.NativeCalls.epn(2, 0.1 * ((ActorData)((PedState)Owner).Config).CoolRate, GetPosition5(cachedTarget));
                                // Target is removed from the owner after the blast, so stage 8
                                // only touches cachedTarget.
                                ClearTarget(Owner, Target);
                                // Both timestamps are restarted. Stage 8's 400 ms release and the
                                // 2000 ms timeout both count from the strike.
                                lastSampleTime2 = CurrentTime();
                                lastSampleTime = CurrentTime();
                            }
                            break;
                        case 7:
                            if (!Engine.NativeCalls.efc(cachedTarget, GetHash(8310), GetHash(71820), 0.434725568294525))
                            {
                                PainLevel = 8;
                                ApplyImpulse(cachedTarget, GetHash(8310), GetHash(71820), 0.1 * ((PedState)Owner).AnimSpeed);
                                lastSampleTime = CurrentTime();
                            }
                            break;
                        case 8:
                            // While the owner is armed but not enabled, the released victim loses
                            // 5 percent of its velocity each tick.
                            if (!((PedState)Owner).IsEnabled && ((PedState)Owner).IsArmed)
                            {
                                GTA.Ped ped = (GTA.Ped)cachedTarget;
                                ped.Velocity = ScaleVector9(GetVelocity(ped), 0.95f);
                            }
                            // Reset(false) ends the grab normally. Every abort path above uses
                            // Reset(true).
                            if (CurrentTime().Subtract(lastSampleTime).TotalMilliseconds > 400.0)
                            {
                                Reset(false);
                            }
                            break;
                    }
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void Reset(bool force)
                {
                    base.Reset(force);
                    // Teardown runs only when a stage was active, so repeated resets neither
                    // refresh the owner twice nor touch the clip again. It sets the clip's speed
                    // to 1.5 so the animation plays out.
                    if (PainLevel > 0)
                    {
                        PainLevel = 0;
                        RefreshTarget(Owner);
                        Engine.NativeCalls.eef(cachedTarget, GetHash(8310), GetHash(71820), 1.5);
                    }
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ResetSharedState()
                {
                    ScriptHost.Bootstrap.kjx();
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsStateEmpty() => currentState == null;
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static PedChaseTask CurrentState() => (PedChaseTask)currentState;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsValidEntity(object entity)
                {
                    return Engine.NativeCalls.ecz(entity);
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static System.DateTime CurrentTime()
                {
                    return Microsoft.VisualBasic.DateAndTime.Now;
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsRagdolled(object entity) => ((GTA.Ped)entity).IsRagdoll;
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsEntityAlive(object entity) => ((GTA.Entity)entity).IsAlive;
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static GTA.Math.Vector3 GetPosition5(object entity) => ((GTA.Entity)entity).Position;
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static GTA.Math.Vector3 SubtractVectors(GTA.Math.Vector3 left, GTA.Math.Vector3 right)
                {
                    return left - right;
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static GTA.Math.Vector3 NormalizeVector11(GTA.Math.Vector3 vector)
                {
                    return GTA.Math.Vector3.Normalize(vector);
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static GTA.Math.Vector3 ScaleVector9(GTA.Math.Vector3 vector, float factor)
                {
                    return vector * factor;
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static GTA.Math.Vector3 GetVelocity(object entity) => ((GTA.Entity)entity).Velocity;
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static GTA.Math.Vector3 AddVectors(GTA.Math.Vector3 left, GTA.Math.Vector3 right)
                {
                    return left + right;
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static GTA.Math.Vector3 GetWorldUp()
                {
                    return GTA.Math.Vector3.WorldUp;
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static double GetSpeedMultiplier(object owner) => ((PedState)owner).GetImpulse();

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetVelocity(object entity, GTA.Math.Vector3 velocity) => ((GTA.Entity)entity).Velocity = velocity;
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void RefreshTarget(object owner) => ((PedState)owner).UpdateBlend2();
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetHash(int key)
                {
                    return Localization.HashLookup.kgy(key);
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ApplyImpulse(object entity, object dictionary, object name, double speed)
                {
                    Engine.NativeCalls.efj(entity, dictionary, name, speed);
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static GTA.Math.Vector3 GetOffsetFromWorld(object entity, GTA.Math.Vector3 position) => ((GTA.Entity)entity).GetOffsetFromWorldCoords(position);
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetEntityFlag(object owner, object entity, bool flag) => ((PedState)owner).ApplyHit((GTA.Entity)entity, flag);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ClearTarget(object owner, object entity) => ((PedState)owner).RemoveEntity((GTA.Entity)entity);
            }
            
            internal partial class ChaseState : TaskBase
            {
                private System.DateTime startTime;
                private object target;
                private System.DateTime lastCheckTime;
                private static object activeState;
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                public ChaseState(PedState owner, int index = -1) : base(owner, index)
                {
                    ClearPlayerFlags();
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void ClearEntries(GTA.Entity entity, GTA.Math.Vector3 position = default)
                {
                    // A new chase starts only from idle and only for an entity that passes the ecz
                    // check. Other calls are ignored, so a running chase is never restarted.
                    if (PainLevel != 0 || !Engine.NativeCalls.ecz(entity))
                    {
                        return;
                    }
                    // The state is cleared before the target is taken: queue flags off and
                    // BasePosition zeroed, so no earlier grab's offset is kept.
                    PainLevel = 1;
                    IsQueued = false;
                    IsPending = false;
                    Target = entity;
                    BasePosition = default(GTA.Math.Vector3);
                    ((PedState)Owner).IsStarted = true;
                    // startTime marks when the chase began.
                    startTime = GetCurrentTime10();
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                public bool IsEngaged()
                {
                    return PainLevel > 0;
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override bool IsInterruptible()
                {
                    // Stages 0 to 7 can never be interrupted. From stage 8 on, interruption is
                    // allowed only after weightLimit milliseconds have passed since lastCheckTime.
                    if (PainLevel <= 7)
                    {
                        return false;
                    }
                    System.TimeSpan elapsed = GetCurrentTime10().Subtract(lastCheckTime);
                    return elapsed.TotalMilliseconds > weightLimit;
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override bool IsBlocked()
                {
                    // Once past the approach stage, the chase blocks other actions; stage 1 can
                    // still be preempted.
                    return PainLevel > 1;
                }
            }
        }
    }
}
