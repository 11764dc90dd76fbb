using System;
using System.Windows;
using NAudio.Wave;
using DirectShowLib;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

using m = GTA.Math;
using Combat;
using Engine;
using ScriptHost;
using Localization;
using GTA;
using Microsoft.VisualBasic;
using System.Resources;

namespace Combat
{
    public partial class PedScript : GTA.Script
    {
        private partial class PedState
        {
            internal partial class GlideController : TaskBase
            {
                /// <summary>
                /// Per-tick driver of the grab-and-strike. PainLevel is the stage: 0 idle, 1
                /// closing in, 2 starting the hold animation, 3 and 4 advancing it, 5 landing the
                /// hit, 6 recovering. Each tick handles at most one stage transition.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void UpdateAim()
                {
                    base.UpdateAim();
                    // The victim handle is re-read from the owner every tick, so the checks below
                    // always see the owner's current target.
                    pedEntity = ((PedState)Owner).Target;
                    if (IsRagdolled(pedEntity) || !IsEntityAlive(pedEntity))
                    {
                        // If the victim is ragdolled or dead, the whole sequence is abandoned;
                        // Reset also stops the animation and clears movement.
                        ApplyState(this, true);
                        return;
                    }
                    // Idle tasks do nothing beyond the base update.
                    if (PainLevel <= 0)
                    {
                        return;
                    }
                    if (PainLevel > 1)
                    {
                        // Stages 2 to 6 share a hard 2000 ms cap measured from startTime. Stages
                        // 1, 2, 4 and 5 refresh startTime, so the cap runs per stage rather than
                        // for the whole attack.
                        if (Microsoft.VisualBasic.DateAndTime.Now.Subtract(startTime).TotalMilliseconds > 2000.0)
                        {
                            ApplyState(this, true);
                            return;
                        }
                        // While not queued, the owner turns toward the point one unit ahead. When
                        // queued and not pending, the victim's own heading is set instead.
                        if (!IsQueued)
                        {
                            ((PedState)Owner).UpdateHeading(Normalized(ComputeOffset(false, 1.0) - GetPosition7(pedEntity)), false, 10.0);
                        }
                        else if (!IsPending)
                        {
                            // The direction from the victim to the owner's offset point is
                            // flattened (Z passed as 0.0) before it is used as a heading.
                            m.Vector3 heading = NativeCalls.ecn(m.Vector3.Normalize(Subtract2(ComputeOffset(false, 1.0), GetPosition7(pedEntity))), 0.0);
                            NativeCalls.epf(pedEntity, heading, 2, true);
                        }
                        // Until the blow lands (stage 5), the victim is pulled to a spot 0.35
                        // units short of the owner's offset point along the line between them. The
                        // gap is multiplied by 10 to give a velocity, so a 0.2-unit gap becomes 2
                        // units/s.
                        if (PainLevel < 5)
                        {
                            ((Entity)pedEntity).Velocity = Scale(Subtract2(Subtract2(ComputeOffset(true, 1.0), m.Vector3.Normalize(Subtract2(ComputeOffset(true, 1.0), GetPosition7(pedEntity))) * 0.35f), GetPosition7(pedEntity)), 10f);
                        }
                        ((PedState)Owner).CanAdvance = true;
                        ((PedState)Owner).IsEngaged = true;
                    }
                    // Closing in. The hold only starts once the target is within 4 units. Before
                    // that the owner keeps moving, and the attack resets if the move cannot be
                    // issued.
                    if (PainLevel == 1)
                    {
                        if (IsPedValid(Target) && !((PedState)Owner).IsWithinRange((Entity)Target, 4.0))
                        {
                            if (!((PedState)Owner).TryMoveEntity(ComputeOffset(true, 1.0), (Entity)Target, 80, 1.0, true))
                            {
                                ApplyState(this, true);
                            }
                            // Stay in stage 1 while moving, whether or not the move succeeded.
                            return;
                        }
                        PainLevel = 2;
                        if (IsPedValid(Target))
                        {
                            // The victim's position is stored relative to the target, pushed out
                            // by 15 % (1.15).
                            BasePosition = Scale(GetOffsetFromWorld(Target, GetPosition7(pedEntity)), 1.15f);
                        }
                        ResetMovement(Owner);
                        NativeCalls.een(pedEntity, 20.0);
                        // Stage 2 timing starts here; the 300 ms check below depends on it.
                        startTime = GetNow();
                        return;
                    }
                    if (PainLevel == 2)
                    {
                        // The animation is requested every tick until the play-state check for it
                        // succeeds. Only then does the code advance.
                        if (!NativeCalls.efc(pedEntity, HashLookup.kgy(9440), GetHash(47680), 1.0))
                        {
                            NativeCalls.animFlags flags = NativeCalls.animFlags.unk2_air;
                            if (((PedState)Owner).IsEnabled)
                            {
                                // Enabled owners use flag value 48 instead of unk2_air.
                                flags = (NativeCalls.animFlags)48;
                            }
                            if (!IsQueued)
                            {
                                NativeCalls.eeo(pedEntity, HashLookup.kgy(9440), GetHash(47680), 8.0, flags, false, 1.0, 0.25, true);
                            }
                            else
                            {
                                // The queued variant starts at phase 0.26 rather than 0.25.
                                NativeCalls.eeo(pedEntity, GetHash(9440), GetHash(47680), 8.0, flags, false, 1.0, 0.26, true);
                            }
                            return;
                        }
                        // Holds the animation near the start (0.1) while waiting to move on.
                        NativeCalls.efj(pedEntity, GetHash(9440), GetHash(47680), 0.1);
                        // Stage 2 ends when the owner is disabled, when its own animation call
                        // returns true, or after 300 ms.
                        if (!((PedState)Owner).IsEnabled || TryCancel(Owner) || GetNow().Subtract(startTime).TotalMilliseconds > 300.0)
                        {
                            PainLevel = 3;
                            ApplyForce5(pedEntity, HashLookup.kgy(9440), HashLookup.kgy(47680), 0.1);
                            startTime = GetNow();
                        }
                        return;
                    }
                    if (PainLevel == 3)
                    {
                        if (((PedState)Owner).IsEnabled)
                        {
                            TryCancel(Owner);
                        }
                        PainLevel = 4;
                        // Jumps the animation to 1.5 times its speed/phase value for the wind-up
                        // into the strike.
                        ApplyForce5(pedEntity, GetHash(9440), HashLookup.kgy(47680), 1.5);
                        return;
                    }
                    if (PainLevel == 4)
                    {
                        // The hit lands once the animation check at about 0.348 fails, meaning the
                        // animation has passed that point.
                        if (!NativeCalls.efc(pedEntity, GetHash(9440), HashLookup.kgy(47680), 0.347841484546661))
                        {
                            PainLevel = 5;
                            m.Vector3 hitDirection = NativeCalls.ecm(GetHeading(pedEntity));
                            // Z of -0.75 angles the knockback downward.
                            hitDirection.Z = -0.75f;
                            double force = 1.0;
                            int damage = ((ActorData)((PedState)Owner).Config).ComponentM;
                            if (IsQueued)
                            {
                                force = 3.0;
                                // Queued grabs hit harder: force ×3, which gives a base of 105,
                                // and damage ×1.5 rounded, so 10 becomes 15. The checked cast
                                // throws on overflow.
                                damage = checked((int)System.Math.Round(damage * 1.5));
                                IsSuspended = false;
                            }
                            TriggerResponse(200);
                            ((PedState)Owner).ApplyBlastDamage((Entity)Target, hitDirection, 35.0 * force, damage, 2.0, 0.0, 1.0);
                            PlayPunchSound(Owner, PedState.TPunchHitSound.medium);
                            // The impulse strength scales with the config's CoolRate, at 0.11 per
                            // unit.
                            ApplyImpulse(2, 0.11 * ((ActorData)((PedState)Owner).Config).CoolRate, GetPosition7(pedEntity));
                            lastCheckTime = Microsoft.VisualBasic.DateAndTime.Now;
                            startTime = Microsoft.VisualBasic.DateAndTime.Now;
                        }
                        return;
                    }
                    if (PainLevel == 5)
                    {
                        if (((PedState)Owner).IsEnabled)
                        {
                            ((PedState)Owner).TryPlayAnim();
                        }
                        // Recovery begins once the animation passes about 0.397.
                        if (!NativeCalls.efc(pedEntity, HashLookup.kgy(9440), HashLookup.kgy(47680), 0.397))
                        {
                            PainLevel = 6;
                            ApplyForce5(pedEntity, GetHash(9440), GetHash(47680), 0.01);
                            startTime = Microsoft.VisualBasic.DateAndTime.Now;
                        }
                        return;
                    }
                    if (PainLevel == 6)
                    {
                        if (((PedState)Owner).IsEnabled)
                        {
                            TryCancel(Owner);
                        }
                        // After 500 ms of recovery the task resets. Passing false here, unlike the
                        // abort paths, marks a normal finish.
                        if (Microsoft.VisualBasic.DateAndTime.Now.Subtract(startTime).TotalMilliseconds > 500.0)
                        {
                            ApplyState(this, false);
                        }
                    }
                }

