using GTA;
using GTA.Math;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            internal partial class AttachmentController : TaskBase
            {
                /// <summary>
                /// Releases the hold when the task has progressed (PainLevel above zero); returns
                /// at once otherwise, so calling it twice only does the work the first time.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void RunStateMachine(bool resetHandles)
                {
                    // Zero or negative PainLevel means nothing was grabbed, so there are no
                    // handles, animations or attachment to undo.
                    if (!(this.PainLevel > 0))
                    {
                        return;
                    }
                    // PainLevel is cleared before any release work, so a re-entrant or repeated
                    // call hits the early return above instead of stopping animations and
                    // detaching a second time.
                    this.PainLevel = 0;
                    // Callers pass false when the source and target handles must keep their
                    // current task state; only true resets both.
                    if (resetHandles)
                    {
                        ResetTask(this.SourceHandle);
                        ResetTask(this.TargetHandle);
                    }
                    // The owner's attachment state is exited before the target's animations are
                    // stopped, and ApplyEffects runs on the owner after that exit.
                    ExitAttachment(this.Owner);
                    ((PedState)this.Owner).ApplyEffects();
                    // Every stop uses a blend-out speed of 1.5 so the grab poses fade out rather
                    // than snap back.
                    Engine.NativeCalls.StopAnimation(this.TargetPed, GetLabel(9852), GetLabel(71214), 1.5);
                    Engine.NativeCalls.StopAnimation(this.TargetPed, Localization.HashLookup.GetLabel(8462), GetLabel(47680), 1.5);
                    Engine.NativeCalls.StopAnimation(this.TargetPed, GetLabel(9670), GetLabel(70876), 1.5);
                    // These two animations are stopped only while the owner is disabled; an
                    // enabled owner keeps them running.
                    if (!((PedState)this.Owner).IsEnabled)
                    {
                        Engine.NativeCalls.StopAnimation(this.TargetPed, GetLabel(9050), GetLabel(71020), 1.5);
                        Engine.NativeCalls.StopAnimation(this.TargetPed, GetLabel(9800), GetLabel(71140), 1.5);
                    }
                    Engine.NativeCalls.StopAnimation(this.TargetPed, GetLabel(9740), Localization.HashLookup.GetLabel(46356), 1.5);
                    Engine.NativeCalls.StopAnimation(this.TargetPed, GetLabel(70922), GetLabel(70982), 1.5);
                    // If the target entity no longer exists, the method returns here so Detach is
                    // never called on a missing entity.
                    if (!IsTargetValid(this.Target))
                    {
                        return;
                    }
                    ((Entity)this.Target).Detach();
                    // Only an injured target gets its grabbed pose stopped; an uninjured target is
                    // detached and left as it is.
                    if (!IsInjured(this.Target))
                    {
                        return;
                    }
                    // This blend-out uses 1.0, not the 1.5 used for the TargetPed animations
                    // above.
                    Engine.NativeCalls.StopAnimation((Ped)this.Target, GetLabel(8462), Localization.HashLookup.GetLabel(71320), 1.0);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ReloadConfig()
                {
                    ScriptHost.Bootstrap.Reload();
                }

                /// <summary>
                /// True when there is no shared controller, so GetInstance2 would return null.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsInstanceNull2()
                {
                    return SharedHandle == null;
                }

                /// <summary>
                /// A direct cast of SharedHandle, so it returns null when the handle is empty and
                /// throws if the handle holds some other type.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static AttachmentController GetInstance2()
                {
                    return (AttachmentController)SharedHandle;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsReady(object controller)
                {
                    return ((App.Grabbing.AttachmentController)controller).IsZeroState();
                }

                /// <summary>
                /// Each of the helpers below wraps a single engine or library call and casts an
                /// untyped argument to the type that call needs; a wrong type throws
                /// InvalidCastException at the cast.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsTargetValid(object entity)
                {
                    return Engine.NativeCalls.Exists(entity);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsInjured(object entity)
                {
                    return Engine.NativeCalls.IsInjured(entity);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool CheckPedTask(object parts, object ped)
                {
                    return ((App.MediaPlayer.Actions.BodyParts)parts).HasMatchingEntry((Ped)ped);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static int GetEntityHandle(object entity)
                {
                    return ((Entity)entity).Handle;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetLocked(object context, bool value)
                {
                    ((AttackContext)context).Detach2(value);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetSuppressed(object context, bool value)
                {
                    ((AttackContext)context).ReleaseHold(value);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetEntityPosition(object entity)
                {
                    return ((Entity)entity).Position;
                }

                /// <summary>
                /// Every animation dictionary and name is looked up by numeric id at the call site
                /// rather than written as a literal string.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetLabel(int id)
                {
                    return Localization.HashLookup.GetLabel(id);
                }

                /// <summary>
                /// Uses local wall-clock time, so time spans measured with it can jump when the
                /// system clock changes.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static DateTime GetCurrentTime5()
                {
                    return DateAndTime.Now;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool AreVectorsEqual(Vector3 first, Vector3 second)
                {
                    return first == second;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetRelativeFront()
                {
                    return Vector3.RelativeFront;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetOffsetPosition(object entity, Vector3 offset)
                {
                    return ((Entity)entity).GetOffsetInWorldCoords(offset);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 ScaleVector5(Vector3 vector, float scale)
                {
                    return vector * scale;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 AddVectors(Vector3 first, Vector3 second)
                {
                    return first + second;
                }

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
                internal static void ApplyEntityForce(object entity, Vector3 direction, Vector3 rotation)
                {
                    ((Entity)entity).ApplyForce(direction, rotation);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsRagdolling(object ped)
                {
                    return ((Ped)ped).IsRagdoll;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsEntityAlive(object entity)
                {
                    return ((Entity)entity).IsAlive;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool AreNotificationsEnabled()
                {
                    return Engine.NativeCalls.NotificationsEnabled();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetGroundPosition(Vector3 position)
                {
                    return Engine.NativeCalls.GetGroundPosition(position);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 SubtractVectors(Vector3 first, Vector3 second)
                {
                    return first - second;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 NormalizeVector6(Vector3 vector)
                {
                    return Vector3.Normalize(vector);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsEntityAttached(object entity, object other)
                {
                    return ((Entity)entity).IsAttachedTo((Entity)other);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetEntityVelocity(object entity, Vector3 velocity)
                {
                    ((Entity)entity).Velocity = velocity;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ReleaseObject(object entity)
                {
                    Engine.NativeCalls.ReleaseObject(entity);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ExitAttachment(object state)
                {
                    ((PedState)state).UpdateBlend2();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsPedAvailable(object ped)
                {
                    return Engine.NativeCalls.IsPedAvailable(ped);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetBoneCoordinates(object ped, Bone bone)
                {
                    return ((Ped)ped).GetBoneCoord(bone);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void DetachEntity(object entity)
                {
                    ((Entity)entity).Detach();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetEntityVelocity(object entity)
                {
                    return ((Entity)entity).Velocity;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void StartBlend(object entity, object dictionary, object name, double speed)
                {
                    Engine.NativeCalls.StartBlend(entity, dictionary, name, speed);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetDirectionVector(double heading)
                {
                    return Engine.NativeCalls.GetDirectionVector(heading);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetWorldEast()
                {
                    return Vector3.WorldEast;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetPedTask(object ped)
                {
                    return ((Ped)ped).Task;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void LookAtTarget(object tasks, Vector3 position, int duration)
                {
                    ((Tasks)tasks).LookAt(position, duration);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static double NextRandom(object random)
                {
                    return ((Random)random).NextDouble();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void StopBlend(object entity, object dictionary, object name, double speed)
                {
                    Engine.NativeCalls.StopBlend(entity, dictionary, name, speed);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetPlayer()
                {
                    return Engine.NativeCalls.eas();
                }

                /// <summary>
                /// Both arguments are cast to string, so a non-string argument throws, while a null
                /// argument is concatenated as an empty string.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object ConcatStrings(object first, object second)
                {
                    return string.Concat((string)first, (string)second);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ResetTask(object handle)
                {
                    ((Engine.NativeCalls.EntityHandle)handle).Reset();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool HasAttachment(object state)
                {
                    return ((PedState)state).TryStopEffect();
                }

                /// <summary>
                /// Max and Min are meant to be used together to clamp a value into a range.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static double MaxValue(double first, double second)
                {
                    return Math.Max(first, second);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static double MinValue(double first, double second)
                {
                    return Math.Min(first, second);
                }

                /// <summary>
                /// Math.Round rounds midpoints to the nearest even number, so 2.5 becomes 2 and 3.5
                /// becomes 4.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static double RoundValue(double value)
                {
                    return Math.Round(value);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsEntityAttached(object entity)
                {
                    return ((Entity)entity).IsAttached();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool HasFlagD(object state)
                {
                    return ((PedState)state).TryPlayAnim();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static double GetElapsed(object state)
                {
                    return ((PedState)state).GetScale();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static int GetBoneIndex4(object ped, Bone bone)
                {
                    return ((Ped)ped).GetBoneIndex(bone);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetVisibility(object entity, bool visible)
                {
                    ((Entity)entity).IsVisible = visible;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool GetVisibility(object entity)
                {
                    return ((Entity)entity).IsVisible;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static float GetHeading(object entity)
                {
                    return ((Entity)entity).Heading;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static double GetAngleDifference(double first, double second)
                {
                    return Engine.NativeCalls.GetAngleDifference(first, second);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static double AbsoluteValue(double value)
                {
                    return Math.Abs(value);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ClearArea(object entity)
                {
                    Engine.NativeCalls.ClearArea(entity);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void AttachToEntity(object entity, object other, int boneIndex)
                {
                    ((Entity)entity).AttachTo((Entity)other, boneIndex);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetWorldUp()
                {
                    return Vector3.WorldUp;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ReleaseEffect(object effect)
                {
                    Engine.NativeCalls.ReleaseEffect(effect);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetAlpha(object entity, int alpha)
                {
                    ((Entity)entity).Alpha = alpha;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ApplyImpulse(object entity, Vector3 direction)
                {
                    ((Entity)entity).ApplyForce(direction);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ClearAllTasks(object tasks)
                {
                    ((Tasks)tasks).ClearAllImmediately();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetCanRagdoll(object ped, bool value)
                {
                    ((Ped)ped).CanRagdoll = value;
                }
            }

            public partial class AttackContext : TaskBase
            {
                /// <summary>
                /// lastCheckTime is set when a grab starts; lastTick is the reference time that
                /// IsInterruptible measures elapsed time against.
                /// </summary>
                private DateTime lastCheckTime;
                private object targetPed;
                public object Owner2;
                private Vector3 aimPoint;
                private DateTime lastTick;
                private Vector3 lastPosition;
                private object lastOwner;
                private DateTime startTime;
                private bool isArmed;
                private byte phase;
                private object effectHandle;
                private static object activeInstance;

                /// <summary>
                /// A new context starts with PainLevel-driven state cleared, no aim point, no
                /// effect and no Owner2, so IsAttachmentAllowed returns false until Owner2 is
                /// assigned.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public AttackContext(PedState owner, int creation = -1) : base(owner, creation)
                {
                    AttackContext.ResetSession();
                    this.aimPoint = default(Vector3);
                    this.lastPosition = default(Vector3);
                    this.lastOwner = null;
                    this.isArmed = false;
                    this.phase = 0;
                    this.effectHandle = null;
                    this.Owner2 = null;
                }

                /// <summary>
                /// Starts a grab on an injured ped next to the owner, after the base class has
                /// resolved the entity.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void ResolveTarget(ref Entity entity, Vector3 offset = default(Vector3), bool clear = true)
                {
                    // Saved before the base call so that the later position, distance and follow
                    // steps use the owner's target as it was when this call began.
                    this.targetPed = ((PedState)this.Owner).Target;
                    base.ResolveTarget(ref entity, offset, clear);
                    // A nonzero PainLevel means a grab is already in progress, so a second start
                    // is ignored.
                    if (this.PainLevel != 0)
                    {
                        return;
                    }
                    this.Target = entity;
                    // A valid target already held by the owner's controller takes priority over
                    // the entity that was passed in.
                    if (AttackContext.IsHandleValid(((App.Grabbing.AttachmentController)((PedState)this.Owner).Handle).Target2))
                    {
                        this.Target = ((App.Grabbing.AttachmentController)((PedState)this.Owner).Handle).Target2;
                    }
                    if (!AttackContext.IsHandleValid(this.Target))
                    {
                        return;
                    }
                    // Only injured peds can be grabbed; a healthy target leaves every piece of
                    // state unchanged.
                    if (!Engine.NativeCalls.IsInjured(this.Target))
                    {
                        return;
                    }
                    // Entities that are recorded in, or known to, the menu host are never grabbed.
                    if (((App.MediaPlayer.Actions.BodyParts)PedScript.menuHost).IsRecordedEntity((Entity)this.Target))
                    {
                        return;
                    }
                    if (AttackContext.HasEntity(PedScript.menuHost, this.Target))
                    {
                        return;
                    }

                    // The flags are set and any existing hold is released before PainLevel becomes
                    // 1, so the new grab never overlaps an older one.
                    AttackContext.SetFlagOne(((PedState)this.Owner).ThirteenthPart, true);
                    AttackContext.SetFlagTwo(((PedState)this.Owner).ThirteenthPart, false);
                    this.Detach2(true);
                    if (AttackContext.IsHeldState(((App.Grabbing.AttachmentController)((PedState)this.Owner).Handle).Controller))
                    {
                        ((App.Grabbing.AttachmentController.AttachmentHandler)((App.Grabbing.AttachmentController)((PedState)this.Owner).Handle).Controller).Release(true);
                    }
                    // PainLevel 1 marks the grab as started: HasStarted becomes true, and
                    // IsBlocked becomes true only once PainLevel passes 1.
                    this.PainLevel = 1;
                    this.IsQueued = false;
                    this.IsPending = false;
                    if (Engine.NativeCalls.Exists(this.Target))
                    {
                        Vector3 position = AttackContext.GetPosition2(this.targetPed);
                        // The effects are applied with a pull strength of 0.75 only when the
                        // target is more than 1.5 units from the computed offset point; at 1.4
                        // units nothing is applied, at 2.0 it is.
                        if (position.DistanceTo(this.ComputeOffset(false, 1.0)) > 1.5)
                        {
                            ((PedState)this.Owner).ApplyEffects((Entity)this.Target, 1, true, 0.75);
                        }
                    }
                    // The base position and Owner2 are cleared, so IsAttachmentAllowed stays false
                    // until a new owner object is set.
                    this.BasePosition = default(Vector3);
                    this.Owner2 = null;
                    if (Engine.NativeCalls.Exists(this.Target))
                    {
                        // The target follows targetPed at a distance of 3.0 for 2000 ms, which
                        // gives the grab a short lead-in.
                        Engine.NativeCalls.FollowEntity(this.Target, this.targetPed, 3.0, 2000);
                    }
                    // Starts the timing for this grab.
                    this.lastCheckTime = AttackContext.GetCurrentTime6();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public bool HasStarted()
                {
                    return this.PainLevel > 0;
                }

                /// <summary>
                /// Interruption is possible only after PainLevel passes 4, and then only once more
                /// than weightLimit milliseconds have passed since lastTick. With weightLimit 500,
                /// the task becomes interruptible at 501 ms.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override bool IsInterruptible()
                {
                    if (this.PainLevel > 4)
                    {
                        double interval;
                        DateTime dt = GetCurrentTime6();
                        TimeSpan value = dt.Subtract(this.lastTick);
                        interval = value.TotalMilliseconds;
                        if (interval > this.weightLimit)
                        {
                            return true;
                        }
                    }
                    return false;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public override bool IsBlocked()
                {
                    // True from PainLevel 2 onward; PainLevel 1, set when the grab starts, does
                    // not count as blocked.
                    return this.PainLevel > 1;
                }

                /// <summary>
                /// True only when Owner2 is set, its active target exists and is attached to
                /// targetPed, and no grab is in progress (PainLevel equals 0).
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public bool IsAttachmentAllowed()
                {
                    if (this.Owner2 == null)
                    {
                        return false;
                    }
                    if (AttackContext.IsHandleValid(((App.MediaPlayer.Actions.BodyParts.AttachmentController)this.Owner2).ActiveTarget) && AttackContext.IsAttachedToEntity(((App.MediaPlayer.Actions.BodyParts.AttachmentController)this.Owner2).ActiveTarget, this.targetPed))
                    {
                        return this.PainLevel == 0;
                    }
                    return false;
                }
            }
        }
    }
}
