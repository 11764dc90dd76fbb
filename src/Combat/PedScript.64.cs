using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using NAudio.Wave;
using System.Drawing.Text;
using System.Windows.Forms;
using DirectShowLib;
using System.Management;
using Microsoft.VisualBasic;
using Engine;
using Localization;

namespace Combat
{
    public partial class PedScript : Script
    {

        private partial class PedState
        {
            internal partial class BlastEffectRoutine : TaskBase
            {
                /// <summary>
                /// Undoes an active blast effect. The work runs only while PainLevel is above zero
                /// and sets it back to zero, so a second call does nothing until the effect is
                /// started again.
                /// </summary>
                public override void Reset(bool force)
                {
                    base.Reset(force);
                    // The base reset runs first, even when no effect is active.
                    bool flag = this.PainLevel > 0;
                    if (flag)
                    {
                        this.PainLevel = 0;
                        // The held entity is detached only once the routine has finished and the
                        // target is still a valid entity, so detaching is never tried on a removed
                        // entity.
                        bool flag2 = this.isDone && IsValidEntity(this.Target);
                        if (flag2)
                        {
                            ((Entity)this.Target).Detach();
                        }
                        // Releases the owner's effect before the ranges are restored, so the
                        // restored values are not overwritten by the release.
                        RefreshState(this.Owner);
                        // The ranges go back to 0 to 1, with an alert radius of 1.
                        this.MinimumRange = 0.0;
                        this.MaximumRange = 1.0;
                        this.AlertRadius = 1.0;
                        // Clearing hasInitialized makes the next start set itself up again from
                        // scratch.
                        this.hasInitialized = false;
                        // The blend update runs before the effects are applied, so the effects use
                        // the blended state.
                        StartState(this.Owner);
                        StopState(this.Owner);
                        // Both animations are stopped with a blend-out value of 1.5 instead of
                        // being cut off.
                        NativeCalls.StopAnimation(this.body, ResolveHash(8104), ResolveHash(72006), 1.5);
                        NativeCalls.StopAnimation(this.body, ResolveHash(8462), ResolveHash(47680), 1.5);
                        ((PedState)this.Owner).Distance3 = ((Entity)this.body).Velocity.Length();
                    }
                }

                /// <summary>
                /// True when no routine is held in the shared slot.
                /// </summary>
                internal static bool IsIdle()
                {
                    return SharedInstance == null;
                }

                /// <summary>
                /// The cast assumes the shared slot holds a BlastEffectRoutine or is null.
                /// </summary>
                internal static BlastEffectRoutine GetActive()
                {
                    return (BlastEffectRoutine)SharedInstance;
                }

                internal static bool IsRagdolling(object ped)
                {
                    return ((Ped)ped).IsRagdoll;
                }

                internal static bool IsEntityAlive(object entity)
                {
                    return ((Entity)entity).IsAlive;
                }

                internal static void TickState(object routine, bool force)
                {
                    ((BlastEffectRoutine)routine).Reset(force);
                }

                internal static Vector3 ProjectVector(Vector3 vector)
                {
                    return NativeCalls.ProjectVector(vector);
                }

                internal static bool IsValidEntity(object entity)
                {
                    return NativeCalls.IsValidEntity(entity);
                }

                internal static Vector3 GetPosition3(object entity)
                {
                    return ((Entity)entity).Position;
                }

                internal static float AbsoluteValue(float value)
                {
                    return Math.Abs(value);
                }

                internal static Vector3 AddVectors(Vector3 left, Vector3 right)
                {
                    return left + right;
                }

                internal static DateTime GetCurrentTime8()
                {
                    return DateAndTime.Now;
                }

                internal static void ClearList(object list)
                {
                    ((List<int>)list).Clear();
                }

                internal static Vector3 NormalizeVector9(Vector3 vector)
                {
                    return Vector3.Normalize(vector);
                }

                internal static Vector3 SubtractVectors(Vector3 left, Vector3 right)
                {
                    return left - right;
                }

                internal static bool NotEqual(Vector3 left, Vector3 right)
                {
                    return left != right;
                }

                internal static Vector3 GetOffsetFromWorld(object entity, Vector3 worldCoords)
                {
                    return ((Entity)entity).GetOffsetFromWorldCoords(worldCoords);
                }

                internal static Vector3 ScaleVector7(Vector3 vector, float factor)
                {
                    return vector * factor;
                }

                internal static void SetVelocity(object entity, Vector3 velocity)
                {
                    ((Entity)entity).Velocity = velocity;
                }

                internal static bool IsTrackable(object entity)
                {
                    return NativeCalls.IsTrackable(entity);
                }

                internal static object ResolveHash(int key)
                {
                    return HashLookup.Get(key);
                }

