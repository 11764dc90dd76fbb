using System;
using System.Windows.Forms;
using System.Media;
using GTA;
using GTA.Native;
using GTA.Math;
using NAudio.Wave;
using Microsoft.VisualBasic;
using System.Management;
using System.Security.Cryptography;
using System.Linq;
using System.Runtime.CompilerServices;
using NativeCalls = global::Engine.NativeCalls;
using ForceEntry = global::Engine.NativeCalls.ForceEntry;
using EntityHandle = global::Engine.NativeCalls.EntityHandle;
using GrabController = global::App.Grabbing.AttachmentController;
using HashLookup = global::Localization.HashLookup;
namespace Combat
{
    public partial class PedScript : GTA.Script
    {
        private partial class PedState
        {
            internal partial class AttachmentController : PedState.TaskBase
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void UpdateAim()
                {
                    base.UpdateAim();
                    TargetPed = ((PedState)Owner).Target;
                    // If the grabbed ped ragdolls or dies, the sequence ends at once through the
                    // state machine's true path, before any stage logic runs.
                    if (IsRagdolling(TargetPed) || !IsEntityAlive(TargetPed))
                    {
                        RunStateMachine(true);
                        return;
                    }

                    PedState owner = (PedState)Owner;

                    if (currentHandle != null && !((ForceEntry)currentHandle).IsFinished)
                    {
                        ForceEntry entry = (ForceEntry)currentHandle;
                        if (entry.HasImpact)
                        {
                            entry.HasImpact = false;
                            if (TargetHandle != null && IsTargetValid(((EntityHandle)TargetHandle).Entity))
                            {
                                DateTime now = DateAndTime.Now;
                                // Impact effects fire at most once per 50 ms, however often
                                // HasImpact is set. The stamp is reset only when a burst actually
                                // plays.
                                if (now.Subtract(deadlineTime).TotalMilliseconds > 50d)
                                {
                                    deadlineTime = DateAndTime.Now;
                                    if (AreNotificationsEnabled())
                                    {
                                        Vector3 impactPosition = GetEntityPosition(((EntityHandle)TargetHandle).Entity);
                                        // The same effect is spawned pitched -90 and +90 so it
                                        // points both ways. One copy sits at the ground position
                                        // below the impact.
                                        NativeCalls.PlayEffectAtPosition(NativeCalls.DefaultAsset, GetLabel(70560), GetLabel(45392), NativeCalls.AdjustPosition(impactPosition), new Vector3(-90f, 0f, 0f), 1d, 1d);
                                        NativeCalls.PlayEffectAtPosition(NativeCalls.DefaultAsset, GetLabel(70560), GetLabel(45392), GetGroundPosition(impactPosition), new Vector3(90f, 0f, 0f), 1d, 1d);
                                        NativeCalls.PlayEffectAtPosition(NativeCalls.DefaultAsset, GetLabel(49978), GetLabel(45392), NativeCalls.AdjustPosition(impactPosition), new Vector3(90f, 0f, 0f), 1d, 1d);
                                    }
                                }
                            }
                        }
                    }

                    // PainLevel is the stage counter. Zero means no sequence is running. 1 is the
                    // approach, 2–12 the hold and throw, 30–35 the bite, 50–51 the grab-controller
                    // throw.
                    if (PainLevel > 0)
                    {
                        // Below stage 30 the sequence needs a valid Target. From stage 30 on it
                        // keeps running without one, since those stages only animate TargetPed.
                        if (!IsTargetValid(Target) && PainLevel < 30)
                        {
                            RunStateMachine(false);
                            return;
                        }

                        if (PainLevel > 1)
                        {
                            // Any stage above 1 is abandoned if it stays unchanged for 2000 ms.
                            // Every stage change restamps LastEventTime, so the limit applies to
                            // each stage, not the whole sequence.
                            if (GetCurrentTime5().Subtract(LastEventTime).TotalMilliseconds > 2000d)
                            {
                                RunStateMachine(true);
                                return;
                            }
                            if (PainLevel < 5 && !isReady2)
                            {
                                owner.UpdateHeading(NormalizeVector6(SubtractVectors(ComputeOffset(false, 1d), GetEntityPosition(TargetPed))), false, 10d);
                                if (!IsEntityAttached(Target, TargetPed))
                                {
                                    SetEntityVelocity(TargetPed, ScaleVector5(SubtractVectors(ComputeOffset(true, 1d), GetEntityPosition(TargetPed)), 10f));
                                }
                            }
                            owner.CanAdvance = true;
                            owner.IsEngaged = PainLevel < 2;
                            // Stages 34 and 35 skip the damping. In every other active stage above
                            // 1, distance, height and blend shrink by 5% per update. After 20
                            // updates they are about 0.36 of their start value.
                            if (PainLevel < 34 || PainLevel > 35)
                            {
                                owner.IsCollided = true;
                                owner.Distance3 = owner.Distance3 * 0.95;
                                owner.Height = owner.Height * 0.95;
                                owner.BlendAmount = owner.BlendAmount * 0.95;
                            }
                        }

                        ReleaseObject(Target);
                        GrabController grab = (GrabController)owner.Handle;
                        grab.SetStrength(true, 5d);

                        // Stage 1 approaches. The entity is moved toward the offset until it is
                        // within 2 units, and only then does the hold start at stage 2.
                        if (PainLevel == 1)
                        {
                            targetOffset = Vector3.Normalize(SubtractVectors(ComputeOffset(false, 1d), GetEntityPosition(TargetPed)));
                            if (!NativeCalls.IsPlayerEntity(Target) && ((GTA.Entity)Target).IsAlive)
                            {
                                ((GTA.Ped)Target).CanRagdoll = false;
                            }
                            if (!owner.IsWithinRange((GTA.Entity)Target, 2d) && IsTargetValid(Target))
                            {
                                // If the move cannot be issued, the sequence ends rather than
                                // retrying every frame.
                                if (!owner.TryMoveEntity(ComputeOffset(true, 1d), (GTA.Entity)Target, 80, 1d, true))
                                {
                                    RunStateMachine(true);
                                    return;
                                }
                            }
                            else
                            {
                                PainLevel = 2;
                                // The grab position is stored in Target's local space, pushed 15%
                                // further out from its centre.
                                BasePosition = ScaleVector5(((GTA.Entity)Target).GetOffsetFromWorldCoords(GetEntityPosition(TargetPed)), 1.15f);
                                ExitAttachment(Owner);
                                ApplyPain((GTA.Entity)Target, NativeCalls.TPainType.pain_long);
                                if (owner.IsEnabled && !IsPedAvailable(Target))
                                {
                                    isReady2 = false;
                                }
                                else
                                {
                                    // The ragdoll path is used only when TargetPed stands more
                                    // than 0.2 above Target's second spine bone. If the owner is
                                    // enabled and Target is unavailable, that path is never used.
                                    isReady2 = GetEntityPosition(TargetPed).Z - GetBoneCoordinates(Target, Bone.SKEL_Spine2).Z > 0.2;
                                }
                                DetachEntity(Target);
                                // Target inherits TargetPed's velocity on detach, so it does not
                                // stop dead mid-motion.
                                SetEntityVelocity(Target, GetEntityVelocity(TargetPed));
                                LastEventTime = GetCurrentTime5();
                            }
                        }
                        else if (PainLevel > 1 && PainLevel < 10)
                        {
                            // Stages 2–9 are handed to the state machine or the ragdoll update.
                            // They are never stepped here.
                            if (!isReady2)
                            {
                                RunStateMachine();
                            }
                            else
                            {
                                UpdateRagdollState();
                            }
                        }
                        else if (PainLevel == 10)
                        {
                            // If the check fails, the animation is (re)started at phase 0.29.
                            // Otherwise the stage advances and blending begins.
                            if (!NativeCalls.IsAnimPlayingBefore(TargetPed, HashLookup.Lookup(9670), GetLabel(70876), 1d))
                            {
                                NativeCalls.animFlags flags = NativeCalls.animFlags.unk2_air;
                                if (owner.IsEnabled)
                                {
                                    flags = NativeCalls.animFlags.UpperBodyOnly | NativeCalls.animFlags.AllowRotation;
                                }
                                NativeCalls.PlayAnimation(TargetPed, GetLabel(9670), HashLookup.Lookup(70876), 4d, flags, false, 1d, 0.29, true);
                            }
                            else
                            {
                                PainLevel = 11;
                                StartBlend(TargetPed, HashLookup.Lookup(9670), HashLookup.Lookup(70876), 1.2);
                                LastEventTime = DateAndTime.Now;
                            }
                        }
                        else if (PainLevel == 11)
                        {
                            // The release happens when the animation check fails at phase 0.3167.
                            // Stage 12 then waits 0.02 further, until 0.3367, before ending.
                            if (!NativeCalls.IsAnimPlayingBefore(TargetPed, GetLabel(9670), HashLookup.Lookup(70876), 0.316659958347678))
                            {
                                PainLevel = 12;
                                ((GTA.Entity)((EntityHandle)SourceHandle).Entity).AttachTo((GTA.Entity)((EntityHandle)TargetHandle).Entity, 0);
                                DetachEntity(((EntityHandle)TargetHandle).Entity);
                                Vector3 direction = GetDirectionVector(((GTA.Entity)TargetPed).Heading);
                                NativeCalls.PushEntity(((EntityHandle)TargetHandle).Entity, ScaleVector5(direction, 10f), 250, Bone.SKEL_ROOT, "");
                                ApplyEntityForce(((EntityHandle)TargetHandle).Entity, direction * 5f, GetWorldNorth() + GetWorldEast());
                                // This arms the post-throw slowdown for the released prop. Both
                                // handles are then cleared so no later stage touches the thrown
                                // entity.
                                isArmed = true;
                                fallbackHandle = (GTA.Prop)((EntityHandle)TargetHandle).Entity;
                                endStamp = GetCurrentTime5();
                                SourceHandle = null;
                                TargetHandle = null;
                                LastEventTime = GetCurrentTime5();
                            }
                        }
                        else if (PainLevel == 12)
                        {
                            if (!NativeCalls.IsAnimPlayingBefore(TargetPed, GetLabel(9670), HashLookup.Lookup(70876), 0.336659958347678))
                            {
                                RunStateMachine(false);
                            }
                        }
                        else if (PainLevel == 30)
                        {
                            // When the owner is enabled, the first bite animation is skipped and
                            // the stage goes straight to 31.
                            bool ready = owner.IsEnabled;
                            if (!ready)
                            {
                                if (!NativeCalls.IsAnimPlayingBefore(TargetPed, HashLookup.Lookup(9740), GetLabel(46356), 1d))
                                {
                                    NativeCalls.PlayAnimation(TargetPed, GetLabel(9740), GetLabel(46356), 2d, NativeCalls.animFlags.unk2_air, false, 1d, 0.461120465993881, true);
                                }
                                else
                                {
                                    StartBlend(TargetPed, GetLabel(9740), GetLabel(46356), 1d);
                                    ready = true;
                                }
                            }
                            if (ready)
                            {
                                PainLevel = 31;
                                StartBlend(TargetPed, GetLabel(70922), GetLabel(70982), 0.1);
                                LastEventTime = DateAndTime.Now;
                            }
                        }
                        else if (PainLevel == 31)
                        {
                            if (!NativeCalls.IsAnimPlayingBefore(TargetPed, GetLabel(9050), HashLookup.Lookup(71020), 1d))
                            {
                                NativeCalls.PlayAnimation(TargetPed, HashLookup.Lookup(9050), GetLabel(71020), 2d, NativeCalls.animFlags.UpperBodyOnly | NativeCalls.animFlags.AllowRotation, false, 4d, 0.168617828786373, true);
                            }
                            else
                            {
                                PainLevel = 32;
                                // A rate of 0.02 nearly freezes the pose while stage 32 aims the
                                // head.
                                NativeCalls.SetAnimRate(TargetPed, GetLabel(9050), GetLabel(71020), 0.02);
                                LastEventTime = GetCurrentTime5();
                            }
                        }
                        else if (PainLevel == 32)
                        {
                            LookAtTarget(GetPedTask(TargetPed), ((GTA.Entity)TargetPed).GetOffsetInWorldCoords(GetRelativeFront()), 1000);
                            // For the first 800 ms the pose is pinned near phase 0.1686, with at
                            // most 0.0002 of jitter. After that it is allowed to blend forward.
                            if (GetCurrentTime5().Subtract(LastEventTime).TotalMilliseconds > 800d)
                            {
                                StartBlend(TargetPed, HashLookup.Lookup(9050), GetLabel(71020), 1d);
                            }
                            else
                            {
                                StopBlend(TargetPed, GetLabel(9050), HashLookup.Lookup(71020), 0.168617828786373 + NextRandom(PedScript.randomSource) * 0.0002);
                            }
                            // The bite lands once the animation has passed 0.1756, which is 0.007
                            // past the pinned phase.
                            if (!NativeCalls.IsAnimPlayingBefore(TargetPed, GetLabel(9050), GetLabel(71020), 0.175617828786373))
                            {
                                PainLevel = 33;
                                NativeCalls.StartBoneEffect(TargetPed, 28422, GetLabel(70560), GetLabel(45392), new Vector3(0.05f, 0f, 0f), new Vector3(-90f, 0f, 0f), 1d, 1d);
                                NativeCalls.StartBoneEffect(TargetPed, 28422, GetLabel(70560), GetLabel(45392), new Vector3(0.05f, 0f, 0f), new Vector3(90f, 0f, 0f), 1d, 1d);
                                NativeCalls.StartBoneEffect(TargetPed, 28422, GetLabel(49978), GetLabel(45392), new Vector3(0.05f, 0f, 0f), new Vector3(90f, 0f, 0f), 0.5, 1d);
                                // The looped bone effect is scheduled to stop after 1000 ms, so it
                                // never needs a manual cleanup.
                                NativeCalls.StopEffectLater(NativeCalls.StartLoopedBoneEffect(TargetPed, 28422, GetLabel(71066), GetLabel(45392), new Vector3(0.05f, 0f, 0f), new Vector3(0f, 0f, 0f), 0.35, 1d, -1, null, -1d, -1d, true), TargetPed, 1000, -1d, -1d, false);
                                NativeCalls.PlaySound(ConcatStrings(GetPlayer(), GetLabel(71098)), TargetPed, false, 0.75, 150d, false, false, 0d);
                                ((EntityHandle)SourceHandle).Release();
                                ResetTask(TargetHandle);
                                StopBlend(TargetPed, GetLabel(9050), GetLabel(71020), 0.175617828786373);
                                LastEventTime = GetCurrentTime5();
                            }
                        }
                        else if (PainLevel == 33)
                        {
                            // For 600 ms the time is reset to within 0.002 of the bite phase each
                            // update. This makes the pose tremble instead of playing on.
                            NativeCalls.SetAnimTime(TargetPed, HashLookup.Lookup(9050), HashLookup.Lookup(71020), 0.175617828786373 + NextRandom(PedScript.randomSource) * 0.002);
                            if (GetCurrentTime5().Subtract(LastEventTime).TotalMilliseconds > 600d)
                            {
                                PainLevel = 34;
                                LastEventTime = GetCurrentTime5();
                            }
                        }
                        else if (PainLevel == 34)
                        {
                            // An enabled owner plays the release at double speed, and the
                            // movement-cancel flag is not added.
                            NativeCalls.animFlags flags = NativeCalls.animFlags.UpperBodyOnly | NativeCalls.animFlags.AllowRotation;
                            double speed = 2d;
                            if (!owner.IsEnabled)
                            {
                                flags = flags | NativeCalls.animFlags.CancelableWithMovement;
                            }
                            else
                            {
                                speed = 4d;
                            }
                            if (!NativeCalls.IsAnimPlayingBefore(TargetPed, HashLookup.Lookup(9800), GetLabel(71140), 1d))
                            {
                                NativeCalls.PlayAnimation(TargetPed, GetLabel(9800), GetLabel(71140), speed, flags, false, 1d, 0.052829139381647, true);
                            }
                            else
                            {
                                PainLevel = 35;
                                StartBlend(TargetPed, HashLookup.Lookup(9800), HashLookup.Lookup(71140), 1d);
                                LastEventTime = DateAndTime.Now;
                            }
                        }
                        else if (PainLevel == 35)
                        {
                            // The bite ends when the animation passes 0.8828, or earlier if the
                            // owner becomes idle or able to act.
                            if (!NativeCalls.IsAnimPlayingBefore(TargetPed, GetLabel(9800), GetLabel(71140), 0.882829139381648) || owner.IsIdle || owner.CanAct)
                            {
                                RunStateMachine(false);
                            }
                        }
                        else if (PainLevel == 50)
                        {
                            // Stage 50 lasts exactly one update. It sets up the throw and moves on
                            // to 51.
                            PainLevel = 51;
                            owner.CanAdvance = true;
                            grab.Target2 = ((EntityHandle)TargetHandle).Entity;
                            if (IsTargetValid(Target))
                            {
                                // Throw strength is twice the owner's boost level, and the side is
                                // chosen by a coin flip.
                                grab.AttachTo3((GTA.Entity)Target, 2d * ((ActorData)owner.Config).BoostLevel, NextRandom(PedScript.randomSource) < 0.5, true, 200);
                            }
                            else
                            {
                                grab.ApplyPlacement(offsetVector, 2d * ((ActorData)owner.Config).BoostLevel, ((Random)PedScript.randomSource).NextDouble() < 0.5, true);
                            }
                            // The force entry is registered globally, so impacts can be reported
                            // back through HasImpact above.
                            currentHandle = new ForceEntry((GTA.Entity)((EntityHandle)TargetHandle).Entity, (GTA.Ped)TargetPed);
                            ((ForceEntry)currentHandle).Range = 25d;
                            ((ForceEntry)currentHandle).Strength = 1d;
                            ((ForceEntry)currentHandle).Decay = 0.25;
                            PedScript.scriptBlips.Add((ForceEntry)currentHandle);
                            LastEventTime = GetCurrentTime5();
                        }
                        else if (PainLevel == 51)
                        {
                            owner.CanAdvance = true;
                            // The throw ends after 1000 ms, or sooner if the grab controller
                            // leaves its mode. The thrown prop is then armed for slowdown.
                            if (GetCurrentTime5().Subtract(LastEventTime).TotalMilliseconds > 1000d || !grab.IsModeActive())
                            {
                                isArmed = true;
                                fallbackHandle = (GTA.Prop)((EntityHandle)TargetHandle).Entity;
                                endStamp = GetCurrentTime5();
                                SourceHandle = null;
                                TargetHandle = null;
                                RunStateMachine(false);
                            }
                        }

                        // The attachment check runs for stages above 2, except the bite stages
                        // 30–35.
                        if (PainLevel > 2 && (PainLevel < 30 || PainLevel > 35) && owner.IsEnabled)
                        {
                            HasAttachment(Owner);
                        }
                    }

                    if (isArmed)
                    {
                        // Slowdown lasts at most 10000 ms after the throw, or until the prop is no
                        // longer valid.
                        if (!IsTargetValid(fallbackHandle) || GetCurrentTime5().Subtract(endStamp).TotalMilliseconds > 10000d)
                        {
                            isArmed = false;
                        }
                        else
                        {
                            Vector3 velocity = GetEntityVelocity(fallbackHandle);
                            // Only airborne props moving faster than 0.1 are slowed. Each update
                            // scales their velocity by 0.98, so after 35 updates about half the
                            // speed remains.
                            if (velocity.Length() > 0.1 && !NativeCalls.IsTouchingSurface(fallbackHandle, 0.1, IntersectOptions.Map, 0.5))
                            {
                                SetEntityVelocity(fallbackHandle, ScaleVector5(GetEntityVelocity((GTA.Prop)fallbackHandle), 0.98f));
                            }
                        }
                    }

                    if (IsTargetValid(TargetProp))
                    {
                        // fade goes from 1 to 0 over 10 s after StartTime and is clamped to that
                        // range. For example, 4 s in gives a fade of 0.6. At 0 the prop is dropped
                        // from tracking.
                        double fade = MinValue(1d, MaxValue(0d, 1d - GetCurrentTime5().Subtract(StartTime).TotalMilliseconds / 10000d));
                        if (fade <= 0d)
                        {
                            TargetProp = null;
                        }
                        else
                        {
                            // Phases 1 and 2 each last 300 ms.
                            int interval = 300;
                            double elapsed = GetCurrentTime5().Subtract(LastCheckTime).TotalMilliseconds;
                            if (elapsed > interval)
                            {
                                if (PhaseIndex == 1)
                                {
                                    PhaseIndex = 2;
                                }
                                else if (PhaseIndex == 2)
                                {
                                    PhaseIndex = 3;
                                }
                                else if (PhaseIndex == 3)
                                {
                                    // Phase 3 waits 750 + 1000·(1 − fade) ms. At fade 0.6 that is
                                    // 1150 ms.
                                    interval = checked((int)RoundValue(750d + 1000d * (1d - fade)));
                                    if (elapsed > interval)
                                    {
                                        PhaseIndex = 1;
                                    }
                                }
                                if (elapsed > interval)
                                {
                                    LastCheckTime = GetCurrentTime5();
                                    // Phases 2 and 3 each spawn one effect. Phase 1 spawns
                                    // nothing, which produces the on/off pattern.
                                    if (PhaseIndex > 1)
                                    {
                                        // Attached and loose props use different effect offsets.
                                        Vector3 offset = new Vector3(0.00599f, -0.012f, 0.022f);
                                        if (!IsEntityAttached(TargetProp))
                                        {
                                            offset = new Vector3(0.023f, 0f, 0.027f);
                                        }
                                        // Effect scale is half of fade, but never below 0.25. Each
                                        // effect is scheduled to stop after 2500 ms.
                                        NativeCalls.StopEffectLater(NativeCalls.StartLoopedEntityEffect(TargetProp, GetLabel(71162), HashLookup.Lookup(7616), offset, new Vector3(0f, 0f, 0f), MaxValue(0.25, 0.5 * fade), 1d, false, -1, null, -1d, -1d, true), TargetProp, 2500, -1d, -1d, true);
                                    }
                                }
                            }
                        }
                    }

                    // IsHolding is set on every update while stages 30–34 run. It is never cleared
                    // here.
                    if (PainLevel >= 30 && PainLevel <= 34)
                    {
                        owner.IsHolding = true;
                    }
                }
            }
        }
    }
}
