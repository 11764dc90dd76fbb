using System.Text;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic;

namespace Combat
{
    public partial class PedScript
    { 
        private partial class PedState
        {
            internal partial class AttachmentController : TaskBase
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                private void UpdateRagdollState()
                {
                    PedState owner = (PedState)Owner;
                    Engine.NativeCalls.EntityHandle source = (Engine.NativeCalls.EntityHandle)SourceHandle;
                    Engine.NativeCalls.EntityHandle item = (Engine.NativeCalls.EntityHandle)TargetHandle;

                    // Until stage 7 the holder is steered each tick toward the target's upper
                    // spine while the target is not attached to anything, so it keeps pulling the
                    // target in before the throw.
                    bool pullTarget = PainLevel < 7 && !IsEntityAttached(Target);
                    if (pullTarget)
                    {
                        // Collision between the holder and the target is ignored for 1000 ms,
                        // which keeps the pull from pushing the two apart.
                        Engine.NativeCalls.IgnoreCollision(TargetPed, Target, 1000);
                        Vector3 offset = GetRelativeFront() * 0.5f;
                        Vector3 boneCoord = GetBoneCoordinates((Ped)Target, Bone.SKEL_Spine3);
                        Vector3 direction = NormalizeVector6(boneCoord - ((Entity)TargetPed).GetOffsetInWorldCoords(offset));
                        owner.UpdateHeading(direction, false, 2.0d);
                        // The velocity is the gap between the spine bone and the point half a unit
                        // in front of the holder, times 5, so it shrinks as the two close: a 0.4
                        // unit gap gives a speed of 2.
                        SetEntityVelocity(TargetPed, ScaleVector5(SubtractVectors(boneCoord, GetOffsetPosition(TargetPed, offset)), 5.0f));
                    }

                    if (PainLevel == 2)
                    {
                        // Stage 2 starts the grab animation and returns on each tick until the
                        // animation reports it has reached the end value 1.0; only then does the
                        // rest of the stage run.
                        if (!Engine.NativeCalls.HasAnimReached(TargetPed, GetLabel(8462), Localization.HashLookup.GetString(47680), 1.0d))
                        {
                            Engine.NativeCalls.animFlags flags = Engine.NativeCalls.animFlags.unk2_air;
                            if (owner.IsEnabled)
                            {
                                flags = Engine.NativeCalls.animFlags.upperBody_secondary;
                            }
                            Engine.NativeCalls.PlayAnim(TargetPed, GetLabel(8462), GetLabel(47680), 4.0d * owner.BlendSpeed, flags, false, 1.0d, 0.228047511577606, true);
                            return;
                        }

                        Engine.NativeCalls.SetAnimSpeed(TargetPed, GetLabel(8462), GetLabel(47680), 0.1d * owner.AnimSpeed);
                        // The stage advances at once when the owner is disabled or has flag D, and
                        // otherwise after more than 300 ms since the last event.
                        if (!owner.IsEnabled || HasFlagD(Owner) || GetCurrentTime5().Subtract(LastEventTime).TotalMilliseconds > 300.0d)
                        {
                            PainLevel = 3;
                            Engine.NativeCalls.SetAnimSpeed(TargetPed, GetLabel(8462), GetLabel(47680), 0.1d * owner.AnimSpeed);
                            LastEventTime = GetCurrentTime5();
                        }
                    }

                    else if (PainLevel == 3)
                    {
                        // The 125 ms wait is scaled by GetElapsed(Owner), so a result of 2
                        // stretches it to 250 ms.
                        if (GetCurrentTime5().Subtract(LastEventTime).TotalMilliseconds > 125.0d * GetElapsed(Owner))
                        {
                            PainLevel = 4;
                            StartBlend(TargetPed, GetLabel(8462), GetLabel(47680), 0.9d * owner.AnimSpeed);
                            if (IsTargetValid(item.Value))
                            {
                                // The item goes into the holder's right hand at a fixed offset and
                                // rotation, and is hidden through both visibility and zero alpha.
                                // The same placement is used again in stage 7, so both calls must
                                // change together.
                                Engine.NativeCalls.AttachEntityToEntity(item.Value, TargetPed, 0, GetBoneIndex4(TargetPed, Bone.SKEL_R_Hand), new Vector3(0.122f, -0.005f, -0.022f), new Vector3(235.7f, 169f, -23.8f), false, false, false, true, true);
                                SetVisibility(item.Value, false);
                                ((Entity)item.Value).Alpha = 0;
                            }
                        }
                    }

                    else if (PainLevel == 4)
                    {
                        // Stages 4 and 5 advance while the animation has not yet reached 0.326 and
                        // 0.343. These checks are negated, so they move on as soon as the check
                        // fails, not when the point is reached.
                        if (!Engine.NativeCalls.HasAnimReached(TargetPed, GetLabel(8462), GetLabel(47680), 0.326047511577606))
                        {
                            PainLevel = 5;
                            SetEntityVelocity(Target, ScaleVector5(GetWorldUp(), 1.0f));
                            // The target is attached physically to the held item at bone 24817
                            // after a small upward push, and its tasks are stopped so nothing
                            // overrides the hold.
                            Engine.NativeCalls.AttachPhysically(Target, item.Value, 24817, 0, default(Vector3), default(Vector3), default(Vector3), false, 0.0d, false, false, false, 0);
                            Engine.NativeCalls.StopPedTasks((Ped)Target);
                            Engine.NativeCalls.PlaySound(ConcatStrings(Engine.NativeCalls.eas(), GetLabel(71274)), Target, false, 0.85d, 150.0d, false, false, 0.0d);
                            // The two particle calls differ only in rotation (+90 and -90 degrees
                            // on X), so the effect is mirrored around bone 57005.
                            Engine.NativeCalls.StartParticleOnBone(Target, 57005, Localization.HashLookup.GetString(50002), GetLabel(45392), new Vector3(0.05f, 0.05f, 0f), new Vector3(90f, 0f, 0f), 1.0d, 1.0d);
                            Engine.NativeCalls.StartParticleOnBone(Target, 57005, GetLabel(50002), GetLabel(45392), new Vector3(0.05f, 0.05f, 0f), new Vector3(-90f, 0f, 0f), 1.0d, 1.0d);
                            ReleaseEffect((Ped)Target);
                            LastEventTime = GetCurrentTime5();
                        }
                    }

                    else if (PainLevel == 5)
                    {
                        if (!Engine.NativeCalls.HasAnimReached(TargetPed, GetLabel(8462), GetLabel(47680), 0.343047511577606))
                        {
                            PainLevel = 6;
                            StartBlend(TargetPed, GetLabel(8462), Localization.HashLookup.GetString(47680), 0.15d);
                            LastEventTime = GetCurrentTime5();
                        }
                    }

                    else if (PainLevel == 6)
                    {
                        // Stage 6 measures time with DateAndTime.Now rather than GetCurrentTime5,
                        // so the 350 ms wait depends on both clocks agreeing.
                        if (DateAndTime.Now.Subtract(LastEventTime).TotalMilliseconds > 350.0d)
                        {
                            PainLevel = 7;
                            // The negative blend value at the release is set together with
                            // detaching the target and restarting the owner's main loop.
                            StartBlend(TargetPed, GetLabel(8462), GetLabel(47680), -0.8d);
                            DetachEntity(Target);
                            ((global::App.Grabbing.AttachmentController)owner.Handle).RunMainLoop(true, true, false, false, false);
                            LastEventTime = GetCurrentTime5();
                        }
                    }

                    else if (PainLevel == 7)
                    {
                        if (!Engine.NativeCalls.HasAnimPassed(TargetPed, GetLabel(8462), GetLabel(47680), 0.326047511577606))
                        {
                            PainLevel = 8;
                            Engine.NativeCalls.SetAnimTime((Ped)Target, Localization.HashLookup.GetString(8462), GetLabel(71320), 1.0d);
                            Engine.NativeCalls.PlaySound(ConcatStrings(GetPlayer(), GetLabel(71098)), Target, false, 1.0d, 150.0d, false, false, 0.0d);
                            Engine.NativeCalls.StartParticleOnBone(Target, 57005, GetLabel(50002), GetLabel(45392), new Vector3(0.05f, 0.05f, 0f), new Vector3(90f, 0f, 0f), 1.0d, 1.0d);
                            Engine.NativeCalls.StartParticleOnBone(Target, 57005, GetLabel(50002), GetLabel(45392), new Vector3(0.05f, 0.05f, 0f), new Vector3(-90f, 0f, 0f), 1.0d, 1.0d);
                            // Damage is the owner's TurnRate rounded to an int. The checked cast
                            // throws OverflowException if the rounded value falls outside the int
                            // range.
                            owner.ApplyDamage((Ped)Target, checked((int)RoundValue(((ActorData)owner.Config).TurnRate)), null, true, -1.0d);

                            // If the target is dead, its handle is kept in ItemHandles and a
                            // looped particle is removed after 5000 ms. The item is then re-held
                            // and the phase restarts at index 1 only when both source and item
                            // still exist.
                            if (!IsEntityAlive(Target))
                            {
                                ItemHandles.Add(GetEntityHandle(Target));
                                Engine.NativeCalls.RemoveParticleLater(Engine.NativeCalls.StartLoopedParticleOnBone(Target, 24817, GetLabel(71162), GetLabel(7616), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1.0d, 1.0d, -1, null, -1.0d, -1.0d, true), Target, 5000, -1.0d, -1.0d, true);

                                if (Engine.NativeCalls.Exists(source.Value) && IsTargetValid(item.Value))
                                {
                                    AttachToEntity(source.Value, item.Value, 0);
                                    Engine.NativeCalls.AttachEntityToEntity(item.Value, TargetPed, 0, GetBoneIndex4(TargetPed, Bone.SKEL_R_Hand), new Vector3(0.122f, -0.005f, -0.022f), new Vector3(235.7f, 169f, -23.8f), false, false, false, true, true);
                                    SetVisibility(item.Value, false);
                                    SetAlpha(item.Value, 0);
                                    if (!((Entity)source.Value).IsVisible)
                                    {
                                        SetVisibility(source.Value, true);
                                    }
                                    TargetProp = (Prop)item.Value;
                                    PhaseIndex = 1;
                                    StartTime = DateAndTime.Now;
                                    LastCheckTime = DateAndTime.Now;
                                }
                            }
                            else
                            {
                                // If the target is still alive, the source is released and the
                                // task is reset instead of re-holding the item.
                                source.Release();
                                ResetTask(TargetHandle);
                            }

                            if (!GetVisibility(Target))
                            {
                                SetVisibility(Target, true);
                            }
                            // The target always ends up visible and ragdolled for 1000 ms with an
                            // upward impulse of 5, whether it is alive or dead.
                            Engine.NativeCalls.SetRagdoll((Ped)Target, 1000, 1000, Engine.NativeCalls.TRagdollType.try_toStand, true, true, false);
                            ApplyImpulse(Target, ScaleVector5(Vector3.WorldUp, 5.0f));
                            LastEventTime = DateAndTime.Now;
                        }
                    }

                    else if (PainLevel == 8)
                    {
                        if (!Engine.NativeCalls.HasAnimPassed(TargetPed, GetLabel(8462), GetLabel(47680), 0.151821682602167))
                        {
                            PainLevel = 9;
                            StartBlend(TargetPed, Localization.HashLookup.GetString(8462), GetLabel(47680), -0.2d);
                            LastEventTime = GetCurrentTime5();
                        }
                    }

                    else if (PainLevel == 9)
                    {
                        if (GetCurrentTime5().Subtract(LastEventTime).TotalMilliseconds > 200.0d)
                        {
                            // After 200 ms, the state machine runs with true unless the source
                            // exists and the item is still attached to the holder.
                            bool itemHeld = Engine.NativeCalls.Exists(source.Value) && IsTargetValid(item.Value) && IsEntityAttached(item.Value, TargetPed);
                            RunStateMachine(!itemHeld);
                        }
                    }
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                private void ApplyPainReaction(bool o = true)
                {
                    // This method does nothing unless the target is injured. With o false, it only
                    // applies pain and ignores collision for 2000 ms.
                    if (!IsInjured(Target))
                    {
                        return;
                    }

                    ApplyPain((Entity)Target, Engine.NativeCalls.TPainType.pain_long);
                    Engine.NativeCalls.IgnoreCollision(Target, TargetPed, 2000);
                    if (!o)
                    {
                        return;
                    }

                    // A dead target gets a 2000 ms windmill ragdoll and is attached physically to
                    // the target handle, and none of the hold logic below runs.
                    if (!IsEntityAlive(Target))
                    {
                        Engine.NativeCalls.SetRagdoll((Ped)Target, 2000, 2000, Engine.NativeCalls.TRagdollType.arms_windMill, true, true, false);
                        Engine.NativeCalls.AttachPhysically(Target, ((Engine.NativeCalls.EntityHandle)TargetHandle).Value, 0, 0, default(Vector3), default(Vector3), default(Vector3), true, 0.0d, false, false, false, 0);
                        return;
                    }

                    if (isBlocked)
                    {
                        isBlocked = false;
                        LastTickTime = DateAndTime.Now;
                    }

                    if (IsPedAvailable(Target))
                    {
                        // When the ped is available, its tasks are cleared and ragdoll is turned
                        // off and on again. The tick time is also reset, so the 150 ms wait below
                        // starts over.
                        ClearAllTasks(GetPedTask((Ped)Target));
                        SetCanRagdoll((Ped)Target, false);
                        ((Ped)Target).CanRagdoll = true;
                        LastTickTime = DateAndTime.Now;
                        return;
                    }

                    // Once the ped is no longer available, the hand attachment waits until more
                    // than 150 ms have passed since LastTickTime.
                    if (GetCurrentTime5().Subtract(LastTickTime).TotalMilliseconds <= 150.0d)
                    {
                        return;
                    }

                    // Slow and normal holds use different hand offsets and animations. Each plays
                    // its clip until the clip reaches 1.0, and after that blends it and stops it
                    // at its own start phase (0.231 or 0.3186).
                    if (IsSlow)
                    {
                        Engine.NativeCalls.AttachEntityToEntity(Target, TargetPed, 0, ((Ped)TargetPed).GetBoneIndex(Bone.SKEL_R_Hand), new Vector3(-0.12f, -0.33f, 0.05f), new Vector3(55f, -20f, 147f), false, false, false, true, true);
                        if (!Engine.NativeCalls.HasAnimReached(Target, Localization.HashLookup.GetString(8462), GetLabel(71378), 1.0d))
                        {
                            Engine.NativeCalls.PlayAnim((Ped)Target, GetLabel(8462), GetLabel(71378), 8.0d, Engine.NativeCalls.animFlags.unk2_air, false, 1.0d, 0.141075097322464, true);
                            return;
                        }
                        StartBlend(Target, GetLabel(8462), GetLabel(71378), 1.0d);
                        if (!Engine.NativeCalls.HasAnimReached(Target, GetLabel(8462), GetLabel(71378), 0.231075097322464))
                        {
                            StopBlend(Target, Localization.HashLookup.GetString(8462), Localization.HashLookup.GetString(71378), 0.231075097322464);
                        }
                    }
                    else
                    {
                        Engine.NativeCalls.AttachEntityToEntity(Target, TargetPed, 0, GetBoneIndex4(TargetPed, Bone.SKEL_R_Hand), new Vector3(-0.2f, -0.25f, 0.04f), new Vector3(-65f, 59.55f, -71f), false, false, false, true, true);
                        if (!Engine.NativeCalls.HasAnimReached(Target, Localization.HashLookup.GetString(8462), Localization.HashLookup.GetString(71320), 1.0d))
                        {
                            Engine.NativeCalls.PlayAnim((Ped)Target, Localization.HashLookup.GetString(8462), GetLabel(71320), 8.0d, Engine.NativeCalls.animFlags.unk2_air, false, 1.0d, 0.178589971065521, true);
                            return;
                        }
                        StartBlend(Target, GetLabel(8462), GetLabel(71320), 1.0d);
                        if (!Engine.NativeCalls.HasAnimReached(Target, Localization.HashLookup.GetString(8462), GetLabel(71320), 0.318589971065521))
                        {
                            StopBlend(Target, GetLabel(8462), GetLabel(71320), 0.318589971065521);
                        }
                    }
                }
            }
        }
    }
}
