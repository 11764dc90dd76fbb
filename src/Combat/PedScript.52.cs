using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using NAudio.Wave;

using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            public partial class TaskBase
            {
                /// <summary>
                /// Runs its checks only while PainLevel is 0; UpdateAim does its work only when
                /// PainLevel is above 0, so a task normally gets one of the two per state.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public virtual void ResolveTarget(ref Entity target, Vector3 position = default(Vector3), bool force = true)
                {
                    if (PainLevel == 0)
                    {
                        IsAlerted = false;

                        // IsPedDead returns whether the entity exists, not whether it is dead, so
                        // this branch is taken whenever the grabbed Target2 is still there.
                        if (IsPedDead(((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).Target2))
                        {
                            if (IsArmed)
                            {
                                // An armed owner adopts the grabbed ped as its target through both
                                // the ref parameter and the Target field; otherwise the
                                // controller's main loop runs with the same flags as the unarmed
                                // release.
                                if (IsValidTarget(((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).Target2))
                                {
                                    target = (Entity)((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).Target2;
                                    Target = ((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).Target2;
                                }
                                else
                                {
                                    ((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).RunMainLoop(true, true, false, true, true);
                                }
                            }
                            else
                            {
                                // An unarmed owner lets go when the task is enabled or the grabbed
                                // ped is no longer a valid target; otherwise the grab is kept.
                                bool release = IsEnabled || !IsValidTarget(((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).Target2);

                                if (release)
                                {
                                    ((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).RunMainLoop(true, true, false, true, true);
                                }
                            }
                        }

                        // With no existing Target the flag is forced to false, so ApplyPain still
                        // plays pain when there is nothing to check.
                        if (global::Engine.NativeCalls.Exists(Target))
                        {
                            IsTargetDead = !IsAlive(Target);
                        }
                        else
                        {
                            IsTargetDead = false;
                        }
                    }

                    // Stamped on every call, including when PainLevel is not 0 and no checks ran.
                    LastUpdate = GetCurrentTime();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void ApplyPain(Entity entity, global::Engine.NativeCalls.TPainType painType)
                {
                    // Pain sounds are skipped once the current target is known to be dead.
                    bool canPlay = !IsTargetDead;

                    if (canPlay)
                    {
                        PlayPain((Ped)entity, painType);
                    }
                }

                /// <summary>
                /// Returns the owner's Target cast to Ped, which is the character this task belongs
                /// to, not the task's own Target field.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private Ped GetPed()
                {
                    Ped ped = (Ped)((PedState)Owner).Target;
                    return ped;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public virtual void UpdateAim()
                {
                    // A PainLevel of 0 or below leaves aim, aim direction and grab release
                    // untouched.
                    bool hasPain = PainLevel > 0;

                    if (!hasPain)
                    {
                        return;
                    }

                    bool exists = global::Engine.NativeCalls.Exists(Target);

                    if (exists)
                    {
                        bool shouldAim = false;

                        // Making the target aim back needs PainLevel 1 or 2, a valid target closer
                        // than 2 units and a target that is not the player's character.
                        if (PainLevel < 3 && IsValidTarget(Target))
                        {
                            Vector3 targetPosition = GetPosition(Target);

                            if (targetPosition.DistanceTo(GetPed().Position) < 2f)
                            {
                                shouldAim = !IsSamePed(Target, GetPlayerPed(Game.Player));
                            }
                        }

                        if (shouldAim)
                        {
                            ((GTA.Ped)Target).AlwaysKeepTask = true;

                            // The target aims at this character for 1000 ms; the call repeats on
                            // each update while the conditions hold.
                            AimAt2(GetTask((GTA.Ped)Target), GetPed(), 1000);
                        }
                    }

                    // IsPedDead checks existence, so the direction is refreshed for any existing
                    // target while locked.
                    if (IsLocked && IsPedDead(Target))
                    {
                        // When the owner is ready, the direction is measured from the attached
                        // entity's origin; otherwise from the owner's head bone.
                        if (IsReadyForAction(Owner))
                        {
                            AimDirection = NormalizeVector(Subtract(GetPedPosition(Target), ((Entity)((PedState)Owner).AttachedEntity).GetOffsetInWorldCoords(default(Vector3))));
                        }
                        else
                        {
                            AimDirection = NormalizeVector(Subtract(GetPedPosition(Target), GetBonePosition(((PedState)Owner).Target, Bone.SKEL_Head)));
                        }
                    }

                    // Release applies only while fleeing and while the controller is not in its
                    // zero state.
                    bool release = IsFleeing && !((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).IsZeroState();

                    if (release)
                    {
                        // A grabbed ped that is no longer valid is let go at once; a valid one
                        // gets its expiry set to now, so the controller ends the grab itself.
                        bool lost = !IsValidTarget(((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).Target2);

                        if (lost)
                        {
                            ((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).RunMainLoop(true, true, true, false, false);
                        }
                        else
                        {
                            ((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).ExpiresAt = GetCurrentTime();
                        }
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void TriggerResponse(int damage)
                {
                    // IsGrounded returns the controller's zero state; in that state there is no
                    // grab, so no damage is applied and the loop is not run.
                    bool active = !IsGrounded(((PedState)Owner).Handle);

                    if (!active)
                    {
                        return;
                    }

                    // Damage goes to the grabbed ped only when it is still a valid target, but the
                    // grab is released either way.
                    if (IsValidTarget(((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).Target2))
                    {
                        ((PedState)Owner).ApplyDamage((Ped)((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).Target2, damage, (Ped)((PedState)Owner).Target, false, -1d);
                    }

                    ((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).RunMainLoop(true, true, true, false, false);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public bool HasInputKeys()
                {
                    // Keys.None means no key is bound, so an unbound task never reports a press.
                    return InputKeys != Keys.None && IsKeyPressed(InputKeys);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public bool IsInputHeld()
                {
                    // Same guard as HasInputKeys, but reads the key through IsKeyPressed2.
                    return InputKeys != Keys.None && IsKeyPressed2(InputKeys);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public virtual void ClearEntries(Entity entity, Vector3 position = default(Vector3))
                {
                    IsAlerted = false;

                    // Entries are re-armed, not removed, so their delays and thresholds are kept
                    // for the next round.
                    ReactionEntries.ForEach(delegate(ActionTimer entry)
                    {
                        entry.finished = false;
                    });

                    IsQueued = false;

                    IsPending = false;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public bool HasPain()
                {
                    return PainLevel > 0;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public Vector3 ComputeOffset(bool approach, double scale = 1d)
                {
                    // Without an existing target the last computed Offset is returned unchanged.
                    if (!global::Engine.NativeCalls.Exists(Target))
                    {
                        return Offset;
                    }

                    // The target's centre is used when no BasePosition is set (all zeros) or when
                    // the target is valid; BasePosition is only used for other targets.
                    bool useCentre = VectorEquals(BasePosition, default(Vector3)) || IsValidTarget(Target);

                    if (useCentre)
                    {
                        Offset = global::Engine.NativeCalls.GetPosition(Target);

                        if (approach)
                        {
                            // One step of length scale from the target toward the owner, kept
                            // level. Target at (0,0,0), owner at (3,4,5), scale 1: normalised
                            // (0.42,0.57,0.71), with Z cleared the offset becomes (0.42,0.57,0).
                            // The horizontal move is shorter than scale whenever the heights
                            // differ.
                            Vector3 step = ScaleVector(NormalizeVector(Subtract(GetPosition(((PedState)Owner).Target), Offset)), (float)scale);
                            step.Z = 0f;
                            Offset += step;
                        }
                    }
                    else if (!approach)
                    {
                        // Without approach the target's own origin in world space is used and
                        // BasePosition is ignored.
                        Offset = GetWorldOffset(Target, default(Vector3));
                    }
                    else if (IsPedDead(Target) && IsEntityValid(Target))
                    {
                        // For an existing, valid entity the base offset is pushed out by a fifth:
                        // BasePosition (1,0,0) gives (1.2,0,0) in the target's space.
                        Offset = GetWorldOffset(Target, ScaleVector(BasePosition, 1.2f));
                    }
                    else
                    {
                        Offset = GetWorldOffset(Target, BasePosition);
                    }

                    return Offset;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public double GetTimeout()
                {
                    double timeout;

                    // A Timeout of 0 or below falls back to the owner's Ratio; Reset sets it to 0,
                    // so after a reset the owner's Ratio applies.
                    if (Timeout > 0d)
                    {
                        timeout = Timeout;
                    }
                    else
                    {
                        timeout = ((PedState)Owner).Ratio;
                    }

                    return timeout;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public virtual bool IsInterruptible()
                {
                    return false;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public virtual bool IsBlocked()
                {
                    return false;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void AddEntry(Entity entity, Vector3 position, int delay, double threshold)
                {
                    ActionTimer entry = new ActionTimer(delay);
                    entry.Target = entity;
                    entry.TargetPosition = position;
                    entry.Threshold = threshold;
                    ReactionEntries.Add(entry);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public virtual void Reset(bool alerted)
                {
                    // Reset only acts on a task that has pain; one at PainLevel 0 keeps its state.
                    if (PainLevel > 0)
                    {
                        Timeout = 0d;
                        IsTargetDead = false;
                        IsLocked = false;
                        IsAlerted = alerted;
                        IsSuspended = false;

                        // The host is refreshed only when the owner is disabled and IsObstructed
                        // reports a hit with these arguments.
                        bool blocked = !((PedState)Owner).IsEnabled && global::Engine.NativeCalls.IsObstructed(((PedState)Owner).Target, 4d, IntersectOptions.Everything, 0.5);

                        if (blocked)
                        {
                            RefreshHost(Owner);
                        }
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ReleaseResources()
                {
                    global::ScriptHost.Bootstrap.ReleaseResources();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void InvokeWithStrings(object file, object section, object key, object value)
                {
                    ((global::IniFiles.IniFile)file).WriteValue((string)section, (string)key, (string)value);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object DoubleToString(double value)
                {
                    return Conversions.ToString(value);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void InvokeWithFlag(object file, object section, object key, bool value)
                {
                    ((global::IniFiles.IniFile)file).WriteBool((string)section, (string)key, value);
                }

                /// <summary>
                /// Despite its name, this returns existence, and the callers above depend on that.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsPedDead(object entity)
                {
                    return global::Engine.NativeCalls.Exists(entity);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsValidTarget(object entity)
                {
                    return global::Engine.NativeCalls.IsValidTarget(entity);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsAlive(object entity)
                {
                    return ((Entity)entity).IsAlive;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static DateTime GetCurrentTime()
                {
                    return DateAndTime.Now;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void PlayPain(object ped, global::Engine.NativeCalls.TPainType painType)
                {
                    global::Engine.NativeCalls.PlayPain(ped, painType);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetPosition(object entity)
                {
                    return ((Entity)entity).Position;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetPlayerPed(object player)
                {
                    return ((Player)player).Character;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsSamePed(object first, object second)
                {
                    return global::Engine.NativeCalls.IsSamePed(first, second);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetTask(object ped)
                {
                    return ((Ped)ped).Task;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void AimAt2(object tasks, object target, int duration)
                {
                    ((Tasks)tasks).AimAt((Entity)target, duration);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsReadyForAction(object state)
                {
                    return ((PedState)state).CheckReady();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetPedPosition(object entity)
                {
                    return global::Engine.NativeCalls.GetPosition(entity);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 Subtract(Vector3 left, Vector3 right)
                {
                    return left - right;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 NormalizeVector(Vector3 vector)
                {
                    return Vector3.Normalize(vector);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetBonePosition(object ped, Bone bone)
                {
                    return ((Ped)ped).GetBoneCoord(bone);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsGrounded(object controller)
                {
                    return ((global::App.Grabbing.AttachmentController)controller).IsZeroState();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsKeyPressed(Keys key)
                {
                    return global::Engine.NativeCalls.IsKeyPressed(key);
                }
            }
        }
    }
}
