using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GTA;
using GTA.Native;
using GTA.Math;
using NAudio;
using System.Management;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace Combat
{
	public partial class PedScript : Script
	{
		private partial class PedState
		{
			/// <summary>
			/// Every helper here takes game objects as object and casts them inside. A wrong
			/// runtime type throws InvalidCastException. A null passes the cast and fails on the
			/// member access that follows, so callers must check for null first.
			/// </summary>
			internal static void FlushEngine()
			{
				ScriptHost.Bootstrap.Flush();
			}

			internal static object LookupValue(int key)
			{
				return Localization.HashLookup.Lookup(key);
			}

			internal static Vector3 GetWorldDown()
			{
				return Vector3.WorldDown;
			}

			internal static Vector3 ScaleVector(Vector3 vector, float scale)
			{
				return vector * scale;
			}

			internal static object IntToString(int value)
			{
				return Conversions.ToString(value);
			}

			internal static DateTime GetNow()
			{
				// DateAndTime.Now is local wall-clock time, which can jump at daylight-saving
				// changes. It is not game time; GetDayTime reads the in-game clock instead.
				return DateAndTime.Now;
			}

			internal static object GetPlayer()
			{
				return Game.Player;
			}

			internal static bool IsSessionActive()
			{
				return Engine.NativeCalls.IsSessionActive();
			}

			internal static object GetSessionValue()
			{
				return Engine.NativeCalls.eas();
			}

			internal static object GetPlayerCharacter(object player)
			{
				return ((Player)player).Character;
			}

			internal static void WaitFrames(int milliseconds)
			{
				// Script.Wait yields this script back to the host. A value of 0 still gives up the
				// rest of the current tick, so the game state may change across the call.
				Script.Wait(milliseconds);
			}

			internal static object ConcatStrings(object first, object second)
			{
				// string.Concat treats a null argument as an empty string. A non-string argument
				// still fails the cast before the concat runs.
				return string.Concat((string)first, (string)second);
			}

			internal static object RegisterPed(object squad, object ped)
			{
				return ((App.MediaPlayer.Squad)squad).TrackPed((Ped)ped);
			}

			internal static int GetRecordCount(object list)
			{
				return ((List<TaskBase>)list).Count;
			}

			internal static void SetRecordName(object task, object caption)
			{
				((TaskBase)task).SetCaption((string)caption);
			}

			internal static void ResetSequencer(object binding)
			{
				((Engine.NativeCalls.ActionBinding)binding).Reset();
			}

			internal static Color MakeColor(int alpha, int red, int green, int blue)
			{
				// Each component must lie between 0 and 255, or Color.FromArgb throws
				// ArgumentException. The alpha value comes first, before red, green and blue.
				return Color.FromArgb(alpha, red, green, blue);
			}

			internal static void AttachHandler(object binding, object file)
			{
				((Engine.NativeCalls.ActionBinding)binding).Load((IniFiles.IniFile)file);
			}

			internal static void DetachHandler(object binding, object file)
			{
				((Engine.NativeCalls.ActionBinding)binding).Load((IniFiles.IniFile)file);
			}

			internal static void StartSequencer(object binding)
			{
				((Engine.NativeCalls.ActionBinding)binding).Start();
			}

			internal static void UnsubscribeEvent(object controller)
			{
				((App.Grabbing.AttachmentController)controller).remove();
			}

			/// <summary>
			/// Set this before SetEntityHealth when a ped needs more health than its current
			/// maximum allows.
			/// </summary>
			internal static void SetPedMaxHealth(object ped, int value)
			{
				((Ped)ped).MaxHealth = value;
			}

			internal static bool IsEntityAlive(object entity)
			{
				return ((Entity)entity).IsAlive;
			}

			/// <summary>
			/// Health written here is not limited to MaxHealth by this helper. Raise MaxHealth
			/// first when setting a value above the current maximum.
			/// </summary>
			internal static void SetEntityHealth(object entity, int value)
			{
				((Entity)entity).Health = value;
			}

			internal static bool IsEntityDead(object entity)
			{
				return ((Entity)entity).IsDead;
			}

			internal static int GetEntityHandle(object entity)
			{
				return ((Entity)entity).Handle;
			}

			/// <summary>
			/// The VB error state set here stays in place until ClearErrorState runs. Pair the two
			/// calls so a stale error does not carry over into later Err checks.
			/// </summary>
			internal static void SetErrorState(object exception)
			{
				ProjectData.SetProjectError((Exception)exception);
			}

			/// <summary>
			/// RemoveAt throws ArgumentOutOfRangeException unless 0 &lt;= index &lt; Count. When
			/// removing while iterating, walk the indexes from the end so the later indexes stay
			/// valid.
			/// </summary>
			internal static void RemoveScoreAt(object list, int index)
			{
				((List<AirDashRecord>)list).RemoveAt(index);
			}

			internal static void ClearErrorState()
			{
				ProjectData.ClearProjectError();
			}

			internal static int GetIntListCount(object list)
			{
				return ((List<int>)list).Count;
			}

			internal static void ClearIntList(object list)
			{
				((List<int>)list).Clear();
			}

			internal static Vector3 GetEntityPosition(object entity)
			{
				return ((Entity)entity).Position;
			}

			/// <summary>
			/// The capsule ignores ignoreEntity, which is normally the caster itself. Without it, a
			/// cast starting inside the caster's own body would hit the caster.
			/// </summary>
			internal static RaycastResult CapsuleCastAgainst(Vector3 source, Vector3 target, float radius, IntersectOptions options, object ignoreEntity)
			{
				return World.RaycastCapsule(source, target, radius, options, (Entity)ignoreEntity);
			}

			internal static bool IsEntityAttached(object entity)
			{
				return ((Entity)entity).IsAttached();
			}

			internal static object FindNearbyVehicles(Vector3 position, float radius)
			{
				return World.GetNearbyVehicles(position, radius);
			}

			internal static bool IsEntityTouching(object entity, object other)
			{
				return ((Entity)entity).IsTouching((Entity)other);
			}

			internal static Vector3 GetPedBonePosition(object ped, Bone bone)
			{
				return ((Ped)ped).GetBoneCoord(bone);
			}

			internal static bool CheckTrackedEntity(object entity)
			{
				return Engine.NativeCalls.CheckTrackedEntity(entity);
			}

			internal static int GetEntityMaxHealth(object entity)
			{
				return ((Entity)entity).MaxHealth;
			}

			internal static Vector3 GetEntityVelocity(object entity)
			{
				return ((Entity)entity).Velocity;
			}

			internal static Vector3 NormalizeVector(Vector3 vector)
			{
				return Vector3.Normalize(vector);
			}

			internal static Vector3 AddVectors(Vector3 left, Vector3 right)
			{
				return left + right;
			}

			internal static bool ToBool(object value)
			{
				// Conversions.ToBoolean accepts numbers and strings: 0 is false and any other
				// number is true, and "True" or "False" parse in any case. Other strings, or
				// objects it cannot convert, throw InvalidCastException.
				return Conversions.ToBoolean(value);
			}

			internal static float MaxFloat(float first, float second)
			{
				// When either argument is NaN the result is NaN, so a NaN distance or speed passes
				// straight through rather than being clamped.
				return Math.Max(first, second);
			}

			internal static bool IsStateEnabled(object state)
			{
				return Engine.NativeCalls.IsStateEnabled(state);
			}

			internal static void ArmTimer(object helper)
			{
				((ActionHelper)helper).ProcessTarget();
			}

			/// <summary>
			/// Converts an entity-local offset into world coordinates. OffsetFromWorld below does
			/// the reverse, so applying one after the other returns the starting vector, within
			/// float precision.
			/// </summary>
			internal static Vector3 OffsetInWorld(object entity, Vector3 offset)
			{
				return ((Entity)entity).GetOffsetInWorldCoords(offset);
			}

			internal static Vector3 SubtractVectors(Vector3 left, Vector3 right)
			{
				return left - right;
			}

			internal static bool IsActiveState(object state)
			{
				return Engine.NativeCalls.IsActiveState(state);
			}

			internal static void SetEntityVelocity(object entity, Vector3 velocity)
			{
				((Entity)entity).Velocity = velocity;
			}

			internal static void ReleaseEntity(object entity)
			{
				Engine.NativeCalls.ReleaseEntity(entity);
			}

			internal static bool IsVehicleOnAllWheels(object vehicle)
			{
				return ((Vehicle)vehicle).IsOnAllWheels;
			}

			internal static Model GetEntityModel(object entity)
			{
				return ((Entity)entity).Model;
			}

			internal static Vector3 GetWorldUp()
			{
				return Vector3.WorldUp;
			}

			internal static Vector3 GetWorldNorth()
			{
				return Vector3.WorldNorth;
			}

			internal static Vector3 GetWorldEast()
			{
				return Vector3.WorldEast;
			}

			/// <summary>
			/// In this two-argument ApplyForce overload, the second vector is passed as the
			/// rotation argument rather than as a position offset, despite the name of this helper.
			/// </summary>
			internal static void ApplyForceWithOffset(object entity, Vector3 direction, Vector3 rotation)
			{
				((Entity)entity).ApplyForce(direction, rotation);
			}

			internal static TimeSpan GetDayTime()
			{
				// This is the in-game time of day, running from 00:00 up to, but not including,
				// 24:00. It is separate from real time.
				return World.CurrentDayTime;
			}

			internal static float MinFloat(float first, float second)
			{
				// Same NaN rule as MaxFloat. Clamping a NaN with Min and Max yields NaN.
				return Math.Min(first, second);
			}

			internal static int AbsInt(int value)
			{
				// Math.Abs(int.MinValue) throws OverflowException because +2147483648 does not fit
				// in an int. Every other value returns its magnitude.
				return Math.Abs(value);
			}

			internal static double MaxDouble(double first, double second)
			{
				// Same NaN rule applies for doubles.
				return Math.Max(first, second);
			}

			internal static double MinDouble(double first, double second)
			{
				return Math.Min(first, second);
			}

			internal static void ApplyDoubleSetting(object target, double value)
			{
				Engine.NativeCalls.ApplyDoubleSetting(target, value);
			}

			internal static object FindNearbyPeds(Vector3 position, float radius)
			{
				return World.GetNearbyPeds(position, radius);
			}

			/// <summary>
			/// This single-argument overload applies the force with no rotation component.
			/// </summary>
			internal static void ApplyImpulse(object entity, Vector3 direction)
			{
				((Entity)entity).ApplyForce(direction);
			}

			internal static Vector3 ComputeDirection(Vector3 vector)
			{
				return Engine.NativeCalls.ComputeDirection(vector);
			}

			internal static Vector3 ComputeOffset(Vector3 vector)
			{
				return Engine.NativeCalls.ComputeOffset(vector);
			}

			internal static object GetPedWeapons(object ped)
			{
				return ((Ped)ped).Weapons;
			}

			internal static object GetCurrentWeapon(object weapons)
			{
				return ((WeaponCollection)weapons).Current;
			}

			/// <summary>
			/// The return value reports whether the selection happened, and callers can check it
			/// before relying on the current weapon.
			/// </summary>
			internal static bool SelectWeapon(object weapons, GTA.Native.WeaponHash hash)
			{
				return ((WeaponCollection)weapons).Select(hash);
			}

			internal static int GetEventCount(object list)
			{
				return ((List<ChaseTarget>)list).Count;
			}

			internal static int NextRandomInt(object random, int minValue, int maxValue)
			{
				// Random.Next treats maxValue as exclusive, so NextRandomInt(r, 0, 3) yields 0, 1
				// or 2. It throws ArgumentOutOfRangeException when minValue is greater than
				// maxValue, and returns minValue when the two are equal.
				return ((Random)random).Next(minValue, maxValue);
			}

			/// <summary>
			/// Same index rule as RemoveScoreAt.
			/// </summary>
			internal static void RemoveEventAt(object list, int index)
			{
				((List<ChaseTarget>)list).RemoveAt(index);
			}

			/// <summary>
			/// The InputArgument wrappers below convert values into arguments for native calls.
			/// Each returns the InputArgument it builds, so the caller can pass it on as an
			/// argument of a native call.
			/// </summary>
			internal static InputArgument WrapInt(int value)
			{
				return (InputArgument)value;
			}

			internal static int CompareStrings(object left, object right, bool textCompare)
			{
				// Operators.CompareString returns -1, 0 or 1. With textCompare true the comparison
				// ignores case under the current culture, so "A" and "a" compare as 0. With false
				// it compares binary character codes.
				return Operators.CompareString((string)left, (string)right, textCompare);
			}

			internal static int GetStringCount(object list)
			{
				return ((List<string>)list).Count;
			}

			/// <summary>
			/// Same index rule as RemoveScoreAt.
			/// </summary>
			internal static void RemoveStringAt(object list, int index)
			{
				((List<string>)list).RemoveAt(index);
			}

			internal static void ReleaseHandle(object handle)
			{
				Engine.NativeCalls.ReleaseHandle(handle);
			}

			internal static bool IsSubscriptionActive(object controller)
			{
				return ((App.Grabbing.AttachmentController)controller).IsZeroState();
			}

			internal static void SetRecordFlag(object task, bool value)
			{
				((TaskBase)task).Reset(value);
			}

			internal static void ApplyEffect(object first, object second, object third, double amount)
			{
				Engine.NativeCalls.ApplyEffect(first, second, third, amount);
			}

			internal static void ScheduleEffect(object first, object second, object third, double amount)
			{
				Engine.NativeCalls.ScheduleEffect(first, second, third, amount);
			}

			internal static int GetEntityHealth(object entity)
			{
				return ((Entity)entity).Health;
			}

			internal static object WrapPed(object ped)
			{
				return (InputArgument)(Ped)ped;
			}

			internal static double NextRandomDouble(object random)
			{
				return ((Random)random).NextDouble();
			}

			internal static void SetPedWetnessHeight(object ped, float height)
			{
				((Ped)ped).WetnessHeight = height;
			}

			internal static void SetGlobalMode(int mode)
			{
				Engine.NativeCalls.SetGlobalMode(mode);
			}

			internal static void DisposeResource(object resource)
			{
				Engine.NativeCalls.DisposeResource(resource);
			}

			internal static double MeasureVector(Vector3 vector)
			{
				return Engine.NativeCalls.MeasureVector(vector);
			}

			internal static Vector3 CreateVector(double value)
			{
				return Engine.NativeCalls.CreateVector(value);
			}

			internal static int GetDecalTypeCount(object list)
			{
				return ((List<Engine.NativeCalls.TDecalTypes>)list).Count;
			}

			internal static void ApplyScaledSetting(int setting, double value)
			{
				Engine.NativeCalls.ApplyScaledSetting(setting, value);
			}

			internal static float AbsFloat(float value)
			{
				return Math.Abs(value);
			}

			internal static void TrackDamage(object follower, object entity, double value)
			{
				((CameraFollower)follower).FollowEntity((Entity)entity, value);
			}

			internal static bool IsStateReady(object behaviour)
			{
				return ((CarryBehaviour)behaviour).IsHolding();
			}

			internal static object ConcatFourStrings(object first, object second, object third, object fourth)
			{
				// Same rule as ConcatStrings: null parts count as empty, and each part must be a
				// string or null.
				return string.Concat((string)first, (string)second, (string)third, (string)fourth);
			}

			internal static int GetEntityAlpha(object entity)
			{
				return ((Entity)entity).Alpha;
			}

			internal static Vector3 OffsetFromWorld(object entity, Vector3 position)
			{
				return ((Entity)entity).GetOffsetFromWorldCoords(position);
			}

			internal static void ApplyParameters(int setting, object first, object second, object third)
			{
				Engine.NativeCalls.ApplyParameters(setting, first, second, third);
			}

			internal static void SetTimeScale(float scale)
			{
				Game.TimeScale = scale;
			}

			internal static double RoundDouble(double value)
			{
				// Math.Round with no mode rounds halves to the even neighbour. For example 2.5
				// gives 2, 3.5 gives 4 and -0.5 gives -0. Use MidpointRounding.AwayFromZero if
				// halves must always go up.
				return Math.Round(value);
			}

			internal static InputArgument WrapEntity(object entity)
			{
				return (InputArgument)(Entity)entity;
			}

			internal static InputArgument WrapFloat(float value)
			{
				return (InputArgument)value;
			}

			internal static InputArgument WrapDouble(double value)
			{
				return (InputArgument)value;
			}

			internal static void ApplyIntSetting(int value)
			{
				Engine.NativeCalls.ApplyIntSetting(value);
			}

			internal static object GetSequencerValue(object binding, int index)
			{
				return ((Engine.NativeCalls.ActionBinding)binding).GetBinding(index);
			}

			/// <summary>
			/// Same index rule as RemoveScoreAt.
			/// </summary>
			internal static void RemoveRecordAt(object list, int index)
			{
				((List<TaskBase>)list).RemoveAt(index);
			}

			internal static void ClearRecords(object list)
			{
				((List<TaskBase>)list).Clear();
			}

			internal static bool IsPedRagdoll(object ped)
			{
				return ((Ped)ped).IsRagdoll;
			}

			internal static bool IsSubscriptionPaused(object controller)
			{
				return ((App.Grabbing.AttachmentController)controller).CanAttach();
			}

			internal static bool IsSubscriptionBound(object controller)
			{
				return ((App.Grabbing.AttachmentController)controller).IsModeActive();
			}

			internal static bool IsPedGettingUp(object ped)
			{
				return ((Ped)ped).IsGettingUp;
			}

			internal static bool IsPedClimbing(object ped)
			{
				return ((Ped)ped).IsClimbing;
			}

			internal static int GetActiveCount()
			{
				return Engine.NativeCalls.GetActiveCount();
			}

			internal static void ApplyVectorSetting(int setting, double x, double y, double z)
			{
				Engine.NativeCalls.ApplyVectorSetting(setting, x, y, z);
			}

			internal static bool IsPedFalling(object ped)
			{
				return ((Ped)ped).IsFalling;
			}

			internal static double ComputeWeightedValue(object first, object second, object third)
			{
				return Engine.NativeCalls.ComputeWeightedValue(first, second, third);
			}

			internal static void ApplyWeightedEffect(object first, object second, object third, double amount)
			{
				Engine.NativeCalls.ApplyWeightedEffect(first, second, third, amount);
			}

			internal static object FindNearbyEntities(Vector3 position, float radius)
			{
				return World.GetNearbyEntities(position, radius);
			}

			internal static Vector3 ComputeLocation(Vector3 vector)
			{
				return Engine.NativeCalls.ComputeLocation(vector);
			}

			internal static Vector3 GetRelativeLeft()
			{
				return Vector3.RelativeLeft;
			}

			/// <summary>
			/// Unlike CapsuleCastAgainst, no entity is excluded, so a cast from inside a ped or
			/// vehicle can report that entity as the hit.
			/// </summary>
			internal static RaycastResult CapsuleCast(Vector3 source, Vector3 target, float radius, IntersectOptions options)
			{
				return World.RaycastCapsule(source, target, radius, options);
			}

			/// <summary>
			/// Vector3 equality compares the components exactly, with no tolerance. Two positions
			/// computed by different routes can differ by rounding and test as not equal.
			/// </summary>
			internal static bool AreVectorsNotEqual(Vector3 left, Vector3 right)
			{
				return left != right;
			}

			internal static Vector3 GetEntityRotation(object entity)
			{
				return ((Entity)entity).Rotation;
			}

			internal static object GetPedTask(object ped)
			{
				return ((Ped)ped).Task;
			}

			internal static bool IsPedInVehicle(object ped)
			{
				return ((Ped)ped).IsInVehicle();
			}

			internal static void ClearEntityList(object list)
			{
				((List<Entity>)list).Clear();
			}

			internal static bool IsPedVaulting(object ped)
			{
				return ((Ped)ped).IsVaulting;
			}

			internal static void SetAlwaysKeepTask(object ped, bool value)
			{
				((Ped)ped).AlwaysKeepTask = value;
			}

			/// <summary>
			/// The timeout is passed through to the run-to task unchanged, in the engine's own
			/// units.
			/// </summary>
			internal static void RunPedTo(object tasks, Vector3 position, bool ignorePaths, int timeout)
			{
				((Tasks)tasks).RunTo(position, ignorePaths, timeout);
			}

			internal static void ClearAllTasks(object tasks)
			{
				((Tasks)tasks).ClearAll();
			}

			internal static bool AreVectorsEqual(Vector3 left, Vector3 right)
			{
				return left == right;
			}

			internal static Vector3 GetRelativeFront()
			{
				return Vector3.RelativeFront;
			}

			internal static object GetPedVehicle(object ped)
			{
				return ((Ped)ped).CurrentVehicle;
			}

			internal static bool IsPedEnteringVehicle(object ped)
			{
				return ((Ped)ped).IsGettingIntoAVehicle;
			}

			internal static void ResetEntityAlpha(object entity)
			{
				((Entity)entity).ResetAlpha();
			}

			internal static void ForwardToHost(object target, int flag, bool enabled)
			{
				PedScript.ApplyNativeFlag(target, flag, enabled);
			}

			internal static InputArgument WrapBool(bool value)
			{
				return (InputArgument)value;
			}

			internal static void CommitPending()
			{
				Engine.NativeCalls.CommitPending();
			}

			internal static void ForwardToPrimary(object target)
			{
				PedScript.ClearNativeState(target);
			}
		}
	}
}
