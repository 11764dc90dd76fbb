using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Native;
using GTA.Math;
using Engine;
using Localization;

namespace App.Grabbing {
    public partial class AttachmentController {
        public partial class GrabController {

            // Steps the grab sequence once per tick
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UpdateGrab() {
                var controller = (AttachmentController)owner;

                // A new grab starts only once canGrab has been set (UpdateHandPose sets it when
                // IsGrabbed), and clearing it here stops a second start until the next release
                // cycle.
                if (grabCount == 0 && canGrab) {
                    grabCount = 1;
                    canGrab = false;
                    grabStart = GetCurrentTime();
                }

                // grabCount is the stage: 0 idle, 1 just started, 2 waiting for the hold anim, 3
                // starting the lift anim, 4 holding and lifting.
                if (grabCount > 0) {
                    // Stages 1 and 2 give up after 2000 ms so a hold anim that never starts cannot
                    // leave the grab stuck; stages 3 and 4 are not timed here.
                    if (grabCount < 3) {
                        var elapsed = GetCurrentTime().Subtract(grabStart);
                        if (elapsed.TotalMilliseconds > 2000d) {
                            RunGrabSequence();
                            return;
                        }
                    }

                    // While the attacker is holding (stages 2 and 3), the prop is turned along the
                    // unit vector from the target ped toward the player.
                    if (grabCount > 1 && grabCount < 4)
                        controller.RotateProp(NormalizeVector(SubtractVectors(GetEntityPosition(GetPlayerPed()), ((Entity)GetTargetPed()).Position)), false, 1d);

                    if (grabCount == 1) {
                        // The timer restarts at stage 2 so the 2000 ms limit measures only the
                        // wait for the hold anim.
                        grabStart = GetCurrentTime();
                        grabCount = 2;
                    } else if (grabCount == 2) {
                        // Anim to hold
                        if (TryStartHoldAnim()) grabCount = 3;
                    } else if (grabCount == 3) {
                        // The hold anim is ticked again so it keeps playing while the lift anim is
                        // created.
                        TryStartHoldAnim();
                        // The lift anim is created on one tick and only played from the next, so
                        // stage 4 is reached one tick after creation at the earliest.
                        if (liftAnim == null) {
                            liftAnim = new NativeCalls.PedAssigner(GetPlayerPed(), (string)GetEntityByHandle(10782), (string)GetEntityByHandle(56104), NativeCalls.animFlags.upperbody_secondary, 1d, 0.31499183177948, "", 1d, 0.001);
                        } else {
                            if (controller.IsInvincible)
                                ((NativeCalls.PedAssigner)liftAnim).PlayRange(GetPlayerPed(), 0.32437202692031886, 0.330991864204407, 0.0001, 0.01);
                            grabCount = 4;
                            // Grab parameters are applied once, on the move into stage 4, before
                            // the first hand pose update.
                            ApplyGrabParameters(-1, GetEntityByHandle(40930), GetPlayerPed(), GetEntityByHandle(40962));
                            UpdateHandPose();
                        }
                    } else if (grabCount == 4) {
                        TryStartHoldAnim();
                        ((NativeCalls.PedAssigner)liftAnim).BlendSpeed = 4d; // Fast blend

                        // Lifting counts only while IsInvincible is set and PlayRange reports the
                        // lift range is playing; the extra anim and carrier force below depend on
                        // it.
                        bool isLifting = controller.IsInvincible && ((NativeCalls.PedAssigner)liftAnim).PlayRange(GetPlayerPed(), 0.32437202692031886, 0.330991864204407, 0.0001, 0.01);
                        if (isLifting) {
                            if (backupGrabber == null)
                                backupGrabber = new NativeCalls.PedAssigner(GetPlayerPed(), HashLookup.Get(7970), (string)GetEntityByHandle(43580), NativeCalls.animFlags.unk2_air, 0.5, 0d, "", 1d, 0.001);
                            else if (((NativeCalls.PedAssigner)backupGrabber).IsPlaying(GetPlayerPed()))
                                ApplyCarrierForce(backupGrabber, GetPlayerPed(), 0.5);
                        }

                        bool isExpired;
                        // The grab stays alive while the player is attached to the target ped or
                        // to a grabbable attachment; otherwise it expires once LastCheckTime is
                        // over 500 ms old.
                        if (IsEntityAttachedTo(GetPlayerPed(), GetTargetPed()))
                            isExpired = false;
                        else if (CanGrabEntity(controller.Attachment) && IsEntityAttachedTo(GetPlayerPed(), controller.Attachment))
                            isExpired = false;
                        else
                            isExpired = GetCurrentTime().Subtract(controller.LastCheckTime).TotalMilliseconds > 500d;

                        if (isExpired) {
                            RunGrabSequence();
                            return;
                        }

                        UpdateHandPose();
                    }
                }

                // IsGrabbed and IsMirrored act as one-tick flags: each refreshes its timestamp
                // when set and is cleared at the end of every tick, so they must be set again each
                // tick to count.
                if (IsGrabbed) controller.LastCheckTime = GetCurrentTime();
                IsGrabbed = false;

                if (controller.IsMirrored) controller.cooldownEnd = GetCurrentTime();
                controller.IsMirrored = false;
            }

