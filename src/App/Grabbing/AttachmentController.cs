using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic.CompilerServices;

namespace App.Grabbing
{
    public partial class AttachmentController
    {
        public object Target;

        public object Target2;

        private object SourcePoint;

        private object TargetPoint;

        private double Radius;

        private double Height;

        private double Offset;

        private double Distance;

        private bool IsActive;

        private double Timeout;

        public short BoneIndex;

        private DateTime LastUpdateTime;

        private Vector3 AnchorPosition;

        private DateTime endTime;

        public List<Prop> Props;

        public bool Failed;

        private object Attachment;

        public Vector3 Position;

        public Vector3 LocalOffset;

        public Vector3 ExtraOffset;

        public double CurrentDistance;

        public double Duration;

        public double Intensity;

        public double Fade;

        public double Delay;

        private bool hasStarted;

        public double Weight;

        public double Strength;

        public bool IsEnabled;

        public bool IsFalling;

        public object AnimDict;

        public object AnimName;

        public double Lifetime;

        private Vector3 BaseOffset;

        public bool IsGrounded;

        public bool IsBikeSeat;

        public bool IsFrozen;

        public bool IsAttached2;

        private bool IsFrozen2;

        public Bone DefaultBone;

        public Bone CurrentBone;

        public bool IsFlagged;

        public object BoneRef;

        public Vector3 HandOffset;

        public Vector3 HandRotation;

        private byte Opacity;

        private double BaseDamage;

        public double Scale;

        public double Alpha;

        public double LowFactor;

        public bool HasFallen;

        public bool IsEnabled2;

        private Model primaryModel;

        private Model secondaryModel;

        public bool IsEngineOn;

        public bool HasDriver;

        public static object Handle;

        public bool CanRagdoll;

        public bool IsReversed;

        private int Retries;

        public bool IsCollidable;

        public bool IsSelected;

        private Vector3 Dimensions;

        public bool IsAirborne;

        public Vector3 Forward;

        public Vector3 AngleOffset;

        public int Level;

        private DateTime lastTriggerTime;

        public bool IsTriggered;

        private bool wasActive;

        public bool IsBlocked;

        public DateTime LastUpdate;

        private bool IsGrounded2;

        public bool IsCompleted;

        public bool IsInvincible;

        public bool IsGrounded3;

        private bool IsDirty;

        public bool IsPaused;

        private DateTime LastCheck;

        private int Priority;

        private bool IsArmed;

        public double ImpulseScale;

        private byte Mode;

        private DateTime StartTime;

        private object Attacker;

        private Vector3 Offset2;

        private bool HasHit;

        private double Timeout2;

        private bool isFading;

        public object AnimDictionary;

        public object AnimNameA;

        public object AnimNameB;

        public object AnimNameC;

        public object AnimNameD;

        public object AnimNameE;

        public object ActiveAnim;

        public object ActiveClip;

        public double BlendInSpeed;

        public double BlendOutSpeed;

        public double BlendDuration;

        public Vector3 Start;

        public Vector3 End;

        public Vector3 Control;

        public Vector3 Normal;

        public double Min;

        public double EndWeight;

        public double CurrentWeight;

        public double Tension;

        public bool CanAct;

        public bool CanFall;

        public double Intensity2;

        public Vector3 Offset3;

        public byte Phase;

        public DateTime EndedAt;

        private bool isQueued;

        public DateTime StartedAt;

        public bool IsReady;

        private double pulseRate;

        public double Pitch;

        public int Rank;

        public double BlendRatio;

        public object DictionaryName;

        public object AnimationName;

        public double BlendOutSpeed2;

        public double BlendThreshold;

        public double Weight3;

        public double Jitter;

        public double Bounce;

        public double Spin;

        private Vector3 PushVelocity;

        private bool hasStarted2;

        public DateTime ExpiresAt;

        private bool PreviousFlag;

        private DateTime StartTime2;

        private List<int> ProcessedHandles;

        private object Spawned;

        public object Controller;

