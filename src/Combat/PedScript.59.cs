using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic;
using GrabbingController = App.Grabbing.AttachmentController;
using BodyPartController = App.MediaPlayer.Actions.BodyParts.AttachmentController;
using ForceEntry = Engine.NativeCalls.ForceEntry;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {

            public partial class AttackContext : TaskBase
            {

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void ProcessStates()
                {
                    // Every entry point returns early when attachment is not allowed, leaving
                    // stage and timers unchanged.
                    if (!IsAttachmentAllowed())
                        return;

                    // Stages 30 to 40 run UpdateBloodState each frame; 30 to 34 also set axw.
                    PainLevel = 30;
                    isArmed = ((PedState)Owner).IsEnabled;
                    lastCheckTime = DateAndTime.Now;
                }


                [MethodImpl(MethodImplOptions.NoInlining)]
                public void Attach(Entity target, Vector3 point)
                {
                    if (!IsAttachmentAllowed())
                        return;

                    Target = target;
                    aimPoint = point;

                    // A zero point means the caller gave no aim; the fallback is 25 units ahead of
                    // targetPed and 5 units up.
                    if (AreVectorsEqual(aimPoint, default(Vector3)))
                        aimPoint = AddVectors(GetWorldOffset3(targetPed, ScaleVector6(GetRelativeFront(), 25f)), ScaleVector6(GetWorldUp(), 5f));

                    Engine.NativeCalls.een(targetPed, 2d);
                    ((PedState)Owner).CanAdvance = true;
                    // Stage 50 does the placement on the next UpdateAim and moves straight to 51.
                    PainLevel = 50;
                    lastCheckTime = GetCurrentTime6();
                }


                [MethodImpl(MethodImplOptions.NoInlining)]
                public void Detach2(bool release)
                {
                    if (!IsAttachmentAllowed())
                        return;

                    if (release)
                    {
                        DetachEntity(((BodyPartController)Owner2).ActiveTarget);
                        ApplyEntityForce(((BodyPartController)Owner2).ActiveTarget, GetWorldDown(), GetWorldNorth() + Vector3.WorldEast);
                        ReleaseHold(false);
                        // Cleared so later frames do not touch the released object; stages 11, 12
                        // and 50 read Owner2 without a null check and must not run after this.
                        Owner2 = null;
                    }
                    else
                    {
                        // Stage 10 starts the throw animation sequence through stages 11 and 12.
                        PainLevel = 10;
                        lastCheckTime = GetCurrentTime6();
                    }
                }


                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void UpdateAim()
                {
                    DateTime now;

                    base.UpdateAim();

                    targetPed = ((PedState)Owner).Target;

                    // A ragdolled or dead held ped ends the task at once, before any stage logic.
                    if (IsPedRagdoll(targetPed) || !IsEntityAlive(targetPed))
                    {
                        ReleaseHold(true);
                        return;
                    }

                    // HasImpact is cleared here so the marker draw below happens once per raised
                    // flag, and only while IsFinished is false.
                    if (lastOwner != null && !((ForceEntry)lastOwner).IsFinished && ((ForceEntry)lastOwner).HasImpact)
                    {
                        ((ForceEntry)lastOwner).HasImpact = false;

                        if (Owner2 != null && IsHandleValid(((BodyPartController)Owner2).ActiveTarget))
                        {
                            now = GetCurrentTime6();

                            // Re-issued at most once per 50 ms; startTime is reset only when this
                            // branch fires, so calls within the window are skipped.
                            if (now.Subtract(startTime).TotalMilliseconds > 50d)
                            {
                                startTime = DateAndTime.Now;

                                if (IsSessionReady())
                                {
                                    Vector3 position = GetPosition2(((BodyPartController)Owner2).ActiveTarget);
                                    Engine.NativeCalls.efv(Engine.NativeCalls.dzr, ResolveKey(70560), ResolveKey(45392), ProjectVector(position), new Vector3(-90f, 0f, 0f), 1d, 1d);
                                    Engine.NativeCalls.efv(Engine.NativeCalls.dzr, ResolveKey(70560), ResolveKey(45392), Engine.NativeCalls.eqv(position), new Vector3(90f, 0f, 0f), 1d, 1d);
                                    Engine.NativeCalls.efv(Engine.NativeCalls.dzr, ResolveKey(49978), ResolveKey(45392), ProjectVector(position), new Vector3(90f, 0f, 0f), 1d, 1d);
                                }
                            }
                        }
                    }

                    // Stages 1 to 29 depend on a live Target, so losing it there ends the hold
                    // quietly; stage 30 and above (the blood stages and the 50/51 placement, which
                    // can aim at aimPoint alone) are exempt.
                    if (PainLevel > 0 && !IsHandleValid(Target) && PainLevel < 30)
                    {
                        ReleaseHold(false);
                        return;
                    }

                    if (PainLevel > 1)
                    {
                        // Any stage above 1 that has not refreshed lastCheckTime within 2000 ms is
                        // treated as stuck and released with true, the same flag used when the
                        // held ped ragdolls or dies.
                        if (GetCurrentTime6().Subtract(lastCheckTime).TotalMilliseconds > 2000d)
                        {
                            ReleaseHold(true);
                            return;
                        }

                        ((PedState)Owner).CanAdvance = true;
                        ((PedState)Owner).IsEngaged = PainLevel < 2;

                        // Stages 34 and 35 are the only ones above 1 that keep the owner's
                        // distance, height and blend untouched; elsewhere each frame shrinks them
                        // by 5%, so after 20 frames they are near 0.36 of their start.
                        if (PainLevel < 34 || PainLevel > 35)
                        {
                            ((PedState)Owner).IsCollided = true;
                            ((PedState)Owner).Distance3 *= 0.95;
                            ((PedState)Owner).Height *= 0.95;
                            ((PedState)Owner).BlendAmount *= 0.95;
                        }
                    }

                    if (PainLevel == 1)
                    {
                        // Recomputed every stage-1 frame as the normalized vector from targetPed
                        // to the offset point.
                        lastPosition = NormalizeVector7(SubtractVectors(ComputeOffset(false, 1d), GetPosition2(targetPed)));

                        // Out of the 2-unit range the owner keeps moving; a failed move ends the
                        // hold.
                        if (!((PedState)Owner).IsWithinRange((Entity)Target, 2d) && IsHandleValid(Target))
                        {
                            if (!((PedState)Owner).TryMoveEntity(ComputeOffset(true, 1d), (Entity)Target, 80, 1d, true))
                            {
                                ReleaseHold(true);
                                return;
                            }
                        }
                        else if (((GrabbingController)((PedState)Owner).Handle).IsZeroState())
                        {
                            PainLevel = 2;
                            PickUpEntity(((PedState)Owner).Handler, Target, false);
                            lastCheckTime = GetCurrentTime6();
                        }
                        else
                        {
                            PainLevel = 3;
                            Target = ((GrabbingController)((PedState)Owner).Handle).Target2;
                            lastCheckTime = GetCurrentTime6();
                        }
                    }
                    else if (PainLevel == 2)
                    {
                        // Stage 2 waits until the pickup has finished on every front before
                        // adopting the held target.
                        if (!HasHeldEntity(((PedState)Owner).Handle) &&
                            !HasAttachedItem(((PedState)Owner).Handle) &&
                            !CanPickUp(((PedState)Owner).Handler))
                        {
                            PainLevel = 3;
                            Target = ((GrabbingController)((PedState)Owner).Handle).Target2;
                            lastCheckTime = GetCurrentTime6();
                        }
                    }
                    else if (PainLevel == 3)
                    {
                        if (((PedState)Owner).IsEnabled)
                            IsStateReady(Owner);

                        now = DateAndTime.Now;

                        // Continues after 300 ms even if Target2 never became valid.
                        if (now.Subtract(lastCheckTime).TotalMilliseconds > 300d ||
                            IsHandleValid(((GrabbingController)((PedState)Owner).Handle).Target2))
                        {
                            PainLevel = 4;
                            ((GrabbingController.GrabController)((GrabbingController)((PedState)Owner).Handle).Config).IsGrabbed = true;
                            lastCheckTime = DateAndTime.Now;
                        }
                    }
                    else if (PainLevel > 3 && PainLevel < 10)
                    {
                        UpdateRagdoll();
                    }
                    else if (PainLevel == 10)
                    {
                        if (((PedState)Owner).IsEnabled)
                            IsStateComplete(Owner);

                        // The animation is started once; when it is found playing, its effect is
                        // applied and stage 11 waits for it to progress.
                        if (!Engine.NativeCalls.efc(targetPed, ResolveKey(9670), ResolveKey(70876), 1d))
                        {
                            Engine.NativeCalls.animFlags flags = Engine.NativeCalls.animFlags.unk2_air;

                            if (((PedState)Owner).IsEnabled)
                                flags = (Engine.NativeCalls.animFlags)48;

                            Engine.NativeCalls.eeo(targetPed, ResolveKey(9670), ResolveKey(70876), 4d, flags, false, 1d, 0.29, true);
                        }
                        else
                        {
                            PainLevel = 11;
                            ApplyEffect(targetPed, ResolveKey(9670), ResolveKey(70876), 1.2);
                            lastCheckTime = GetCurrentTime6();
                        }
                    }
                    else if (PainLevel == 11)
                    {
                        if (((PedState)Owner).IsEnabled)
                            IsStateComplete(Owner);

                        // The object is released and thrown once the animation passes this point,
                        // with a 10-unit push along targetPed's heading plus a smaller force.
                        if (!Engine.NativeCalls.efc(targetPed, ResolveKey(9670), ResolveKey(70876), 0.316659958347678))
                        {
                            PainLevel = 12;
                            DetachEntity(((BodyPartController)Owner2).ActiveTarget);

                            Vector3 direction = Engine.NativeCalls.ecm(GetHeading(targetPed));
                            Engine.NativeCalls.ece(((BodyPartController)Owner2).ActiveTarget, ScaleVector6(direction, 10f), 250, Bone.SKEL_ROOT, "");
                            ApplyEntityForce(((BodyPartController)Owner2).ActiveTarget, ScaleVector6(direction, 5f), AddVectors(GetWorldNorth(), GetWorldEast()));

                            lastCheckTime = GetCurrentTime6();
                        }
                    }
                    else if (PainLevel == 12)
                    {
                        if (((PedState)Owner).IsEnabled)
                            ((PedState)Owner).TryPlayAnim();

                        // Stage 12 ends the hold once the animation passes a slightly later point
                        // than the release in stage 11.
                        if (!Engine.NativeCalls.efc(targetPed, ResolveKey(9670), ResolveKey(70876), 0.336659958347678))
                            ReleaseHold(false);
                    }
                    else if (PainLevel >= 30 && PainLevel <= 40)
                    {
                        UpdateBloodState();
                    }
                    else if (PainLevel == 50)
                    {
                        PainLevel = 51;
                        ((PedState)Owner).CanAdvance = true;
                        ((GrabbingController)((PedState)Owner).Handle).Target2 = ((BodyPartController)Owner2).ActiveTarget;

                        // Duration is 3 times CooldownTimer; side is a coin flip. Without a valid
                        // Target the grab goes to aimPoint instead.
                        if (IsHandleValid(Target))
                            ((GrabbingController)((PedState)Owner).Handle).AttachTo3((Entity)Target, 3d * ((ActorData)((PedState)Owner).Config).CooldownTimer, NextRandomDouble(PedScript.randomSource) < 0.5, true, 200);
                        else
                            ((GrabbingController)((PedState)Owner).Handle).ApplyPlacement(aimPoint, 3d * ((ActorData)((PedState)Owner).Config).CooldownTimer, NextRandomDouble(PedScript.randomSource) < 0.5, true);

                        lastOwner = new ForceEntry((Entity)((BodyPartController)Owner2).ActiveTarget, (Ped)targetPed);
                        ((ForceEntry)lastOwner).Range = 25d;
                        ((ForceEntry)lastOwner).Strength = 1d;
                        ((ForceEntry)lastOwner).Decay = 0.25;
                        // Registered globally so the HasImpact/IsFinished flags checked above are
                        // driven for this entry.
                        PedScript.scriptBlips.Add((ForceEntry)lastOwner);

                        lastCheckTime = GetCurrentTime6();
                    }
                    else if (PainLevel == 51)
                    {
                        ((PedState)Owner).CanAdvance = true;
                        now = DateAndTime.Now;

                        // Stage 51 holds for at most 1000 ms, or less if the tracker stops being
                        // ready.
                        if (now.Subtract(lastCheckTime).TotalMilliseconds > 1000d ||
                            !IsEntityTrackerReady(((PedState)Owner).Handle))
                            ReleaseHold(false);
                    }

                    if (PainLevel >= 30 && PainLevel <= 34)
                        ((PedState)Owner).axw = true;
                }
            }

        }

    }
}