            // Keeps the player attached to the attacker's hand
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UpdateHandPose() {
                var controller = (AttachmentController)owner;

                // LastGrab is refreshed only while an active grab has been checked within the last
                // 400 ms.
                if (HasActiveGrab(owner) && GetCurrentTime().Subtract(controller.LastCheck).TotalMilliseconds < 400d)
                    LastGrab = GetCurrentTime();

                bool ragdolled = false;
                // Within 100 ms of LastGrab the player is ragdolled for 1000 ms; ragdolled stops
                // the release branch below from turning ragdoll off on the same tick.
                if (GetCurrentTime().Subtract(LastGrab).TotalMilliseconds < 100d) {
                    ragdolled = true;
                    NativeCalls.SetPedToRagdoll(GetPlayerPed(), 1000, 1000, NativeCalls.TRagdollType.ForcedInFallback, true, true, false);
                }

                // When the player is grabbable, dead or marked grabbed, the player is not pinned
                // to the hand this tick; the branch returns before any attach call.
                if (IsGrabbable(GetPlayerPed()) || !GetPlayerPed().IsAlive || IsGrabbed) {
                    if (IsGrabbed) canGrab = true;

                    if (!IsEntityAlive(GetPlayerPed()))
                        NativeCalls.SetPedToRagdoll(GetPlayerPed(), 1000, 1000, NativeCalls.TRagdollType.ForcedInFallback, true, true, false);

                    // Release needs the player alive, not grabbed this tick, and canGrab set, so a
                    // dead or still-held player goes through UpdateEntities instead.
                    bool canRelease = !IsGrabbed && GetPlayerPed().IsAlive && canGrab;
                    if (canRelease) {
                        if (!ragdolled) {
                            SetPedCanRagdoll(GetPlayerPed(), false);
                            ClearPedTasks(GetPlayerPed().Task);
                        }
                    } else {
                        controller.UpdateEntities();
                    }
                    return;
                }

                if (GetGrabAnim() == TGrabAnim.oneHand) {
                    NativeCalls.AttachEntityToEntity(GetPlayerPed(), GetTargetPed(), 0, GetBoneIndexOf(GetTargetPed(), Bone.IK_R_Hand), AddVectors(new Vector3(-0.292f, -0.108f, -0.508f), controller.Forward), AddVectors(new Vector3(-9.3f, 5.249f, 100f), controller.AngleOffset), false, false, false, true, true);
                } else if (GetGrabAnim() == TGrabAnim.twoHands) {
                    NativeCalls.AttachEntityToEntity(GetPlayerPed(), GetTargetPed(), 0, GetBoneIndexOf(GetTargetPed(), Bone.IK_R_Hand), AddVectors(new Vector3(-0.116f, -0.546f, -0.111f), controller.Forward), new Vector3(71f, 92f, 184f) + controller.AngleOffset, false, false, false, true, true);
                } else if (GetGrabAnim() == TGrabAnim.oneHandOnRightSide) {
                    // With an obstacle within 1 unit of the target ped, a different hand offset
                    // and rotation are used for the right-side grab.
                    if (NativeCalls.HasObstacleAround(GetTargetPed(), 1d, IntersectOptions.Everything, 0.5)) {
                        handOffset = new Vector3(0.32f, -0.48f, -0.19f);
                        targetOffset = new Vector3(195f, 120f, 0f);
                    } else {
                        handOffset = new Vector3(0.01499f, -0.493f, 0.138f);
                        targetOffset = new Vector3(238f, 166f, 0f);
                    }

                    // Offset and rotation move 1% of the way toward their targets each tick; e.g.
                    // an offset of 0 heading to 0.32 becomes 0.0032 after one tick, so the pose
                    // changes smoothly instead of jumping.
                    grabOffset = grabOffset + ScaleVector(SubtractVectors(handOffset, grabOffset), 0.01f);
                    handOffsetSpeed = AddVectors(handOffsetSpeed, SubtractVectors(targetOffset, handOffsetSpeed) * 0.01f);

                    NativeCalls.AttachEntityToEntity(GetPlayerPed(), GetTargetPed(), 0, GetBoneIndexOf(GetTargetPed(), Bone.IK_R_Hand), grabOffset + controller.Forward, AddVectors(handOffsetSpeed, controller.AngleOffset), false, false, false, true, true);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool TryStartHoldAnim() {
                // A grabbed player ends the hold anim and the stage counts as done.
                if (IsGrabbed) {
                    if (holdAnim != null) ((NativeCalls.PedAssigner)holdAnim).Stop(GetTargetPed(), 2d);
                    return true;
                }

                // mustSwap is true when the lock state no longer matches whether the current grab
                // anim equals AnimType; the old hold anim is stopped so one for the current type
                // is created below.
                bool mustSwap = GetGrabAnim() == AnimType ? isLocked : !isLocked;
                if (mustSwap) {
                    isLocked = !isLocked;
                    if (holdAnim != null) {
                        ((NativeCalls.PedAssigner)holdAnim).Stop(GetTargetPed(), 1d);
                        holdAnim = null;
                    }
                }

                if (GetGrabAnim() == TGrabAnim.oneHand) {
                    // Each branch creates the anim on one tick and returns false, so success is
                    // reported at the earliest on the next tick once the carrier is holding.
                    if (holdAnim == null) {
                        holdAnim = new NativeCalls.PedAssigner(GetTargetPed(), (string)GetEntityByHandle(10748), (string)GetEntityByHandle(56186), NativeCalls.animFlags.upperbody_secondary, 1d, 0.533240556716919, "", 1d, 0.001);
                        return false;
                    }
                    ((NativeCalls.PedAssigner)holdAnim).BlendSpeed = 2d;
                    if (!IsCarrierHolding(holdAnim, GetTargetPed())) return false;
                    ((NativeCalls.PedAssigner)holdAnim).PlayRange(GetTargetPed(), 0.5225757455825806, 0.533240556716919, 0.001, 0.01);
                    return true;
                }

                if (GetGrabAnim() == TGrabAnim.twoHands) {
                    if (holdAnim == null) {
                        holdAnim = new NativeCalls.PedAssigner(GetTargetPed(), HashLookup.Get(10880), (string)GetEntityByHandle(56226), NativeCalls.animFlags.upperbody_secondary, 1d, 0.065100355297327, "", 1d, 0.001);
                        return false;
                    }
                    ((NativeCalls.PedAssigner)holdAnim).BlendSpeed = 2d;
                    if (!IsCarrierHolding(holdAnim, GetTargetPed())) return false;
                    ((NativeCalls.PedAssigner)holdAnim).PlayRange(GetTargetPed(), 0.065100355297327, 0.065100355297327, 0d, 0.01);
                    return true;
                }

                if (GetGrabAnim() == TGrabAnim.oneHandOnRightSide) {
                    if (holdAnim == null) {
                        holdAnim = new NativeCalls.PedAssigner(GetTargetPed(), (string)GetEntityByHandle(10848), (string)GetEntityByHandle(56262), NativeCalls.animFlags.upperbody_secondary, 1d, 0d, "", 1d, 0.001);
                        return false;
                    }
                    ((NativeCalls.PedAssigner)holdAnim).BlendSpeed = 2d;
                    if (IsCarrierHolding(holdAnim, GetTargetPed())) {
                        ApplyCarrierForce(holdAnim, GetTargetPed(), 0.1);
                        return true;
                    }
                }

                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetAnimWeight(double speed = 1d) {
                // The stop blend scales with speed; e.g. speed 2 stops over 3.
                if (holdAnim != null)
                    ((NativeCalls.PedAssigner)holdAnim).Stop(GetTargetPed(), 1.5 * speed);
                holdAnim = null;
            }
        }
    }
}