                /// <summary>
                /// Cleanup runs only if a sequence was in progress, so repeated resets are
                /// harmless.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void Reset(bool force)
                {
                    base.Reset(force);
                    if (PainLevel > 0)
                    {
                        PainLevel = 0;
                        ResetMovement(Owner);
                        ClearHit(Owner);
                        NativeCalls.eef(pedEntity, GetHash(9440), GetHash(47680), 1.5);
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static DateTime GetNow() => Microsoft.VisualBasic.DateAndTime.Now;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsRagdolled(object ped) => ((Ped)ped).IsRagdoll;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsEntityAlive(object o) => ((Entity)o).IsAlive;

                /// <summary>
                /// Every abort and finish in the stage logic funnels through this call to Reset.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ApplyState(object o, bool flag) => ((GlideController)o).Reset(flag);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static m.Vector3 GetPosition7(object o) => ((Entity)o).Position;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static m.Vector3 Normalized(m.Vector3 vector) => m.Vector3.Normalize(vector);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static m.Vector3 Subtract2(m.Vector3 vector, m.Vector3 vector2) => vector - vector2;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static m.Vector3 Scale(m.Vector3 vector, float num) => vector * num;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsPedValid(object o) => NativeCalls.ecz(o);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static m.Vector3 GetOffsetFromWorld(object o, m.Vector3 vector) => ((Entity)o).GetOffsetFromWorldCoords(vector);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ResetMovement(object obj) => ((PedState)obj).UpdateBlend2();

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetHash(int value) => HashLookup.kgy(value);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool TryCancel(object o) => ((PedState)o).TryPlayAnim();

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ApplyForce5(object o, object s, object t, double f) => NativeCalls.efj(o, s, t, f);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static float GetHeading(object o) => ((Entity)o).Heading;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void PlayPunchSound(object o, PedState.TPunchHitSound s) => ((PedState)o).PlayHitSound(s);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool ApplyImpulse(int flag, double num, m.Vector3 vector) => NativeCalls.epn(flag, num, vector);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ClearHit(object o) => ((PedState)o).ApplyEffects();
            }

            internal partial class ArcCamera : TaskBase
            {
                private DateTime stateStart;
                private object targetPed;
                private bool attacksWhenClose;
                private bool alwaysAim;
                private bool canFlee;
                private bool isFrozen;
                private m.Vector3 targetOffset;
                private DateTime lastCheck;
                private m.Vector3 baseOffset;
                private static object sharedTarget;

                /// <summary>
                /// Orbiting task. It starts idle; ClearEntries arms it for a given entity.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public ArcCamera(PedState owner, int taskId = -1, bool attacksWhenClose = false, bool alwaysAim = false, bool canFlee = false, bool isFrozen = false)
                    : base(owner, taskId)
                {
                    ResetSession();
                    this.targetOffset = default(m.Vector3);
                    this.baseOffset = default(m.Vector3);
                    this.attacksWhenClose = attacksWhenClose;
                    this.alwaysAim = alwaysAim;
                    this.canFlee = canFlee;
                    this.isFrozen = isFrozen;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void ClearEntries(GTA.Entity entity, m.Vector3 vector = default(m.Vector3))
                {
                    // The task starts only from idle and only for an existing entity; calls made
                    // while it is active are ignored.
                    if (PainLevel == 0 && EntityExists(entity))
                    {
                        PainLevel = 1;
                        IsQueued = false;
                        IsPending = false;
                        Target = entity;
                        BasePosition = default(m.Vector3);
                        // The offset is measured from the shared targetPed field, not from the
                        // entity passed in.
                        targetOffset = NormalizeVector12(Subtract3(ComputeOffset(false, 1.0), GetPosition8(targetPed)));
                        stateStart = GetNow();
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public bool IsActive()
                {
                    return PainLevel > 0;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public override bool IsInterruptible()
                {
                    // Interruptible only past stage 12, and only after weightLimit milliseconds
                    // since lastCheck.
                    return PainLevel > 12 && GetNow().Subtract(lastCheck).TotalMilliseconds > weightLimit;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public override bool IsBlocked()
                {
                    // Blocks other tasks from stage 2 onward. While it is still closing in (stage
                    // 1), it can be replaced.
                    return PainLevel > 1;
                }
            }
        }
    }
}