                internal static void ApplyDamping(object entity, object first, object second, double amount)
                {
                    NativeCalls.ApplyDamping(entity, first, second, amount);
                }

                internal static double NextRandom(object random)
                {
                    return ((Random)random).NextDouble();
                }

                internal static void ApplySpring(object entity, object first, object second, double amount)
                {
                    NativeCalls.ApplySpring(entity, first, second, amount);
                }

                internal static bool HasControl(object entity)
                {
                    return NativeCalls.HasControl(entity);
                }

                internal static Vector3 GetWorldUp()
                {
                    return Vector3.WorldUp;
                }

                internal static double GetWeight(object state)
                {
                    return ((PedState)state).GetImpulse();
                }

                internal static double Minimum(double left, double right)
                {
                    return Math.Min(left, right);
                }

                internal static Vector3 GetWorldDown()
                {
                    return Vector3.WorldDown;
                }

                internal static Vector3 ScaleByDistance(Vector3 vector, double distance)
                {
                    return NativeCalls.ScaleByDistance(vector, distance);
                }

                internal static void DetachEntity(object entity)
                {
                    ((Entity)entity).Detach();
                }

                internal static Vector3 GetBoneCoord6(object ped, Bone bone)
                {
                    return ((Ped)ped).GetBoneCoord(bone);
                }

                internal static Vector3 ProjectToGround(Vector3 position)
                {
                    return NativeCalls.ProjectToGround(position);
                }

                internal static object FindNearbyProps(Vector3 position, float radius)
                {
                    return World.GetNearbyProps(position, radius);
                }

                internal static bool HasAttachment(object entity)
                {
                    return ((Entity)entity).IsAttached();
                }

                internal static object FindNearbyVehicles(Vector3 position, float radius)
                {
                    return World.GetNearbyVehicles(position, radius);
                }

                internal static object FindNearbyPeds(Vector3 position, float radius)
                {
                    return World.GetNearbyPeds(position, radius);
                }

                internal static bool AreRelated(object first, object second)
                {
                    return NativeCalls.AreRelated(first, second);
                }

                internal static void SetErrorState(object exception)
                {
                    Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError((Exception)exception);
                }

                internal static double Maximum(double left, double right)
                {
                    return Math.Max(left, right);
                }

                /// <summary>
                /// Uses Math.Round's default midpoint rule, rounding to the nearest even value, so
                /// 2.5 becomes 2 and 3.5 becomes 4.
                /// </summary>
                internal static double RoundValue(double value)
                {
                    return Math.Round(value);
                }

                internal static void PushEntity(object entity, Vector3 direction, Vector3 rotation)
                {
                    ((Entity)entity).ApplyForce(direction, rotation);
                }

                internal static Vector3 GetWorldNorth()
                {
                    return Vector3.WorldNorth;
                }

                internal static Vector3 GetWorldEast()
                {
                    return Vector3.WorldEast;
                }

                internal static void ClearErrorState()
                {
                    Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
                }

                internal static void RefreshState(object state)
                {
                    ((PedState)state).ReleaseEffect();
                }

                internal static void StartState(object state)
                {
                    ((PedState)state).UpdateBlend2();
                }

                internal static void StopState(object state)
                {
                    ((PedState)state).ApplyEffects();
                }
            }

            internal partial class AimAssist : TaskBase
            {
                private DateTime lastCheckTime;
                private DateTime lastUpdateTime;
                private object target;
                private bool isEnabled;
                private bool hasStarted;
                public Vector3 Destination;
                private Vector3 aimPoint;
                private Vector3 lookDirection;
                private Vector3 aimOffset;
                private double blendWeight;
                private bool hasHit;
                private bool isLocked;
                public double Threshold;
                public double Speed;
                public double Weight;
                internal static object Instance;

                /// <summary>
                /// Reset runs before the fields are set, so the values assigned below take
                /// precedence over whatever Reset leaves.
                /// </summary>
                public AimAssist(PedState owner, int index = -1, bool enabled = false) : base(owner, index)
                {
                    Reset(false);
                    this.isEnabled = false;
                    this.hasStarted = false;
                    this.Destination = new Vector3();
                    this.aimPoint = new Vector3();
                    this.lookDirection = new Vector3();
                    this.aimOffset = new Vector3();
                    this.blendWeight = 0.0;
                    this.hasHit = false;
                    // The aim starts locked, with speed and weight at 1 and threshold at 0.
                    this.isLocked = true;
                    this.Threshold = 0.0;
                    this.Speed = 1.0;
                    this.Weight = 1.0;
                    // The enabled argument is applied last, overriding the false set above.
                    this.isEnabled = enabled;
                    return;
                }

