namespace Combat
{
    using System;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using GTA;
    using GTA.Math;
    using GTA.Native;
    using App.Grabbing;
    using Engine;

    public partial class PedScript : Script
    {
        private partial class PedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ResetAttachments()
            {
                // The held entity is hidden and made fully transparent; alpha is written even when
                // it is already invisible.
                if (PedState.IsValidEntity(this.AttachedEntity))
                {
                    if (((Entity) this.AttachedEntity).IsVisible)
                    {
                        PedState.SetVisible(this.AttachedEntity, false);
                    }
                    PedState.SetAlpha(this.AttachedEntity, 0);
                }
                if (PedState.IsValidEntity(this.anchorEntity))
                {
                    if (PedState.GetVisible(this.anchorEntity))
                    {
                        PedState.SetVisible(this.anchorEntity, false);
                    }
                    ((Entity) this.anchorEntity).Alpha = 0;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void UpdateAttachment(Vector3 o, bool s)
            {
                if (!this.CheckReady())
                {
                    return;
                }
                if (PedState.GetFreezePosition(this.AttachedEntity))
                {
                    PedState.SetFreezePosition(this.AttachedEntity, false);
                }
                if (PedState.GetFreezePosition(this.anchorEntity))
                {
                    PedState.SetFreezePosition(this.anchorEntity, false);
                }
                if (!s)
                {
                    // The configured position is applied with its Z as the X offset and Friction
                    // as the Z offset; the rotation is fixed at 65, 0, 45 degrees.
                    PedState.AttachTo2(this.anchorEntity, this.Target, ((Ped) this.Target).GetBoneIndex(Bone.SkelHead), new Vector3(((PedScript.ActorData) this.Config).TargetPosition.Z, ((PedScript.ActorData) this.Config).TargetPosition.Y, (float) ((PedScript.ActorData) this.Config).Friction), new Vector3(65f, 0f, 45f));
                }
                else
                {
                    PedState.AttachTo2(this.anchorEntity, this.Target, PedState.GetBoneIndex2(this.Target, Bone.SkelHead), new Vector3(((PedScript.ActorData) this.Config).WindVector.Z, ((PedScript.ActorData) this.Config).WindVector.Y, (float) ((PedScript.ActorData) this.Config).AimDelay), new Vector3(65f, 0f, 45f));
                }
                bool needsAttach;
                // Reattach whenever the anchor has left the head, the flag is clear, or the held
                // entity has slipped off the anchor; otherwise the physical attach is skipped to
                // avoid redoing it every call.
                if (!PedState.IsAttachedTo4(this.anchorEntity, this.Target) || !this.isAttached)
                {
                    needsAttach = true;
                }
                else
                {
                    needsAttach = !((Entity) this.AttachedEntity).IsAttachedTo((Entity) this.anchorEntity);
                }
                if (needsAttach)
                {
                    this.isAttached = true;
                    PedState.SetFreezePosition(this.anchorEntity, false);
                    PedState.SetFreezePosition(this.AttachedEntity, false);
                    ((Entity) this.AttachedEntity).Detach();
                    // Collision is turned off between all three pairs so the anchor, the held
                    // entity and the character's head do not push each other apart.
                    NativeCalls.SetNoCollision(this.anchorEntity, this.Target, false);
                    NativeCalls.SetNoCollision(this.AttachedEntity, this.Target, false);
                    NativeCalls.SetNoCollision(this.anchorEntity, this.AttachedEntity, false);
                    NativeCalls.AttachPhysically(this.AttachedEntity, this.anchorEntity, 0, 0, Vector3.Zero, PedState.ZeroVector(), PedState.ZeroVector(), false, 0.0, false, false, false, 0);
                    NativeCalls.SetCollision(this.AttachedEntity, false, true);
                }
                ((Entity) this.AttachedEntity).Rotation = PedState.ScaleVector(o, 0.0);
                this.ResetAttachments();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ClearHeldState()
            {
                // Hiding runs first and regardless of the flag, so both entities end invisible
                // even when nothing was attached.
                this.ResetAttachments();
                if (this.isAttached)
                {
                    this.isAttached = false;
                    // The same native is called on both entities only when they were attached, so
                    // clearing twice does nothing more.
                    Function.Call(unchecked((Hash) (-5116459798881995739L)), new InputArgument[] { (InputArgument) PedState.ToInputArgument(this.AttachedEntity) });
                    PedState.CallNative(unchecked((Hash) (-5116459798881995739L)), new InputArgument[] { (InputArgument) PedState.ToInputArgument(this.anchorEntity) });
                }
            }

            public object SpecialAttack
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return this.specialAttack;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    // The value goes to the primary slot only when flight is not ready and the
                    // character is not active; otherwise it goes to the secondary slot.
                    bool s;
                    if (!this.IsFlightReady())
                    {
                        s = !this.IsActive2;
                    }
                    else
                    {
                        s = false;
                    }
                    if (s)
                    {
                        this.specialAttack = (PedScript.TSpecialAttack) PedState.ToInt(value);
                    }
                    else
                    {
                        this.secondarySpecialAttack = (PedScript.TSpecialAttack) PedState.ToInt(value);
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void TryPickup(Entity o, bool s)
            {
                // Each early return below cancels the pickup: flight ready, a menu entity, a
                // pending right entry release, or a set toggle, checked in that order.
                if (this.IsFlightReady())
                {
                    return;
                }
                if (PedState.IsInEntitySet(PedScript.menuHost, o))
                {
                    return;
                }
                if (PedState.IsStateCheckPassed(this.ThirteenthPart))
                {
                    ((AttachmentController) this.ThirteenthPart).ReleaseRightEntry(false);
                    return;
                }
                if (PedState.GetToggleable(this.Anchor4))
                {
                    PedState.SetToggleable(this.Anchor4, false);
                    return;
                }
                // Pickup starts only from the zero state; otherwise the grab loop is advanced
                // instead.
                if (((global::App.Grabbing.AttachmentController) this.Handle).IsZeroState())
                {
                    ((PickupController) this.Handler).pickup(o, s);
                }
                else
                {
                    ((global::App.Grabbing.AttachmentController) this.Handle).RunMainLoop(false, true, !PedState.IsMovable(((global::App.Grabbing.AttachmentController) this.Handle).Controller), false, false);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void TrackEntity(Entity o)
            {
                // Duplicates are ignored, so each entity is tracked once.
                if (!this.trackedEntities.Contains(o))
                {
                    this.trackedEntities.Add(o);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool CanAttach(Entity o)
            {
                if (!PedState.IsValidEntity(o))
                {
                    return false;
                }
                // Entities the filter does not report as checked can always be attached; checked
                // ones only when they are the target itself.
                if (!PedState.IsEntityChecked(this.Filter, o))
                {
                    return true;
                }
                return PedState.IsEqualObjects(o, this.Target);
            }
        }
    }
}
