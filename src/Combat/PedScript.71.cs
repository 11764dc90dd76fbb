using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Object = System.Object;
using Math = System.Math;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            public partial class DashTracker : TaskBase
            {
                /// <summary>
                /// Runs the punch as stages on PainLevel: 0 is idle, 1 is approach, 2 is windup, 3
                /// is hold, 4 is hit, 5 and 6 are recovery. Each tick runs at most one stage and
                /// then returns.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void UpdateAim()
                {
                    DateTime now;
                    TimeSpan elapsed;
                    base.UpdateAim();
                    owner = ((PedState)Owner).Target;
                    // If the attacker falls into ragdoll or dies at any stage, the punch is
                    // dropped with a forced reset.
                    if (IsRagdoll(owner) || !IsAlive2(owner))
                    {
                        ApplyCombatMode(this, true);
                        return;
                    }
                    if (PainLevel <= 0) return;

                    if (PainLevel == 1)
                    {
                        // The approach goes on only while the target is a ped and more than 2
                        // units away; being close or not being a ped both start the windup.
                        Boolean canMove = !((PedState)Owner).IsWithinRange((Entity)Target, 2d) && Engine.NativeCalls.IsPed(Target);
                        if (!canMove)
                        {
                            PainLevel = 2;
                            // The attacker's position is stored in the target's local frame,
                            // pushed 15% further out; an offset of (0, 1, 0) becomes (0, 1.15, 0).
                            BasePosition = Scale(GetOffsetFromWorld(Target, ((Entity)owner).Position), 1.15f);
                            ResetPunch(Owner);
                            lastTick = GetNow();
                        }
                        else if (!((PedState)Owner).TryMoveEntity(ComputeOffset(true, 1d), (Entity)Target, 80, 1d, true))
                        {
                            ApplyCombatMode(this, true);
                        }
                        return;
                    }

                    now = GetNow();
                    elapsed = now.Subtract(lastTick);
                    // Any stage that stalls for more than 2 seconds since lastTick forces a reset.
                    // Every stage change below sets lastTick again so this limit counts per stage,
                    // not from the start of the punch.
                    if (elapsed.TotalMilliseconds > 2000d)
                    {
                        ApplyCombatMode(this, true);
                        return;
                    }

                    if (PainLevel < 5)
                    {
                        if (!IsQueued)
                        {
                            ((PedState)Owner).UpdateHeading(Vector3.Normalize(ComputeOffset(false, 1d) - ((Entity)owner).Position), false, 10d);
                        }
                        else if (!IsPending)
                        {
                            // The aim direction is turned into a rotation and its yaw pulled back
                            // 45 degrees, so the queued swing starts turned off the target line
                            // instead of square to it.
                            Vector3 rotation = Engine.NativeCalls.DirectionToRotation(Normalized(Difference(ComputeOffset(false, 1d), ((Entity)owner).Position)), 0d);
                            rotation.Z -= 45f;
                            Engine.NativeCalls.SetRotation(owner, rotation, 2, true);
                        }
                        // Velocity is ten times the gap to the approach point, so a 0.3 unit gap
                        // gives 3 units per second; the pull shrinks as the gap closes and stops
                        // near zero at the point.
                        SetVelocity(owner, (ComputeOffset(true, 1d) - GetPosition9(owner)) * 10f);
                    }
                    ((PedState)Owner).CanAdvance = true;
                    ((PedState)Owner).IsEngaged = true;

                    if (PainLevel == 2)
                    {
                        // The animation is started only if it is not already playing before time
                        // 1. After that this stage only slows it to 0.1 speed to hold the windup.
                        if (!Engine.NativeCalls.IsAnimBeforeTime(owner, GetHash(9852), GetHash(71214), 1d))
                        {
                            Engine.NativeCalls.animFlags flags = Engine.NativeCalls.animFlags.unk2_air;
                            if (((PedState)Owner).IsEnabled)
                            {
                                flags = Engine.NativeCalls.animFlags.upperbody | Engine.NativeCalls.animFlags.secondary;
                            }
                            // A queued punch blends in twice as fast, 8 against 4, before
                            // BlendSpeed scales it.
                            Double blendIn = !IsQueued ? 4d : 8d;
                            Engine.NativeCalls.PlayAnim(owner, GetHash(9852), GetHash(71214), blendIn * ((PedState)Owner).BlendSpeed, flags, false, 1d, 0.128944628089666, true);
                            return;
                        }
                        ApplyEffect(owner, GetHash(9852), GetHash(71214), 0.1 * ((PedState)Owner).AnimSpeed);
                        // With IsEnabled off, the windup ends on the first tick the animation is
                        // playing. With it on, it waits for IsBusy or 300 ms.
                        Boolean ready = !((PedState)Owner).IsEnabled || IsBusy(Owner);
                        if (!ready)
                        {
                            now = GetNow();
                            elapsed = now.Subtract(lastTick);
                            ready = elapsed.TotalMilliseconds > 300d;
                        }
                        if (ready)
                        {
                            PainLevel = 3;
                            ApplyEffect(owner, GetHash(9852), GetHash(71214), 0.1 * ((PedState)Owner).AnimSpeed);
                            // This stamp takes the same clock as GetNow, so stage 3 measures its
                            // wait from the moment of entry.
                            lastTick = Microsoft.VisualBasic.DateAndTime.Now;
                        }
                        return;
                    }

                    if (PainLevel == 3)
                    {
                        if (((PedState)Owner).IsEnabled) IsBusy(Owner);
                        now = GetNow();
                        elapsed = now.Subtract(lastTick);
                        // The 250 ms windup is scaled by the owner's speed factor, so a factor of
                        // 2 gives 500 ms. A queued punch skips the wait and goes straight to stage
                        // 4.
                        if (elapsed.TotalMilliseconds > 250d * GetSpeedFactor(Owner) || IsQueued)
                        {
                            PainLevel = 4;
                            Engine.NativeCalls.SetAnimSpeed(owner, GetHash(9852), GetHash(71214), 1.5 * ((PedState)Owner).AnimSpeed);
                        }
                        return;
                    }

                    if (PainLevel == 4)
                    {
                        if (((PedState)Owner).IsEnabled) ((PedState)Owner).TryStopEffect();
                        // The hit waits until the animation passes 0.24, and this check repeats
                        // every tick until it does.
                        if (Engine.NativeCalls.IsAnimBeforeTime(owner, GetHash(9852), GetHash(71214), 0.24)) return;
                        PainLevel = 5;
                        Vector3 direction = GetDirectionFromHeading(((Entity)owner).Heading);
                        // The heading gives a flat direction; setting Z to 1 adds a fixed upward
                        // part to the knockback so the target is lifted as well as pushed.
                        direction.Z = 1f;
                        Double force = 1d;
                        Int32 damage = ((ActorData)((PedState)Owner).Config).ComponentD;
                        if (IsQueued)
                        {
                            force = 3d;
                            // A queued hit deals 1.5 times the base damage, rounded; 7 gives 10.5,
                            // which rounds to 10 under banker's rounding. checked makes an
                            // overflowing result throw instead of wrapping.
                            damage = checked((Int32)RoundValue(damage * 1.5));
                            // Clearing IsSuspended here makes the queued branch below choose its
                            // own hit instead of the basic hit sound.
                            IsSuspended = false;
                        }
                        if (IsSuspended)
                        {
                            ((PedState)Owner).PlayHitSound(PedState.TPunchHitSound.basic);
                        }
                        else if (IsQueued)
                        {
                            SetTargetEntity(Owner, Target, true);
                        }
                        else
                        {
                            PlayHitSound(Owner, PedState.TPunchHitSound.medium);
                        }
                        TriggerResponse(200);
                        // A positive DamageOverride replaces the computed damage, including the
                        // 1.5 queued bonus. Zero or below leaves it as it is.
                        if (DamageOverride > 0) damage = DamageOverride;
                        ((PedState)Owner).ApplyBlastDamage((Entity)Target, direction, 12d * force * Weight, damage, 1d, 0d, 1d);
                        ApplyPunchImpulse(2, 0.08 * ((ActorData)((PedState)Owner).Config).DrainRate, GetPosition9(owner));
                        lastPunchTime = GetNow();
                        lastTick = GetNow();
                        return;
                    }

                    if (PainLevel == 5)
                    {
                        if (((PedState)Owner).IsEnabled) TryCancel(Owner);
                        // Recovery goes on until the clip passes about 0.232, past the hit point
                        // at 0.24 in the clip's own timing, before the final stage begins.
                        if (!Engine.NativeCalls.IsAnimBeforeTime(owner, GetHash(9852), GetHash(71214), 0.231944628089666))
                        {
                            PainLevel = 6;
                            lastTick = GetNow();
                        }
                        return;
                    }

                    if (PainLevel == 6)
                    {
                        if (((PedState)Owner).IsEnabled) TryCancel(Owner);
                        Double speedFactor = 1d;
                        if (IsQueued) speedFactor = 0.5;
                        // After 0.286 the clip is slowed to 0.25 times the anim speed, halved for
                        // a queued punch, to hold the follow-through.
                        if (!Engine.NativeCalls.IsAnimBeforeTime(owner, GetHash(9852), GetHash(71214), 0.285944628089666))
                        {
                            ApplyEffect(owner, GetHash(9852), GetHash(71214), 0.25 * ((PedState)Owner).AnimSpeed * speedFactor);
                        }
                        Int16 wait = 200;
                        if (IsQueued) wait = 500;
                        now = GetNow();
                        elapsed = now.Subtract(lastTick);
                        // Recovery holds 200 ms, or 500 ms for a queued punch, before a reset
                        // without force.
                        if (elapsed.TotalMilliseconds > wait)
                        {
                            ApplyCombatMode(this, false);
                        }
                    }
                }

                /// <summary>
                /// Cleanup runs only when a punch is in progress, so calling this again while idle
                /// does nothing past the base reset.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void Reset(Boolean force)
                {
                    base.Reset(force);
                    if (PainLevel > 0)
                    {
                        PainLevel = 0;
                        DamageOverride = 0;
                        Weight = 1d;
                        ResetPunch(Owner);
                        ((PedState)Owner).ApplyEffects();
                        Engine.NativeCalls.StopAnim(owner, GetHash(9852), GetHash(71214), 1.5);
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ResetFrameTiming()
                {
                    ScriptHost.Bootstrap.ResetTiming();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Boolean IsInstanceNull3() => cachedInstance == null;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static DashTracker GetInstance6() => (DashTracker)cachedInstance;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Boolean IsPed(Object entity)
                {
                    return Engine.NativeCalls.IsPed(entity);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static DateTime GetNow()
                {
                    return Microsoft.VisualBasic.DateAndTime.Now;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Boolean IsRagdoll(Object ped) => ((Ped) ped).IsRagdoll;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Boolean IsAlive2(Object entity) => ((Entity) entity).IsAlive;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ApplyCombatMode(Object tracker, Boolean force) => ((DashTracker) tracker).Reset(force);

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
                internal static Vector3 GetPosition9(Object entity) => ((Entity) entity).Position;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetVelocity(Object entity, Vector3 velocity) => ((Entity) entity).Velocity = velocity;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetOffsetFromWorld(Object entity, Vector3 position) => ((Entity) entity).GetOffsetFromWorldCoords(position);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 Scale(Vector3 vector, Single factor)
                {
                    return vector * factor;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ResetPunch(Object state) => ((PedState) state).UpdateBlend2();

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Object GetHash(Int32 id)
                {
                    return Localization.HashLookup.Lookup(id);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ApplyEffect(Object entity, Object dictionary, Object animation, Double speed)
                {
                    Engine.NativeCalls.SetAnimSpeed(entity, dictionary, animation, speed);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Boolean IsBusy(Object state) => ((PedState) state).TryPlayAnim();

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Double GetSpeedFactor(Object state) => ((PedState) state).GetScale();

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetDirectionFromHeading(Double heading)
                {
                    return Engine.NativeCalls.HeadingToDirection(heading);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Double RoundValue(Double value)
                {
                    return Math.Round(value);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetTargetEntity(Object state, Object entity, Boolean flag) => ((PedState) state).ApplyHit((Entity) entity, flag);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void PlayHitSound(Object state, PedState.TPunchHitSound sound) => ((PedState) state).PlayHitSound(sound);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Boolean ApplyPunchImpulse(Int32 type, Double strength, Vector3 position)
                {
                    return Engine.NativeCalls.ApplyImpulse(type, strength, position);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Boolean TryCancel(Object state) => ((PedState) state).TryStopEffect();
            }
            internal partial class ApproachBehavior : TaskBase
            {
                private DateTime lastUpdate;

                private Object cachedTarget;

                private DateTime cooldownStart;

                internal static Object ActiveState;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public ApproachBehavior(PedState owner, Int32 slot = -1) : base(owner, slot)
                {
                    ShutdownRuntime();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void ClearEntries(Entity target, Vector3 position = default(Vector3))
                {
                    // A new target is taken only when idle and only if it is a ped; calls made
                    // during a punch are ignored.
                    if (PainLevel == 0 && Engine.NativeCalls.IsPed(target))
                    {
                        PainLevel = 1;
                        Target = target;
                        // BasePosition is cleared until the windup sets it from the attacker's
                        // position.
                        BasePosition = default(Vector3);
                        lastUpdate = Microsoft.VisualBasic.DateAndTime.Now;
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public Boolean HasActiveState()
                {
                    return PainLevel > 0;
                }
            }
        }
    }
}
