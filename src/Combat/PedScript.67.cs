using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using NAudio.Wave;
using NativeFunctions = Engine.NativeCalls;
using NativeHash = Localization.HashLookup;



namespace Combat
{
    public partial class PedScript : Script
    {

        #region private classes

        private partial class PedState
        {
            internal partial class AimAssist : TaskBase
            {
                internal static float AbsFloat(float value)
                {
                    // For float input, this returns NaN unchanged and turns negative infinity into
                    // positive infinity.
                    return System.Math.Abs(value);
                }

                internal static Vector3 ScaleVector8(Vector3 vector, float scale)
                {
                    return vector * scale;
                }

                /// <summary>
                /// This reads local time through the Visual Basic runtime, so any interval taken
                /// from it can jump when the system clock or daylight saving time changes.
                /// </summary>
                internal static DateTime GetCurrentTime9()
                {
                    return Microsoft.VisualBasic.DateAndTime.Now;
                }

                /// <summary>
                /// The argument must be a List&lt;int&gt;. Any other type throws
                /// InvalidCastException, and null throws NullReferenceException.
                /// </summary>
                internal static void ClearIntList(object list)
                {
                    ((List<int>)list).Clear();
                }

                /// <summary>
                /// The object-typed helpers below cast their argument directly, so passing the
                /// wrong type throws rather than returning a default value.
                /// </summary>
                internal static bool IsPedRagdoll(object ped)
                {
                    return ((Ped)ped).IsRagdoll;
                }

                internal static Vector3 SubtractVectors(Vector3 left, Vector3 right)
                {
                    return left - right;
                }

                internal static Vector3 NormalizeVector2(Vector3 vector)
                {
                    return Vector3.Normalize(vector);
                }

                internal static bool VectorNotEquals(Vector3 left, Vector3 right)
                {
                    return left != right;
                }

                internal static Vector3 GetWorldUp()
                {
                    return Vector3.WorldUp;
                }

                internal static void SetEntityVelocity(object entity, Vector3 velocity)
                {
                    ((Entity)entity).Velocity = velocity;
                }

                internal static object InvokeNativeGetter(int hash)
                {
                    return NativeHash.Get(hash);
                }

                internal static void RunHelperWithValue(object first, object second, object third, double value)
                {
                    NativeFunctions.RunWithValue(first, second, third, value);
                }

                internal static double NextRandomDouble(object random)
                {
                    return ((Random)random).NextDouble();
                }

                internal static void RunAlternateHelper(object first, object second, object third, double value)
                {
                    NativeFunctions.RunAlternate(first, second, third, value);
                }

                internal static double GetStateValue(object state)
                {
                    return ((PedState)state).GetImpulse();
                }

                internal static Vector3 GetWorldDown()
                {
                    return Vector3.WorldDown;
                }

                internal static Vector3 ComputeScaledPosition(Vector3 position, double scale)
                {
                    return NativeFunctions.ComputeScaledPosition(position, scale);
                }

                internal static Vector3 GetPedBonePosition(object ped, Bone bone)
                {
                    return ((Ped)ped).GetBoneCoord(bone);
                }

                internal static Vector3 ProjectToSurface(Vector3 position)
                {
                    return NativeFunctions.ProjectToSurface(position);
                }

                internal static object GetNearbyProps(Vector3 position, float radius)
                {
                    return World.GetNearbyProps(position, radius);
                }

                /// <summary>
                /// This records the exception in the Visual Basic Err object. ClearProjectError
                /// must follow once the error has been handled, otherwise later Err checks still
                /// see it.
                /// </summary>
                internal static void SetProjectError(object exception)
                {
                    Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError((Exception)exception);
                }

                internal static void ClearProjectError()
                {
                    Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
                }

                internal static object GetNearbyPeds(Vector3 position, float radius)
                {
                    return World.GetNearbyPeds(position, radius);
                }

                internal static bool AreEqualHelper(object left, object right)
                {
                    return NativeFunctions.AreEqual(left, right);
                }

                internal static bool IsPedInVehicle(object ped)
                {
                    return ((Ped)ped).IsInVehicle();
                }

                /// <summary>
                /// If either argument is NaN, the result is NaN.
                /// </summary>
                internal static double MinDouble(double left, double right)
                {
                    return System.Math.Min(left, right);
                }

