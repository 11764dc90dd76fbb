using System;
using GTA;
using GTA.Native;
using GTA.Math;
namespace App.Grabbing
{
    public partial class AttachmentController
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Boolean TryPlayFlinch(Double speed)
        {
            // If the clip is not yet playing, request it at twice the given speed and report false
            // so the caller can retry next tick.
            if (!Engine.NativeCalls.efc(Target, GetEntityByHandle(8310), GetEntityByHandle(43268), 1d))
            {
                Engine.NativeCalls.eeo(Target, GetEntityByHandle(8310), GetEntityByHandle(43268), 2d * speed, Engine.NativeCalls.animFlags.unk2_air, false, 1d, 0.202793335169554, true);
                return false;
            }
            SetFieldD(Target, Localization.HashLookup.kgy(8310), GetEntityByHandle(43268), 0d);
            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PulseStagger()
        {
            Engine.NativeCalls.eef(Target, GetEntityByHandle(8310), GetEntityByHandle(43208), 1.5);
            Engine.NativeCalls.eef(Target, GetEntityByHandle(8310), GetEntityByHandle(43268), 1.5);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateHitState()
        {
            // Stage 0 means idle. Every stage shares the 2000 ms cap from StartTime, and StartTime
            // is reset on each stage change, so the cap restarts per stage.
            if (!(idx > 0))
                return;
            DateTime now = GetNow();
            TimeSpan elapsed = now.Subtract(StartTime);
            if (elapsed.TotalMilliseconds > 2000d)
            {
                ResetState();
                return;
            }
            // Stage 1 keeps requesting the grab animation each tick until efc reports it playing.
            // Only then does it advance and seek to 0.2.
            if (idx == 1)
            {
                if (!Engine.NativeCalls.efc(Target, DictionaryName, AnimationName, 1d))
                {
                    Engine.NativeCalls.animFlags flags = HasHit
                        ? Engine.NativeCalls.animFlags.upper_body_control
                        : Engine.NativeCalls.animFlags.unk2_air;
                    Engine.NativeCalls.eeo(Target, DictionaryName, AnimationName, 5d, flags, false, 1d, BlendOutSpeed2, true);
                    return;
                }
                idx = 2;
                SetFieldD(Target, DictionaryName, AnimationName, 0.2);
                StartTime = GetNow();
                return;
            }
            if (idx == 2)
            {
                // In stages 2 and 4 the armed/unarmed choice is swapped between TryPlayFlinch and
                // PlayAttachAnim.
                if (HasHit)
                {
                    if (IsArmed)
                        TryPlayFlinch(1d);
                    else
                        PlayAttachAnim(1d);
                }
                now = GetNow();
                elapsed = now.Subtract(StartTime);
                // Stage 2 holds for 300 ms before release. ImpulseScale then scales the animation
                // speed: with ImpulseScale 1 the rate is 1.35 × 0.85 = 1.1475.
                if (elapsed.TotalMilliseconds > 300d)
                {
                    idx = 3;
                    Engine.NativeCalls.efj(Target, DictionaryName, AnimationName, 1.35 * ImpulseScale * 0.85);
                    StartTime = GetNow();
                }
                return;
            }
            if (idx == 3)
            {
                // While efc still holds against BlendThreshold, stay in stage 3. The release runs
                // exactly once, when that check first fails.
                if (Engine.NativeCalls.efc(Target, DictionaryName, AnimationName, BlendThreshold))
                    return;
                idx = 4;
                StopPropState(Config);
                ((AttachmentHandler)Controller).Release(false);
                // If the ecz check fails, only LastHitTime is set. Stage stays 4, so the knockback
                // is skipped and stage 4 runs its waits next tick.
                if (!Engine.NativeCalls.ecz(Target2))
                {
                    LastHitTime = GetNow();
                    return;
                }
                HasFallen = true;
                ((Entity)Target2).Detach();
                SetEntityVelocity(Target2, Vector3.Zero);
                ResetEntityAlpha(Target2);
                if (!IsEntityVisible(Target2))
                    SetEntityVisible(Target2, true);
                Vector3 direction = NormalizeVector(SubtractVectors(Offset2, GetOffsetInWorld(Target2, default(Vector3))));
                if (IsEntityValid(Attacker))
                    direction = Vector3.Normalize(SubtractVectors(ComputeOffset((Entity)Attacker), GetOffsetInWorld(Target2, default(Vector3))));
                if (QueryFlagB(Target2))
                    SetFieldI(-1, GetEntityByHandle(40930), Target2, GetEntityByHandle(40962));
                else if (QueryFlagC(Target2))
                    SetFieldI(-1, GetEntityByHandle(40856), Target2, "");
                Anchor = Target2;
                Double force;
                if (QueryFlagB(Target2))
                {
                    force = (50d + BaseDamage) * Alpha;
                    Engine.NativeCalls.ecy((Ped)Target2, 1000, 1000, Engine.NativeCalls.TRagdollType.Unknown, true, true, false);
                }
                else
                {
                    force = (50d + BaseDamage) * LowFactor;
                    if (!CanRagdoll)
                        force *= GetValueD(Target2);
                }
                force *= ico;
                // The stored value is at least 200 even when force is lower. Example: BaseDamage
                // 10, LowFactor 2, ico 1 gives force 120, which stores 200 while PushVelocity
                // keeps 120.
                SetValueD(Target2, MaxOfDoubles(200d, force));
                PushVelocity = ScaleVector(direction, (float)force);
                // The player character gets half the push, and below only half the effect duration
                // (250 instead of 500).
                if (IsSameEntity(Target2, GetPlayerCharacter(GetGamePlayer())))
                    PushVelocity = ScaleVector(PushVelocity, 0.5f);
                if (Priority > 0 && QueryFlagB(Target2))
                    Engine.NativeCalls.erq((Ped)Target2, Priority, Target, false);
                // Ragdoll-capable targets, or any target with a valid Attacker, get a timed effect
                // request. Others have velocity set directly plus a tenth of it as applied force.
                if (QueryFlagB(Target2) || IsEntityValid(Attacker))
                {
                    Int16 duration = 500;
                    if (IsSameEntity(Target2, ((Player)GetGamePlayer()).Character))
                        duration = 250;
                    new Engine.NativeCalls.EffectRequest((Entity)Target2, PushVelocity, duration, Bone.SKEL_ROOT, "");
                }
                else
                {
                    ((Entity)Target2).Velocity = PushVelocity;
                    ((Entity)Target2).ApplyForce(PushVelocity * 0.1f);
                }
                LastHitTime = GetNow();
                return;
            }
            if (idx == 4)
            {
                if (HasHit)
                {
                    if (IsArmed)
                        PlayAttachAnim(1d);
                    else
                        TryPlayFlinch(1d);
                }
                // Move to stage 5 once efc fails against Jitter, then seek to 0.25 and wait 200 ms
                // before resetting.
                if (!Engine.NativeCalls.efc(Target, DictionaryName, AnimationName, Jitter))
                {
                    idx = 5;
                    SetFieldD(Target, DictionaryName, AnimationName, 0.25);
                    StartTime = GetNow();
                }
                return;
            }
            if (idx == 5)
            {
                now = GetNow();
                elapsed = now.Subtract(StartTime);
                if (elapsed.TotalMilliseconds > 200d)
                    ResetState();
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResetState()
        {
            // Early exit makes repeated resets harmless. idx is cleared first, so UpdateHitState
            // stops on its next call.
            if (!(idx > 0))
                return;
            idx = 0;
            ImpulseScale = 1d;
            Target2 = null;
            PulseStagger();
            Engine.NativeCalls.eef(Target, DictionaryName, AnimationName, 1d);
            Attacker = null;
        }
    }
}