                /// <summary>
                /// Starts the aim on the owner's tracked target. Nothing is started if that target
                /// is ragdolling or dead, or if a run is already in progress, meaning PainLevel is
                /// not 0.
                /// </summary>
                public override void ResolveTarget(ref Entity entity, Vector3 position = default(Vector3), bool force = true)
                {
                    // The tracked target is copied before the base call, which may change the
                    // owner's state.
                    this.target = ((PedState)this.Owner).Target;
                    this.IsArmed = false;
                    base.ResolveTarget(ref entity, position, force);
                    // The cast assumes the owner's target is a Ped.
                    bool flag = ((Ped)this.target).IsRagdoll || !IsEntityAlive(this.target);
                    if (flag)
                    {
                        // A ragdolling or dead target sets the flag and ends here, before Target
                        // is replaced.
                        ApplyFlag(this, true);
                        return;
                    }
                    this.Target = entity;
                    // Any nonzero PainLevel means a run is already active, so it is not restarted.
                    bool flag2 = this.PainLevel == 0;
                    if (!flag2)
                    {
                        return;
                    }
                    // A reference point built from the target's position. Its height is compared
                    // with the target's height below.
                    Vector3 ground = NormalizeVector10(GetPosition4(this.target));
                    bool flag3;
                    // The height check runs when the given entity is invalid and the owner is
                    // enabled, or when the owner is disabled and the clearance check passes. A
                    // valid entity skips the check.
                    if (IsValidEntity(entity))
                    {
                        flag3 = false;
                    }
                    else if (!((PedState)this.Owner).IsEnabled)
                    {
                        // A clearance check around the target with a value of 2.0 that considers
                        // every intersect type.
                        flag3 = NativeCalls.CheckClearance(this.target, 2.0, IntersectOptions.Everything, 0.5);
                    }
                    else
                    {
                        flag3 = true;
                    }
                    if (flag3)
                    {
                        // A gap of more than 10 units between the reference point and the target's
                        // height aborts the start, and PainLevel stays 0.
                        bool flag4 = Math.Abs(ground.Z - GetPosition4(this.target).Z) > 10f;
                        if (flag4)
                        {
                            return;
                        }
                    }
                    // Moving PainLevel to 1 marks the run as started, so IsInterruptible now
                    // returns false and HasMoved returns true.
                    this.PainLevel = 1;
                    // The default offset is the target's position plus five times the owner's
                    // Anchor3. For example, a target at (0,0,0) with Anchor3 (1,0,0) gives
                    // (5,0,0).
                    this.Offset = AddVectors(GetPosition4(this.target), ((PedState)this.Owner).Anchor3 * 5f);
                    // With no valid Target and a height gap under 10, the offset is built from the
                    // reference point instead, and its height is placed 0.5 above it.
                    bool flag5 = !IsValidEntity(this.Target) && AbsFloat(ground.Z - GetPosition4(this.target).Z) < 10f;
                    if (flag5)
                    {
                        this.Offset = AddVectors(ground, ScaleVector8(((PedState)this.Owner).Anchor3, 5f));
                        this.Offset.Z = (float)(ground.Z + 0.5);
                    }
                    this.aimPoint = new Vector3();
                    this.aimOffset = new Vector3();
                    // The target is staggered with a value of 2.0 as the aim begins.
                    NativeCalls.Stagger(this.target, 2.0);
                    this.blendWeight = 0.0;
                    this.isLocked = true;
                    // Both timers start now, so later interval checks measure from the start of
                    // this run.
                    this.lastCheckTime = GetCurrentTime9();
                    this.lastUpdateTime = DateAndTime.Now;
                }

                public override void ClearEntries(Entity entity, Vector3 position = default(Vector3))
                {
                    // Only PainLevel 1 to 3 counts as an active run. At 0 or 4 and above, the
                    // handles and Destination are left as they are.
                    bool flag = this.PainLevel > 0 && this.PainLevel < 4;
                    if (flag)
                    {
                        this.hasStarted = true;
                        ClearIntList(this.handles);
                        this.Destination = new Vector3();
                    }
                }

                /// <summary>
                /// The task can be interrupted only while no run is active, that is, while
                /// PainLevel is 0.
                /// </summary>
                public override bool IsInterruptible()
                {
                    bool flag = this.PainLevel == 0;
                    bool result;
                    if (flag)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                    return result;
                }

                /// <summary>
                /// Blocked from PainLevel 2 onward. The first stage, 1, does not block.
                /// </summary>
                public override bool IsBlocked()
                {
                    bool result = this.PainLevel > 1;
                    return result;
                }

                public bool HasMoved()
                {
                    bool result = this.PainLevel > 0;
                    return result;
                }

            }

        }
    }
}