                internal static bool CheckHelperFlag(object value)
                {
                    return NativeFunctions.CheckFlag(value);
                }

                /// <summary>
                /// Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes
                /// 4.
                /// </summary>
                internal static double RoundDouble(double value)
                {
                    return System.Math.Round(value);
                }

                internal static bool CheckHelperFlagAlt(object value)
                {
                    return NativeFunctions.CheckFlagAlt(value);
                }

                internal static Model GetEntityModel(object entity)
                {
                    return ((Entity)entity).Model;
                }

                internal static bool IsEntityInAir(object entity)
                {
                    return ((Entity)entity).IsInAir;
                }

                internal static void ApplyEntityForce(object entity, Vector3 direction, Vector3 rotation)
                {
                    ((Entity)entity).ApplyForce(direction, rotation);
                }

                internal static double ComputeEntityScore(object state, object entity)
                {
                    return ((PedState)state).GetThresholdValue((Entity)entity);
                }

                internal static Vector3 GetWorldNorth()
                {
                    return Vector3.WorldNorth;
                }

                internal static Vector3 GetWorldEast()
                {
                    return Vector3.WorldEast;
                }

                internal static void ResetState(object state)
                {
                    ((PedState)state).UpdateBlend2();
                }

                internal static void StopState(object state)
                {
                    ((PedState)state).ApplyEffects();
                }

                internal static Vector3 GetEntityVelocity(object entity)
                {
                    return ((Entity)entity).Velocity;
                }

                internal static void ReleaseObject(object value)
                {
                }
            }

            internal partial class PedChaseTask : TaskBase
            {
                private DateTime lastSampleTime;
                private object cachedTarget;
                private DateTime lastSampleTime2;
                private static object currentState;

                public PedChaseTask(PedState main, int zid = -1) : base(main, zid)
                {
                    // Every new instance resets the static shared state, so that state belongs to
                    // the most recently built task rather than to one task alone.
                    ResetSharedState();
                }

                /// <summary>
                /// Starts a chase only from the idle level 0 with a valid attacker. A second call
                /// while a chase is running, or a call with an invalid attacker, leaves every field
                /// untouched.
                /// </summary>
                public override void ClearEntries(Entity attacker, Vector3 direction = default(Vector3))
                {
                    if (PainLevel != 0)
                        return;

                    if (IsValidEntity(attacker) == false)
                        return;

                    // Level 1 marks a chase that has just started. IsBlocked reports true only for
                    // levels above 1, so starting a chase does not by itself block the task.
                    PainLevel = 1;
                    IsQueued = false;
                    IsPending = false;
                    Target = attacker;
                    // Clears any stored base position so the new chase does not reuse one left by
                    // an earlier target.
                    BasePosition = default(Vector3);
                    ((PedState)Owner).IsStarted = true;
                    // Records when the chase began. This uses the same clock as CurrentTime, so
                    // later differences are measured on one local-time source.
                    lastSampleTime = CurrentTime();
                }

                /// <summary>
                /// Returns true for every level from 1 upward, meaning a chase has started and has
                /// not returned to 0.
                /// </summary>
                public bool HasPositiveFlag()
                {
                    bool retval;

                    if (PainLevel > 0)
                        retval = true;
                    else
                        retval = false;

                    return retval;
                }

                /// <summary>
                /// A chase is never interruptible until PainLevel passes 7; after that it becomes
                /// interruptible only once more than weightLimit milliseconds have passed since
                /// lastSampleTime2. For example, with weightLimit at 2000, a gap of exactly 2000 ms
                /// still returns false, because the comparison is strict.
                /// </summary>
                public override bool IsInterruptible()
                {
                    if (PainLevel <= 7)
                        return false;

                    DateTime now = CurrentTime();
                    TimeSpan timeDif = now.Subtract(lastSampleTime2);

                    bool retval;
                    if (timeDif.TotalMilliseconds > weightLimit)
                        retval = true;
                    else
                        retval = false;

                    return retval;
                }

                /// <summary>
                /// Levels 0 and 1 are unblocked, and any higher level is blocked.
                /// </summary>
                public override bool IsBlocked()
                {
                    bool retval = false;
                    if (PainLevel > 1)
                        retval = true;
                    else
                        retval = false;

                    return retval;
                }
            }
        }
        #endregion
    }
}
