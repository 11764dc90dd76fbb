using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic;

namespace Combat
{
    public partial class PedScript : GTA.Script
    {
        private partial class PedState
        {
            public partial class AttackContext : TaskBase
            {
                /// <summary>
                /// Per-tick driver of the grab: PainLevel selects the stage (4 → 5 → 6 → 7), and
                /// each call does at most one stage's work and returns, so a stage change takes
                /// effect on the following tick.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private void UpdateRagdoll()
                {
                    PedState owner = (PedState)Owner;

                    // Below 7 the grab controller is kept flagged as grabbed and the target's own
                    // effect phases are advanced every tick; from stage 7 on the target has been
                    // detached and this is skipped.
                    if (PainLevel < 7)
                    {
                        ((App.Grabbing.AttachmentController.GrabController)((App.Grabbing.AttachmentController)owner.Handle).Config).IsGrabbed = true;
                        UpdateEffects();
                        IsEntityAttached(Target);
                    }

                    if (PainLevel == 4)
                    {
                        // The first call in stage 4 only starts the animation and returns; the
                        // stage does nothing more until a later tick finds it playing.
                        if (!Engine.NativeCalls.IsEntityPlayingAnim(targetPed, ResolveKey(10104), ResolveKey(71618), 1d))
                        {
                            Engine.NativeCalls.animFlags flags = Engine.NativeCalls.animFlags.unk2_air;
                            if (owner.IsEnabled)
                            {
                                // With the owner enabled, the upper-body-secondary flag is used
                                // instead of the default flag.
                                flags = Engine.NativeCalls.animFlags.upperBodySecondary;
                            }
                            Engine.NativeCalls.PlayAnimation(targetPed, ResolveKey(10104), ResolveKey(71618), 4d * owner.BlendSpeed, flags, false, 1d, 0.264384898543358, true);
                            return;
                        }

                        // Holds the animation at 0.1 × AnimSpeed, a slow start, e.g. 0.1 with
                        // a scale of 1.
                        ApplyEffect(targetPed, ResolveKey(10104), ResolveKey(71618), 0.1 * owner.AnimSpeed);

                        bool advance = true;
                        // With the owner enabled and its state not ready, stage 4 advances only
                        // after more than 300 ms since lastCheckTime; otherwise it advances on
                        // this tick.
                        if (owner.IsEnabled && !IsStateReady(Owner))
                        {
                            TimeSpan elapsed = DateAndTime.Now.Subtract(lastCheckTime);
                            advance = elapsed.TotalMilliseconds > 300d;
                        }

                        if (advance)
                        {
                            // lastCheckTime is reset on entering stage 5, so the 400 ms wait there
                            // is measured from this point.
                            PainLevel = 5;
                            ApplyEffect(targetPed, ResolveKey(10104), ResolveKey(71618), 0.1 * owner.AnimSpeed);
                            ResetEntityState(((App.Grabbing.AttachmentController)owner.Handle).Config);
                            lastCheckTime = DateAndTime.Now;
                        }
                        return;
                    }

                    if (PainLevel == 5)
                    {
                        if (owner.IsEnabled)
                        {
                            IsStateReady(Owner);
                        }

                        // Stage 5 is a fixed delay: more than 400 ms after entering it, playback
                        // is sped up to 1.3 × AnimSpeed and stage 6 begins.
                        TimeSpan elapsed = GetCurrentTime6().Subtract(lastCheckTime);
                        if (elapsed.TotalMilliseconds > 400d)
                        {
                            PainLevel = 6;
                            Engine.NativeCalls.SetAnimSpeed(targetPed, ResolveKey(10104), ResolveKey(71618), 1.3 * owner.AnimSpeed);
                        }
                        return;
                    }

                    if (PainLevel == 6)
                    {
                        if (owner.IsEnabled)
                        {
                            IsStateComplete(Owner);
                        }

                        // Waits here while the animation still reports playing at this value; the
                        // detach, ragdoll, damage, sound and particles below then run once, on the
                        // tick that moves to stage 7.
                        if (Engine.NativeCalls.IsEntityPlayingAnim(targetPed, ResolveKey(10104), ResolveKey(71618), 0.364384898543358))
                        {
                            return;
                        }

                        PainLevel = 7;
                        Engine.NativeCalls.SetAnimSpeed(targetPed, ResolveKey(10104), ResolveKey(71618), 0.85 * owner.AnimSpeed);
                        DetachEntity(Target);
                        // The target is detached before being ragdolled.
                        Engine.NativeCalls.SetPedToRagdoll((Ped)Target, 1000, 1000, Engine.NativeCalls.TRagdollType.Default, true, true, false);
                        // Damage is RollRate rounded; the checked cast throws OverflowException if
                        // the rounded value is outside the int range.
                        owner.ApplyDamage((Ped)Target, checked((int)RoundValue(((ActorData)owner.Config).RollRate)), null, true, -1d);
                        ReleaseTarget((Ped)Target);
                        Engine.NativeCalls.PlaySoundFromEntity(string.Concat((string)AcquireResource(), Localization.HashLookup.Resolve(71662)), Target, false, 1d, 150d, false, false, 0d);
                        // The same particle effect is started twice on one bone, once at +90° and
                        // once at −90° on X, giving a mirrored pair.
                        Engine.NativeCalls.StartParticleFxOnPedBone(targetPed, 57005, ResolveKey(50002), ResolveKey(45392), new Vector3(0.05f, 0.05f, 0f), new Vector3(90f, 0f, 0f), 1d, 1d);
                        Engine.NativeCalls.StartParticleFxOnPedBone(targetPed, 57005, ResolveKey(50002), ResolveKey(45392), new Vector3(0.05f, 0.05f, 0f), new Vector3(-90f, 0f, 0f), 1d, 1d);

                        // For a target that is already dead, its record is found or added; it is
                        // removed and Owner2 cleared when the record holds no existing entity, so
                        // stage 7 only re-attaches an item that still exists.
                        if (!((Entity)Target).IsAlive)
                        {
                            Owner2 = ((App.MediaPlayer.Actions.BodyParts)PedScript.menuHost).FindOrAddRecord((Ped)Target, true);
                            App.MediaPlayer.Actions.BodyParts.AttachmentController record = (App.MediaPlayer.Actions.BodyParts.AttachmentController)Owner2;
                            bool removeRecord = !IsHandleValid(record.ActiveTarget) && Owner2 != null;
                            if (removeRecord)
                            {
                                record.remove();
                                Owner2 = null;
                            }
                        }

                        CleanupHandle((Ped)Target);
                        ((App.Grabbing.AttachmentController)owner.Handle).RunMainLoop(true, true, true, false, false);
                        ((Entity)Target).Detach();
                        // Starts the stage 7 clock; stage 7 itself waits on the animation.
                        lastCheckTime = GetCurrentTime6();
                        return;
                    }

                    if (PainLevel == 7)
                    {
                        if (owner.IsEnabled)
                        {
                            IsStateComplete(Owner);
                        }

                        // Each tick, an item held by the record is attached to the right hand at a
                        // fixed offset and rotation.
                        bool holdsItem = Owner2 != null && IsHandleValid(((App.MediaPlayer.Actions.BodyParts.AttachmentController)Owner2).ActiveTarget);
                        if (holdsItem)
                        {
                            Engine.NativeCalls.AttachEntityToEntity(((App.MediaPlayer.Actions.BodyParts.AttachmentController)Owner2).ActiveTarget, targetPed, 0, ((Ped)targetPed).GetBoneIndex(Bone.SKEL_R_Hand), new Vector3(0.19f, 0f, 0.04f), new Vector3(0f, 90f, -23f), false, false, false, true, true);
                        }

                        // Once the animation no longer reports playing at this value, the hold is
                        // released without removing the listener.
                        if (!Engine.NativeCalls.IsEntityPlayingAnim(targetPed, ResolveKey(10104), ResolveKey(71618), 0.574384898543358))
                        {
                            ReleaseHold(false);
                        }
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                private void UpdateEffects()
                {
                    // Nothing advances while the target does not exist or is dead, or while the
                    // owner's controller check fails.
                    bool targetAlive = IsHandleValid(Target) && IsEntityAlive(Target);
                    if (!targetAlive)
                    {
                        return;
                    }

                    if (!HasHeldEntity(((PedState)Owner).Handle))
                    {
                        return;
                    }

                    // Phase 0 moves to 1 even on a tick where pending work on the target stops
                    // anything further.
                    if (phase == 0)
                    {
                        phase = 1;
                    }

                    if (HasPendingWork(Target))
                    {
                        return;
                    }

                    if (phase == 1)
                    {
                        // The assigner is created once and reused on later ticks, and stays set
                        // after the hold is released.
                        if (effectHandle == null)
                        {
                            effectHandle = new Engine.NativeCalls.PedAssigner((Ped)Target, (string)ResolveKey(71710), Localization.HashLookup.Resolve(71774), Engine.NativeCalls.animFlags.unk2_air, 1d, 0.308, "", 0.447, 0.0005);
                        }

                        TryAssignPed(effectHandle, (Ped)Target);
                        // When the assigner reports finished, the target is attached to targetPed
                        // at a left-hand-relative offset; phase is not changed here.
                        if (((Engine.NativeCalls.PedAssigner)effectHandle).IsFinished((Ped)Target, 1d))
                        {
                            Engine.NativeCalls.AttachEntityToEntity(Target, targetPed, 0, 0, AddVectors(GetOffsetFromWorld(targetPed, GetPedBonePosition(targetPed, Bone.SKEL_L_Hand)), new Vector3(-0.36f, 0.03999f, -0.13f)), new Vector3(131f, 134f, 44f), false, false, false, true, true);
                        }
                    }
                    else if (phase == 2)
                    {
                        // Phase 2 is never set in this method; on reaching it the assigner is
                        // removed and phase 3 follows.
                        phase = 3;
                        ((Engine.NativeCalls.PedAssigner)effectHandle).remove(false);
                    }
                    else if (phase == 3)
                    {
                        // As in stage 4, the first tick starts the animation and the next tick
                        // that sees it playing moves on.
                        if (!Engine.NativeCalls.IsEntityPlayingAnim(Target, ResolveKey(10162), ResolveKey(71378), 1d))
                        {
                            Engine.NativeCalls.PlayAnimation((Ped)Target, ResolveKey(10162), ResolveKey(71378), 8d, Engine.NativeCalls.animFlags.unk2_air, false, 1d, 0.262060344219208, true);
                        }
                        else
                        {
                            phase = 4;
                            ApplyEffect(Target, ResolveKey(10162), ResolveKey(71378), 2d);
                        }
                    }
                    else if (phase == 4)
                    {
                        if (!Engine.NativeCalls.IsEntityPlayingAnim(Target, ResolveKey(10162), ResolveKey(71378), 0.330060482025146))
                        {
                            // 101 matches no branch, so the phase sequence stops here until
                            // ReleaseHold sets phase back to 0.
                            phase = 101;
                            ApplyOffsetEffect(Target, ResolveKey(10162), ResolveKey(71378), 0.330060482025146);
                        }
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void ReleaseHold(bool removeListener)
                {
                    // Returns at once when PainLevel is 0 or below, so only the first call on an
                    // active hold does the reset.
                    if (PainLevel <= 0)
                    {
                        return;
                    }

                    // PainLevel and phase go back to 0 before the state-transition and update
                    // calls.
                    PainLevel = 0;
                    phase = 0;
                    TriggerStateTransition(Owner);
                    RunStateUpdate(Owner);
                    // Stops every animation this attack may have started on targetPed, each with a
                    // 1.5 blend-out.
                    Engine.NativeCalls.StopAnimation(targetPed, ResolveKey(10104), ResolveKey(71618), 1.5);
                    Engine.NativeCalls.StopAnimation(targetPed, ResolveKey(9670), ResolveKey(70876), 1.5);
                    Engine.NativeCalls.StopAnimation(targetPed, ResolveKey(9050), ResolveKey(71020), 1.5);
                    Engine.NativeCalls.StopAnimation(targetPed, ResolveKey(9740), ResolveKey(46356), 1.5);
                    Engine.NativeCalls.StopAnimation(targetPed, ResolveKey(70922), ResolveKey(70982), 1.5);
                    Engine.NativeCalls.StopAnimation(targetPed, ResolveKey(10014), ResolveKey(71490), 1.5);
                    Engine.NativeCalls.StopAnimation(targetPed, ResolveKey(9910), ResolveKey(71434), 1.5);
                    Engine.NativeCalls.StopAnimation(targetPed, ResolveKey(8400), ResolveKey(47680), 1.5);

                    // The listener is removed only when asked and Owner2 is set; otherwise Owner2
                    // stays for a later release.
                    if (removeListener && Owner2 != null)
                    {
                        RemoveListener(Owner2);
                        Owner2 = null;
                    }

                    // Reset steps that need the target are skipped when it no longer exists; the
                    // earlier resets have already been done.
                    if (!IsHandleValid(Target))
                    {
                        return;
                    }

                    ((Entity)Target).Detach();
                    // When IsSpawnAllowed fails, the target stays detached but its own animation
                    // and the assigner are not stopped.
                    if (!IsSpawnAllowed(Target))
                    {
                        return;
                    }

                    Engine.NativeCalls.StopAnimation((Ped)Target, ResolveKey(8462), ResolveKey(71320), 1d);
                    if (effectHandle != null)
                    {
                        ((Engine.NativeCalls.PedAssigner)effectHandle).Stop((Ped)Target, 2d);
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ResetSession()
                {
                    ScriptHost.Bootstrap.Initialize();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsHandleValid(object entity)
                {
                    // Returns whether the engine reports the entity as existing; every target
                    // check above goes through this.
                    return Engine.NativeCalls.EntityExists(entity);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool HasEntity(object bodyParts, object entity) => ((App.MediaPlayer.Actions.BodyParts)bodyParts).IsTracked((Entity)entity);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetFlagOne(object controller, bool value) => ((PedState.AttachmentController)controller).ReleaseRightEntry(value);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetFlagTwo(object controller, bool value) => ((PedState.AttachmentController)controller).RunStateMachine(value);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsHeldState(object handler) => ((App.Grabbing.AttachmentController.AttachmentHandler)handler).IsPositive();

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetPosition2(object entity) => ((Entity)entity).Position;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static DateTime GetCurrentTime6()
                {
                    // Local wall-clock time; the stage timers compare against this, so a change to
                    // the system clock shifts them.
                    return DateAndTime.Now;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsAttachedToEntity(object entity, object other) => ((Entity)entity).IsAttachedTo((Entity)other);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool AreVectorsEqual(Vector3 left, Vector3 right)
                {
                    return left == right;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetRelativeFront()
                {
                    return Vector3.RelativeFront;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 ScaleVector6(Vector3 vector, float scale)
                {
                    return vector * scale;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetWorldOffset3(object entity, Vector3 offset) => ((Entity)entity).GetOffsetInWorldCoords(offset);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetWorldUp()
                {
                    return Vector3.WorldUp;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 AddVectors(Vector3 left, Vector3 right)
                {
                    return left + right;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void DetachEntity(object entity) => ((Entity)entity).Detach();

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetWorldDown()
                {
                    return Vector3.WorldDown;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetWorldNorth()
                {
                    return Vector3.WorldNorth;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ApplyEntityForce(object entity, Vector3 direction, Vector3 rotation) => ((Entity)entity).ApplyForce(direction, rotation);

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsPedRagdoll(object ped) => ((Ped)ped).IsRagdoll;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsEntityAlive(object entity) => ((Entity)entity).IsAlive;

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsSessionReady()
                {
                    return Engine.NativeCalls.IsSessionActive();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object ResolveKey(int key)
                {
                    return Localization.HashLookup.Resolve(key);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 ProjectVector(Vector3 vector)
                {
                    return Engine.NativeCalls.Project(vector);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 SubtractVectors(Vector3 left, Vector3 right)
                {
                    return left - right;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 NormalizeVector7(Vector3 vector)
                {
                    return Vector3.Normalize(vector);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void PickUpEntity(object controller, object entity, bool pGently) => ((PickupController)controller).pickup((Entity)entity, pGently);

                /// <summary>
                /// The name does not match the call: this returns IsZeroState on the controller.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool HasHeldEntity(object controller) => ((App.Grabbing.AttachmentController)controller).IsZeroState();

                /// <summary>
                /// Returns CanAttach on the controller.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool HasAttachedItem(object controller) => ((App.Grabbing.AttachmentController)controller).CanAttach();

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool CanPickUp(object controller) => ((PickupController)controller).IsHeld();
            }
        }
    }
}