        public object AnimName2;

        public object AnimDict2;

        public object Anchor;

        public DateTime LastHitTime;

        public List<int> AffectedHandles;

        public double ForceMultiplier;

        private byte Phase2;

        private DateTime PhaseStart;

        public Bone AttachBone;

        public Vector3 BaseOffset2;

        private DateTime LastCheckTime;

        public object Config;

        public bool IsMirrored;

        private DateTime cooldownEnd;

        internal static object Instance;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static AttachmentController()
        {
            // Runs before any instance exists, so the subsystem reset and the shared Handle lookup
            // happen once per AppDomain, not per grab.
            ResetSubsystem();
            Handle = GetEntityByHandle(18470);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void remove()
        {
            try
            {
                // Ragdoll and main-loop teardown run first, inside the try, so a failure there
                // still lets the attachment below be deleted.
                RunMainLoop(true, true, true, false, false);
                ResetRagdoll();
            }
            catch (Exception error)
            {
                // The Visual Basic error state is set and then cleared at once, so a failed
                // teardown leaves no pending project error behind.
                ProjectData.SetProjectError(error);
                ProjectData.ClearProjectError();
            }

            // The attachment is checked for validity before deletion because it may already be
            // gone when the holder died or the hold broke.
            if (IsEntityValid(Attachment))
            {
                ((Entity)Attachment).Delete();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Tick()
        {
            // Each tick stamps lastTriggerTime; WasTriggeredRecently measures its 200 ms window
            // from this value.
            lastTriggerTime = GetNow();
            // The one-shot flag is cleared before the animation call, so the call runs at most
            // once per activation even if it throws.
            if (wasActive)
            {
                wasActive = false;
                Engine.NativeCalls.eef(Target, AnimDict, AnimName, 1.5);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool WasTriggeredRecently()
        {
            bool flag;
            if (!IsTriggered)
            {
                // Example: a tick 150 ms ago gives true and one 250 ms ago gives false;
                // IsTriggered overrides the window entirely.
                flag = GetNow().Subtract(lastTriggerTime).TotalMilliseconds < 200.0;
            }
            else
            {
                flag = true;
            }

            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlayEffect(double scale = 1.0)
        {
            // Both animation pairs get the same blend of 1.5 times scale, so scale 2.0 gives 3.0
            // for each.
            Engine.NativeCalls.eef(Target, SourcePoint, TargetPoint, 1.5 * scale);
            Engine.NativeCalls.eef(Target, AnimDict, AnimName, 1.5 * scale);
            ((GrabController)Config).SetAnimWeight(scale);
            CallTaskAction(Controller);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyState()
        {
            try
            {
                // The spawned helper is disposed as soon as Target2 is gone; otherwise it is only
                // kept hidden while the grab lasts.
                bool flag = Spawned != null;
                if (flag)
                {
                    if (!IsEntityValid(Target2))
                    {
                        CallEntityAction(Spawned);
                        Spawned = null;
                    }
                    else if (IsEntityValid(((Engine.NativeCalls.EntityHandle)Spawned).htt) &&
                             IsEntityVisible(((Engine.NativeCalls.EntityHandle)Spawned).htt))
                    {
                        SetEntityVisible(((Engine.NativeCalls.EntityHandle)Spawned).htt, false);
                    }
                }

                // Phase is updated before the Target2 check, so IsZeroState reads the current
                // phase on the same tick.
                UpdatePhase();
                if (!IsEntityValid(Target2))
                {
                    // The attachment is deleted and its reference cleared together, so later
                    // validity checks in this tick see null.
                    if (IsEntityValid(Attachment))
                    {
                        DeleteEntity(Attachment);
                    }

                    Attachment = null;
                }
                else if (!ApplyFade(false))
                {
                    // A failed fade ends the tick early; none of the death, ragdoll or visibility
                    // steps below run on that tick.
                    return;
                }

                if (hasStarted)
                {
                    // Once started, Target is re-read from the player every tick, so a respawned
                    // or swapped player character is followed.
                    Target = GetPlayerCharacter(GetGamePlayer());
                }

                // A dead holder triggers teardown but the method carries on, so the visibility
                // restores at the end still run on that tick.
                if (IsEntityDead(Target))
                {
                    RunMainLoop(true, true, true, false, false);
                    ResetState();
                    ResetRagdoll();
                }

                bool flag2;
                if (IsCompleted)
                {
                    // A completed grab is reopened when Target2 disappears or no longer passes
                    // edb, so a lost target never stays marked complete.
                    flag2 = !IsEntityValid(Target2) || !Engine.NativeCalls.edb(Target2);
                }
                else
                {
                    flag2 = false;
                }

                if (flag2)
                {
                    IsCompleted = false;
                }

                // hasStarted2 is one-shot: the first tick after it is set runs TryKnockDown
                // instead of the behaviour loop, then clears it.
                if (!hasStarted2)
                {
                    RunBehaviorLoop();
                    ((AttachmentHandler)Controller).IsHeld = ((GrabController)Config).IsGrabbed;
                    CallTaskReset(Controller);
                    CallJobStop(Config);
                }
                else
                {
                    hasStarted2 = false;
                    TryKnockDown();
                }

                UpdateHitState();
                RagdollNearbyPeds();
                ApplyBodyForces();
                // Teardown runs again if the target went ragdoll from the forces applied just
                // above.
                if (IsPedRagdoll(Target))
                {
                    RunMainLoop(true, true, true, false, false);
                }

                if (IsEntityValid(Attachment) && IsEntityVisible(Attachment))
                {
                    ((Entity)Attachment).IsVisible = false;
                    // Alpha is zeroed as well as visibility, so the attachment stays unseen even
                    // if something turns visibility back on.
                    SetEntityAlpha(Attachment, 0);
                }

                bool flag3;
                if (IsEntityValid(Target2))
                {
                    flag3 = !((Entity)Target2).IsVisible;
                }
                else
                {
                    flag3 = false;
                }

                if (flag3)
                {
                    // Target2 and Anchor are made visible again each tick, undoing hiding done
                    // elsewhere while the grab was held.
                    SetEntityVisible(Target2, true);
                }

                if (IsEntityValid(Anchor) && !IsEntityVisible(Anchor))
                {
                    SetEntityVisible(Anchor, true);
                }
            }
            catch (Exception ex)
            {
                // Each recovery step has its own try so one failure cannot block the next; Target2
                // is always dropped, which ends the grab.
                SetError(ex);
                try
                {
                    ResetRagdoll();
                }
                catch (Exception ex2)
                {
                    SetError(ex2);
                    ProjectData.ClearProjectError();
                }

                try
                {
                    RunMainLoop(true, true, true, false, false);
                }
                catch (Exception ex3)
                {
                    SetError(ex3);
                    ProjectData.ClearProjectError();
                }

                Target2 = null;
                ClearError();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsZeroState()
        {
            bool flag;
            if (!IsEntityValid(Target2))
            {
                // With no valid Target2, a zero phase counts as the idle state; a valid Target2
                // never counts as zero.
                flag = Phase == 0;
            }
            else
            {
                flag = false;
            }

            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsTwoWheeler()
        {
            try
            {
                if (IsZeroState())
                {
                    return false;
                }

                // Checks run from cheapest to model queries; any match returns true, and quadbikes
                // count as two-wheelers here.
                if (QueryFlagB(Target2))
                {
                    return true;
                }

                Model result = GetEntityModel(Target2);
                if (result.IsBicycle)
                {
                    return true;
                }

                result = ((Entity)Target2).Model;
                if (result.IsBike)
                {
                    return true;
                }

                result = GetEntityModel(Target2);
                return result.IsQuadbike;
            }
            catch (Exception ex)
            {
                // Any failure while querying the model is logged and reported as not a
                // two-wheeler.
                SetError(ex);
                ClearError();
                return false;
            }
        }
    }
}
