using System;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using GTA.Math;
using System.Linq.Expressions;
using System.Media;
using System.Runtime.CompilerServices;
using GTA.NaturalMotion;
using NAudio.Wave;
using NAudio;
using System.Management;
using System.Linq;
using Microsoft.VisualBasic;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            internal partial class ArcCamera : TaskBase
            {
                /// <summary>
                /// Per-frame state machine for this grab-and-throw attack. PainLevel is the stage:
                /// 0 or below does nothing, 1 approaches, 2 to 6 grab and throw, 7 and 8 re-close,
                /// 9 to 13 drag and slam, 14 recovers. Each branch returns, so at most one stage
                /// runs per frame.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void UpdateAim()
                {
                    base.UpdateAim();
                    // The target is re-read from the owner every frame, so a change of target
                    // mid-attack takes effect on the next update.
                    targetPed = ((PedState)Owner).Target;
                    // A ragdolled or dead target ends the attack at any stage, before any pose or
                    // velocity is forced onto it.
                    if (IsRagdolled(targetPed) || !IsEntityAlive(targetPed))
                    {
                        SetTaskUpdate(this, true);
                        return;
                    }
                    if (PainLevel <= 0)
                    {
                        return;
                    }
                    PedState state = (PedState)Owner;
                    if (PainLevel == 1)
                    {
                        // Stage 1 keeps steering toward the target until it is within 2.0 units. A
                        // failed move ends the attack instead of retrying.
                        if (!state.IsWithinRange((GTA.Entity)Target, 2.0) && Engine.NativeCalls.IsEntityValid(Target))
                        {
                            if (!state.TryMoveEntity(ComputeOffset(true, 1.0), (GTA.Entity)Target, 80, 1.0, true))
                            {
                                SetTaskUpdate(this, true);
                            }
                            return;
                        }
                        PainLevel = 2;
                        // The grab offset is stored in the target's local space and pushed out by
                        // 15 percent. For example, a local offset of (0, 1, 0) becomes (0, 1.15,
                        // 0).
                        BasePosition = ScaleVector11(GetOffsetFromWorld(Target, ((GTA.Entity)targetPed).Position), 1.15f);
                        FinishTask(Owner);
                        SetVelocity(targetPed, ((GTA.Entity)Target).Velocity);
                        // stateStart is reset on every stage change, so each stage's timeout is
                        // measured from its own entry.
                        stateStart = GetNow();
                        return;
                    }

                    // Stages after 1 share a 2000 ms timeout from the last stage change. Any stage
                    // whose exit condition never fires is ended by this.
                    if (GetNow().Subtract(stateStart).TotalMilliseconds > 2000.0)
                    {
                        SetTaskUpdate(this, true);
                        return;
                    }
                    // While the hold lasts (stages 2 to 4), the target is turned toward the grab
                    // point every frame. It is also pulled there at ten times the remaining gap.
                    // For example, a 0.3 unit gap gives a velocity of 3.
                    if (PainLevel < 5)
                    {
                        if (!IsQueued)
                        {
                            state.UpdateHeading(NormalizeVector12(ComputeOffset(false, 1.0) - GetPosition8(targetPed)), false, 10.0);
                        }
                        else if (!IsPending)
                        {
                            GTA.Math.Vector3 rotation = ProjectVector(NormalizeVector12(Subtract3(ComputeOffset(false, 1.0), GetPosition8(targetPed))), 0.0);
                            // The target is yawed 45 degrees off the facing direction when queued
                            // and not pending.
                            rotation.Z -= 45f;
                            Engine.NativeCalls.SetRotation(targetPed, rotation, 2, true);
                        }
                        // The last held rotation is kept so that stages above 7 can pin the target
                        // back to it.
                        baseOffset = GetRotation(targetPed);
                        SetVelocity(targetPed, (ComputeOffset(true, 1.0) - GetPosition8(targetPed)) * 10f);
                    }
                    else if (PainLevel > 7)
                    {
                        Engine.NativeCalls.SetRotation(targetPed, baseOffset, 2, true);
                    }
                    // These owner flags are set on every frame past stage 1 that has not already
                    // returned or ended.
                    state.CanAdvance = true;
                    state.IsEngaged = true;
                    state.IsLocked2 = true;

                    if (PainLevel == 2)
                    {
                        // This check starts the grab clip once, then falls through on later
                        // frames. Queued attacks blend in at speed 8 instead of 4.
                        if (!Engine.NativeCalls.IsAnimPlaying(targetPed, GetNativeHash(9852), GetNativeHash(71214), 1.0))
                        {
                            Engine.NativeCalls.animFlags flags = Engine.NativeCalls.animFlags.unk2_air;
                            if (state.IsEnabled)
                            {
                                flags = (Engine.NativeCalls.animFlags)48;
                            }
                            if (IsQueued)
                            {
                                Engine.NativeCalls.PlayAnim(targetPed, GetNativeHash(9852), GetNativeHash(71214), 8.0 * state.BlendSpeed, flags, false, 1.0, 0.128944628089666, true);
                            }
                            else
                            {
                                // The clip starts part way through. Enabled and armed owners start
                                // near its beginning, at 0.025.
                                double startPhase = 0.128944628089666;
                                if (state.IsEnabled && state.IsArmed)
                                {
                                    startPhase = 0.025;
                                }
                                Engine.NativeCalls.PlayAnim(targetPed, GetNativeHash(9852), GetNativeHash(71214), 4.0 * state.BlendSpeed, flags, false, 1.0, startPhase, true);
                            }
                            return;
                        }
                        BindPedTask(targetPed, Localization.HashLookup.Lookup(9852), GetNativeHash(71214), 0.1 * state.AnimSpeed);
                        // A non-enabled owner advances right away. An enabled one waits for
                        // TryPlayAnim or 300 ms, whichever comes first.
                        if (!state.IsEnabled || state.TryPlayAnim() || GetNow().Subtract(stateStart).TotalMilliseconds > 300.0)
                        {
                            PainLevel = 3;
                            BindPedTask(targetPed, Localization.HashLookup.Lookup(9852), GetNativeHash(71214), 0.1 * state.AnimSpeed);
                            stateStart = GetNow();
                        }
                        return;
                    }
                    if (PainLevel == 3)
                    {
                        if (state.IsEnabled)
                        {
                            CheckState(Owner);
                        }
                        // The wait scales with GetElapsed. For example, a factor of 2 waits 500
                        // ms. Queued attacks skip the wait.
                        if (GetNow().Subtract(stateStart).TotalMilliseconds > 250.0 * GetElapsed(Owner) || IsQueued)
                        {
                            PainLevel = 4;
                            BindPedTask(targetPed, Localization.HashLookup.Lookup(9852), GetNativeHash(71214), 1.5 * state.AnimSpeed);
                        }
                        return;
                    }
                    if (PainLevel == 4)
                    {
                        if (state.IsEnabled)
                        {
                            CanContinue(Owner);
                        }
                        // Once the clip is past phase 0.24, the throw lands exactly once and the
                        // stage moves to 5 in the same step.
                        if (!Engine.NativeCalls.IsAnimPlaying(targetPed, Localization.HashLookup.Lookup(9852), Localization.HashLookup.Lookup(71214), 0.24))
                        {
                            PainLevel = 5;
                            GTA.Math.Vector3 direction = ToVector(GetHeading(targetPed));
                            // Z is forced to 1 so that the blast lifts the target upward.
                            direction.Z = 1f;
                            double force = 1.0;
                            // Damage is half of ComponentE, rounded. For example, a ComponentE of
                            // 30 gives 15. The checked cast throws rather than wraps if the value
                            // is outside the int range.
                            int damage = checked((int)RoundValue(((ActorData)state.Config).ComponentE * 0.5));
                            if (IsQueued)
                            {
                                force = 3.0;
                                // Queued multiplies damage by 1.5 and sets force to 3. Armed then
                                // triples force, so force can reach 9, and the impulse 12 × 9 =
                                // 108.
                                damage = checked((int)RoundValue(damage * 1.5));
                            }
                            if (state.IsArmed)
                            {
                                force *= 3.0;
                            }
                            IsSuspended = false;
                            AssignTarget(Owner, Target, false);
                            TriggerResponse(200);
                            state.ApplyBlastDamage((GTA.Entity)Target, direction, 12.0 * force, damage, 1.0, 5.0, 1.0);
                            Engine.NativeCalls.ShakeCamera(2, 0.1 * ((ActorData)state.Config).CoolRate, GetPosition8(targetPed));
                            // This timestamp comes from DateAndTime.Now rather than GetNow. The
                            // following stages compare against GetNow.
                            stateStart = DateAndTime.Now;
                        }
                        return;
                    }
                    if (PainLevel == 5)
                    {
                        if (state.IsEnabled)
                        {
                            CanContinue(Owner);
                        }
                        // The stage moves on once the clip passes phase 0.231944628089666.
                        if (!Engine.NativeCalls.IsAnimPlaying(targetPed, GetNativeHash(9852), Localization.HashLookup.Lookup(71214), 0.231944628089666))
                        {
                            PainLevel = 6;
                            stateStart = DateAndTime.Now;
                        }
                        return;
                    }
                    if (PainLevel == 6)
                    {
                        if (state.IsEnabled)
                        {
                            CanContinue(Owner);
                        }
                        double blendFactor = 1.0;
                        if (IsQueued)
                        {
                            blendFactor = 0.5;
                        }
                        // Past phase 0.285944628089666, the clip is slowed further. Queued attacks
                        // halve this rate again.
                        if (!Engine.NativeCalls.IsAnimPlaying(targetPed, GetNativeHash(9852), GetNativeHash(71214), 0.285944628089666))
                        {
                            BindPedTask(targetPed, Localization.HashLookup.Lookup(9852), Localization.HashLookup.Lookup(71214), 0.25 * state.AnimSpeed * blendFactor);
                        }
                        // Queued attacks hold 800 ms instead of 500 ms before release.
                        short delay = 500;
                        if (IsQueued)
                        {
                            delay = 800;
                        }
                        if (GetNow().Subtract(stateStart).TotalMilliseconds > delay)
                        {
                            // If the target has drifted out of 2.0 units, stage 7 plays a reach
                            // clip first. Otherwise the attack goes straight to stage 8.
                            if (!state.IsWithinRange((GTA.Entity)Target, 2.0) && Engine.NativeCalls.IsEntityValid(Target))
                            {
                                PainLevel = 7;
                            }
                            else
                            {
                                PainLevel = 8;
                            }
                            // The attacker is kept from ragdolling for 2.0 s at release, whichever
                            // branch was taken, and for 10.0 s in stage 8 once the target is
                            // re-grabbed.
                            Engine.NativeCalls.SetRagdoll(targetPed, 2.0);
                            state.ApplyEffects((GTA.Entity)Target, 20, false, 1.0);
                            stateStart = GetNow();
                        }
                        return;
                    }
                    if (PainLevel == 7)
                    {
                        // The reach clip starts at phase 0.215203835964203. On a later frame it is
                        // linked at the same phase and the stage moves to 8.
                        if (!Engine.NativeCalls.IsAnimPlaying(targetPed, GetNativeHash(8310), GetNativeHash(71820), 1.0))
                        {
                            Engine.NativeCalls.PlayAnim(targetPed, Localization.HashLookup.Lookup(8310), GetNativeHash(71820), 2.0, Engine.NativeCalls.animFlags.unk2_air, false, 1.0, 0.215203835964203, true);
                        }
                        else
                        {
                            PainLevel = 8;
                            SetNativeLink(targetPed, GetNativeHash(8310), GetNativeHash(71820), 0.215203835964203);
                            stateStart = GetNow();
                        }
                        return;
                    }
                    if (PainLevel == 8)
                    {
                        // baseOffset.X eases 10 percent per frame toward 15. For example, from 0
                        // it goes to 1.5, then 2.85. Stages 10 to 13 ease it back toward 0.
                        baseOffset.X = (float)(baseOffset.X + (15f - baseOffset.X) * 0.1);
                        if (!state.IsWithinRange((GTA.Entity)Target, 2.0) && EntityExists(Target))
                        {
                            // This re-approach aims one world-up unit above the grab point. If the
                            // move fails, the attack ends.
                            if (!state.TryMoveEntity(ComputeOffset(true, 1.0) + GetWorldUp(), (GTA.Entity)Target, 40, 1.0, false))
                            {
                                Reset(true);
                            }
                            return;
                        }
                        PainLevel = 9;
                        // Same local offset scaling as stage 1, stored again for the drag.
                        BasePosition = GetOffsetFromWorld(Target, GetPosition8(targetPed)) * 1.15f;
                        Engine.NativeCalls.SetRagdoll(targetPed, 10.0);
                        FinishTask(Owner);
                        SetVelocity(targetPed, GetVelocity(Target));
                        stateStart = DateAndTime.Now;
                        return;
                    }
                    if (PainLevel == 9)
                    {
                        baseOffset.X = (float)(baseOffset.X + (15f - baseOffset.X) * 0.1);
                        short speed = 10;
                        if (state.IsArmed)
                        {
                            speed = 50;
                        }
                        ((GTA.Entity)targetPed).Velocity = ScaleVector11(ComputeOffset(true, 1.0) - GetPosition8(targetPed), speed);
                        // Two clips are started in turn, one per frame. The stage only advances
                        // once both report playing.
                        if (!Engine.NativeCalls.IsAnimPlaying(targetPed, GetNativeHash(9440), GetNativeHash(47680), 1.0))
                        {
                            Engine.NativeCalls.PlayAnim(targetPed, GetNativeHash(9440), Localization.HashLookup.Lookup(47680), 8.0, (Engine.NativeCalls.animFlags)48, false, 1.0, 0.21811197757721, true);
                            return;
                        }
                        BindPedTask(targetPed, GetNativeHash(9440), GetNativeHash(47680), 0.1);
                        if (!Engine.NativeCalls.IsAnimPlaying(targetPed, GetNativeHash(8310), GetNativeHash(71886), 1.0))
                        {
                            Engine.NativeCalls.PlayAnim(targetPed, GetNativeHash(8310), GetNativeHash(71886), 8.0, Engine.NativeCalls.animFlags.unk2_air, false, 1.0, 0.201817327141762, true);
                            return;
                        }
                        PainLevel = 10;
                        Engine.NativeCalls.StopAnim(targetPed, GetNativeHash(8310), GetNativeHash(71886), 0.1);
                        stateStart = GetNow();
                        return;
                    }
                    if (PainLevel == 10)
                    {
                        baseOffset.X = (float)(baseOffset.X + (0f - baseOffset.X) * 0.1);
                        short speed = 10;
                        if (state.IsArmed)
                        {
                            speed = 50;
                        }
                        SetVelocity(targetPed, ScaleVector11(Subtract3(ComputeOffset(true, 1.0), GetPosition8(targetPed)), speed));
                        // After 200 ms of dragging, both clips' rates are changed and the slam
                        // stage begins.
                        if (GetNow().Subtract(stateStart).TotalMilliseconds > 200.0)
                        {
                            PainLevel = 11;
                            BindPedTask(targetPed, GetNativeHash(9440), GetNativeHash(47680), 1.3);
                            BindPedTask(targetPed, GetNativeHash(8310), GetNativeHash(71886), 1.0);
                            stateStart = GetNow();
                        }
                        return;
                    }
                    if (PainLevel == 11)
                    {
                        baseOffset.X = (float)(baseOffset.X + (0f - baseOffset.X) * 0.15);
                        short speed = 10;
                        if (state.IsArmed)
                        {
                            speed = 50;
                        }
                        SetVelocity(targetPed, ScaleVector11(Subtract3(ComputeOffset(true, 1.0), GetPosition8(targetPed)), speed));
                        // This pins the second clip at phase 0.408247093558312 while waiting for
                        // the first clip to pass 0.32811197757721.
                        if (!Engine.NativeCalls.IsAnimPlaying(targetPed, GetNativeHash(8310), GetNativeHash(71886), 0.408247093558312))
                        {
                            Engine.NativeCalls.SetAnimTime(targetPed, GetNativeHash(8310), GetNativeHash(71886), 0.408247093558312);
                        }
                        if (!Engine.NativeCalls.IsAnimPlaying(targetPed, GetNativeHash(9440), GetNativeHash(47680), 0.32811197757721))
                        {
                            // This slam mirrors stage 4, but Z is -1 to drive the target down and
                            // the base impulse is 25 instead of 12. AssignTarget gets true here.
                            PainLevel = 12;
                            GTA.Math.Vector3 direction = ToVector(((GTA.Entity)targetPed).Heading);
                            direction.Z = -1f;
                            double force = 1.0;
                            int damage = checked((int)System.Math.Round(((ActorData)state.Config).ComponentE * 0.5));
                            if (IsQueued)
                            {
                                force = 3.0;
                                damage = checked((int)System.Math.Round(damage * 1.5));
                            }
                            if (state.IsArmed)
                            {
                                force *= 3.0;
                            }
                            IsSuspended = false;
                            AssignTarget(Owner, Target, true);
                            state.ApplyBlastDamage((GTA.Entity)Target, direction, 25.0 * force, damage, 1.0, 0.0, 1.0);
                            // Shake strength is 0.12 × CoolRate, slightly stronger than the
                            // throw's 0.1.
                            CheckNative(2, 0.12 * ((ActorData)state.Config).CoolRate, GetPosition8(targetPed));
                            stateStart = GetNow();
                        }
                        return;
                    }
                    if (PainLevel == 12)
                    {
                        baseOffset.X = (float)(baseOffset.X + (0f - baseOffset.X) * 0.15);
                        if (!Engine.NativeCalls.IsAnimPlaying(targetPed, GetNativeHash(8310), GetNativeHash(71886), 0.408247093558312))
                        {
                            Engine.NativeCalls.SetAnimTime(targetPed, GetNativeHash(8310), GetNativeHash(71886), 0.408247093558312);
                        }
                        if (!Engine.NativeCalls.IsAnimPlaying(targetPed, GetNativeHash(9440), Localization.HashLookup.Lookup(47680), 0.37811197757721))
                        {
                            PainLevel = 13;
                            BindPedTask(targetPed, GetNativeHash(9440), Localization.HashLookup.Lookup(47680), 0.1);
                            stateStart = GetNow();
                        }
                        return;
                    }
                    if (PainLevel == 13)
                    {
                        baseOffset.X = (float)(baseOffset.X + (0f - baseOffset.X) * 0.15);
                        if (!Engine.NativeCalls.IsAnimPlaying(targetPed, GetNativeHash(8310), Localization.HashLookup.Lookup(71886), 0.408247093558312))
                        {
                            SetNativeLink(targetPed, GetNativeHash(8310), GetNativeHash(71886), 0.408247093558312);
                        }
                        if (DateAndTime.Now.Subtract(stateStart).TotalMilliseconds > 400.0)
                        {
                            // The recovery stage only runs when one of these flags is set.
                            // Otherwise the attack ends with false after 400 ms.
                            if (attacksWhenClose || isFrozen || alwaysAim || canFlee)
                            {
                                PainLevel = 14;
                                stateStart = DateAndTime.Now;
                            }
                            else
                            {
                                SetTaskUpdate(this, false);
                            }
                        }
                        return;
                    }
                    if (PainLevel == 14)
                    {
                        // Recovery is capped at 1300 ms. It records lastCheck and ends with false.
                        if (GetNow().Subtract(stateStart).TotalMilliseconds > 1300.0)
                        {
                            lastCheck = DateAndTime.Now;
                            SetTaskUpdate(this, false);
                            return;
                        }
                        GTA.Math.Vector3 velocity = GetVelocity(targetPed);
                        // Vertical velocity is dropped, and horizontal velocity decays 2 percent
                        // per frame. For example, a speed of 5 becomes 4.9.
                        velocity.Z = 0f;
                        SetVelocity(targetPed, ScaleVector11(velocity, 0.98f));
                        if (!Engine.NativeCalls.IsAnimPlaying(targetPed, GetNativeHash(8892), GetNativeHash(71948), 1.0))
                        {
                            Engine.NativeCalls.PlayAnim(targetPed, GetNativeHash(8892), GetNativeHash(71948), 2.0, (Engine.NativeCalls.animFlags)48, false, 1.0, 0.909, true);
                        }
                        else
                        {
                            // This holds the clip at phase 0.909 and layers a second clip over it.
                            Engine.NativeCalls.SetAnimTime(targetPed, Localization.HashLookup.Lookup(8892), Localization.HashLookup.Lookup(71948), 0.909);
                            if (!Engine.NativeCalls.IsAnimPlaying(targetPed, Localization.HashLookup.Lookup(9260), GetNativeHash(48924), 1.0))
                            {
                                Engine.NativeCalls.PlayAnim(targetPed, GetNativeHash(9260), GetNativeHash(48924), 1.0, Engine.NativeCalls.animFlags.unk2_air, false, 1.0, 0.0, true);
                            }
                            else
                            {
                                BindPedTask(targetPed, GetNativeHash(9260), GetNativeHash(48924), 1.0);
                            }
                        }
                        // After 300 ms, the flags are checked in the order shown, and the first
                        // one set ends the attack. Before 1300 ms, each frame past 300 ms repeats
                        // this.
                        if (DateAndTime.Now.Subtract(stateStart).TotalMilliseconds > 300.0)
                        {
                            if (attacksWhenClose)
                            {
                                Reset(true);
                            }
                            else if (isFrozen)
                            {
                                SetTaskUpdate(this, true);
                            }
                            else if (alwaysAim)
                            {
                                SetTaskUpdate(this, true);
                            }
                            else if (canFlee)
                            {
                                Reset(true);
                            }
                        }
                    }
                }
            }
        }
    }
}
