using System;
using GTA;
using GTA.Math;

namespace App.Grabbing
{
    public partial class AttachmentController
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RunMainLoop(bool disableAction = false, bool allowRecovery = true, bool allowRagdoll = true, bool skipUpdate = false, bool force = false)
        {
            // Runs only from an idle state with a bone chosen, unless force bypasses all three
            // checks.
            bool shouldRun = force || (Phase == 0 && !IsModeActive() && BoneIndex > -1);
            if (!shouldRun)
            {
                return;
            }

            IsCollidable = false;
            hasStarted2 = false;
            // CanAct decides between starting a grab animation (returns early) and the immediate
            // release path further down.
            CanAct = disableAction ? false : !CheckCarryImp(Controller);
            StopPropState(Config);

            if (Engine.NativeCalls.eqb(Target, GetPlayerCharacter(Game.Player)))
            {
                Script.Wait(10);
            }

            bool updateEntities = skipUpdate ? false : !CheckCarryImp(Controller);
            if (updateEntities)
            {
                UpdateEntities();
            }

            if (IsEntityValid(Target2))
            {
                SetEntityVisible(Target2, true);
                ResetEntityAlpha(Target2);
                if (Engine.NativeCalls.edb(Target2) && allowRecovery)
                {
                    Engine.NativeCalls.eef((Ped)Target2, GetEntityByHandle(7970), Localization.HashLookup.kgy(43310), 1.5);
                }
            }
            else
            {
                CanAct = false;
            }

            // Phase 2 is the default here; a branch below lowers it to 1 only when an animation
            // dictionary is available to play.
            Phase = 2;
            Engine.NativeCalls.eef(Target, SourcePoint, TargetPoint, 1.5);
            Engine.NativeCalls.eef(Target, AnimDict, AnimName, 1.5);
            ActiveAnim = "";
            ActiveClip = "";

            if (CanAct)
            {
                bool canStart = IsGrounded || CanFall;
                if (canStart)
                {
                    // Each branch needs a non-empty dictionary name; when it is empty the phase
                    // stays 2 with blank clip names.
                    if (CompareStrings(AnimDictionary, "", false) != 0)
                    {
                        Phase = 1;
                        ActiveAnim = AnimDictionary;
                        ActiveClip = AnimNameA;
                        BlendInSpeed = 0d;
                        BlendOutSpeed = 0.108;
                        BlendDuration = 0.223;
                        Normal = Start;
                        Tension = Min;
                    }
                }
                else if (IsBikeSeat || (IsFrozen && !IsAttached2))
                {
                    if (CompareStrings(AnimNameB, "", false) != 0)
                    {
                        Phase = 1;
                        ActiveAnim = AnimNameB;
                        ActiveClip = AnimNameC;
                        BlendInSpeed = 0d;
                        BlendOutSpeed = 0.108;
                        BlendDuration = 0.223;
                        Normal = End;
                        Tension = EndWeight;
                    }
                }
                else if (CompareStrings(AnimNameD, "", false) != 0)
                {
                    Phase = 1;
                    ActiveAnim = AnimNameD;
                    ActiveClip = AnimNameE;
                    BlendInSpeed = 0.101;
                    BlendOutSpeed = 0.136;
                    BlendDuration = 0.184;
                    Normal = Control;
                    Tension = CurrentWeight;
                }
                // The release, detach and ragdoll below run only when no grab animation could be
                // attempted.
                return;
            }

            if (IsSameEntity(Target, Game.Player.Character))
            {
                WaitFrames(10);
            }

            // Below the limit the handler is released and Phase stays 2; otherwise the controller
            // goes straight back to idle.
            if (((AttachmentHandler)Controller).IsBelowLimit())
            {
                ((AttachmentHandler)Controller).Release(false);
                Phase = 2;
            }
            else
            {
                Phase = 0;
            }

            if (IsEntityValid(Target2))
            {
                DetachEntity(Target2);
                if (QueryFlagB(Target2) && allowRagdoll)
                {
                    Engine.NativeCalls.ecy((Ped)Target2, 1000, 1000, Engine.NativeCalls.TRagdollType.arms_windMill, true, true, false);
                }
            }

            // Cleared on every path that reaches here, so the held body is no longer referenced
            // after the release.
            Target2 = null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ApplyBodyForces()
        {
            if (Phase == 0)
            {
                return;
            }

            // Once the release has happened (Phase 2 or 3) and the action was allowed, the clip
            // ending early means the sequence is over, so it jumps straight to cleanup instead of
            // waiting for the phase checks.
            bool finishing = Phase > 1 && CanAct && !Engine.NativeCalls.efc(Target, ActiveClip, ActiveAnim, 1d);
            if (finishing)
            {
                ProcessFrame();
                return;
            }

            // Phase 1 keeps requesting the clip each call until it reports playing, then moves to
            // Phase 2.
            if (Phase == 1)
            {
                if (!Engine.NativeCalls.efc(Target, ActiveClip, ActiveAnim, 1d))
                {
                    Engine.NativeCalls.eeo(Target, ActiveClip, ActiveAnim, 8d, Engine.NativeCalls.animFlags.normal, false, 1d, BlendInSpeed, true);
                    return;
                }

                if (BlendRatio != 1d)
                {
                    SetFieldD(Target, ActiveClip, ActiveAnim, BlendRatio);
                }
                Phase = 2;
                return;
            }

            if (Phase == 2)
            {
                // Waits until the clip passes BlendOutSpeed before releasing, so that value acts
                // as the release point in the clip.
                if (Engine.NativeCalls.efc(Target, ActiveClip, ActiveAnim, BlendOutSpeed))
                {
                    return;
                }

                // Phase advances before the release and force work, so a later early return still
                // leaves the sequence in its final phase and the force is applied once.
                Phase = 3;
                StopPropState(Config);
                ((AttachmentHandler)Controller).Release(false);

                if (!IsEntityValid(Target2))
                {
                    return;
                }

                DetachEntity(Target2);
                bool clearTasks = QueryFlagB(Target2) && (IsEntityAlive(Target2) || !Engine.NativeCalls.ecg(Target2));
                if (clearTasks)
                {
                    ClearAllTasks(GetPedTask((Ped)Target2));
                }
                ResetEntityAlpha(Target2);

                // Grounded, bike-seat and frozen grabs throw with 70% of full strength.
                double strength = 1d;
                if (IsGrounded || IsBikeSeat || IsFrozen)
                {
                    strength = 0.7;
                }

                // The throw direction is the unit vector from the target's origin toward its
                // Normal offset, so only the chosen offset's direction matters, not its length;
                // Offset3 is added after normalising and so can tilt or lengthen the result.
                Vector3 direction = NormalizeVector(SubtractVectors(GetOffsetInWorld(Target, Normal), GetOffsetInWorld(Target, ZeroVector())));
                direction += Offset3;
                // Worked example: with strength 0.7, Tension 1 and Intensity2 1 the vector is
                // scaled by 3 * 0.7 = 2.1 before the per-branch multipliers below.
                direction = ScaleVector(direction, (float)(3d * strength * Tension * Intensity2));
                Engine.NativeCalls.eql(Target2, Target, false);

                // Characters that pass QueryFlagB are ragdolled first so the force below moves the
                // limp body, and get a smaller multiplier (5) than other entities (7).
                if (QueryFlagB(Target2))
                {
                    Engine.NativeCalls.ecy((Ped)Target2, 1000, 1000, Engine.NativeCalls.TRagdollType.normal, true, true, false);
                    Engine.NativeCalls.ece(Target2, direction * 5f, 20, Bone.SKEL_ROOT, "");
                    // This is inside the QueryFlagB branch, so its own QueryFlagB test reads the
                    // flag again after the ragdoll and force calls.
                    if ((IsBikeSeat || IsFrozen) && !QueryFlagB(Target2))
                    {
                        ApplyEntityForce(Target2, ScaleVector(Vector3.WorldDown, 5f));
                    }
                }
                else
                {
                    Engine.NativeCalls.ece(Target2, ScaleVector(direction, 7f), 50, Bone.SKEL_ROOT, "");
                }
                return;
            }

            // Phase 3 lets the clip run on to BlendDuration after the throw, then cleans up.
            if (Phase == 3 && !Engine.NativeCalls.efc(Target, ActiveClip, ActiveAnim, BlendDuration))
            {
                ProcessFrame();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessFrame()
        {
            bool active = Phase > 0;
            if (active)
            {
                // Reset to 0 first so a repeated call finds nothing active.
                Phase = 0;
                Engine.NativeCalls.eef(Target, ActiveClip, ActiveAnim, 1.5);
                ResetRagdoll();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetRagdoll()
        {
            BoneIndex = -1;
            IsEnabled = false;
            IsFalling = false;

            if (IsEntityValid(Target))
            {
                Engine.NativeCalls.eef(Target, SourcePoint, TargetPoint, 1.5);
                Engine.NativeCalls.eef(Target, AnimDict, AnimName, 1.5);
            }

            if (Engine.NativeCalls.ecz(Target2))
            {
                DetachEntity(Target2);
                ResetEntityAlpha(Target2);
                // A ragdoll is applied on reset only while IsCollidable is set; RunMainLoop clears
                // it at the start.
                bool ragdoll = QueryFlagB(Target2) && IsCollidable;
                if (ragdoll)
                {
                    Engine.NativeCalls.ecy((Ped)Target2, 1000, 1000, Engine.NativeCalls.TRagdollType.normal, true, true, false);
                }
            }

            Target2 = null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool HasActiveState()
        {
            return Phase > 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleFailure()
        {
            // Forces RunMainLoop to run whatever the phase, with the action disabled, and skips
            // the entity update when the held body is valid but no longer attached.
            RunMainLoop(true, true, true, Engine.NativeCalls.ecz(Target2) && !IsEntityAttached(Target2), false);
            ResetRagdoll();
            Failed = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetStrength(bool apply = true, double weight = 1d)
        {
            hasStarted2 = true;
            if (apply)
            {
                ((GrabController)Config).SetAnimWeight(weight);
                ((GrabController)Config).UpdateGrabPosition(weight);
                CallTaskAction(Controller);
                ((AttachmentHandler)Controller).PlayStumble();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool WasRecentlyUpdated()
        {
            DateTime now = GetNow();
            // Positive when ExpiresAt is in the past; a future ExpiresAt also counts as recent.
            TimeSpan elapsed = now.Subtract(ExpiresAt);
            return elapsed.TotalMilliseconds < 300d;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryKnockDown()
        {
            bool canKnock = WasRecentlyUpdated() && QueryFlagB(Target2);
            if (!canKnock)
            {
                return false;
            }

            // Bodies already flagged by QueryFlagF are not ragdolled a second time.
            if (!QueryFlagF(Target2))
            {
                Engine.NativeCalls.ecy((Ped)Target2, 2000, 2000, Engine.NativeCalls.TRagdollType.normal, true, true, false);
            }

            CurrentBone = Bone.SKEL_Spine3;
            UpdateEntities();
            // Copying the holder's velocity keeps the knocked-down body moving with the holder.
            SetEntityVelocity(Target2, GetEntityVelocity(Target));
            return true;
        }
    }
}
