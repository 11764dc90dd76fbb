using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GTA.Math;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using NativeCalls = Engine.NativeCalls;
using HashLookup = Localization.HashLookup;
using IniFile = IniFiles.IniFile;
using SpawnEntry = SpawnMod.ScriptMain.SpawnEntry;

namespace Combat {
	public partial class PedScript : GTA.Script {
		private partial class PedState {
			// ########################################################################################
			// ################ CARRY ##################
			// ########################################################################################
			public partial class CarryBehaviour : TaskBase {

				/// <summary>
				/// Runs each tick while carrying. Returns at once when the carried one is gone, so
				/// no attach or animation call is ever made on an invalid handle.
				/// </summary>
				private void UpdateCarry() {
					if (!IsValidEntity(Driver)) return;

					// A ragdolling ped cannot be attached cleanly, so every ragdoll tick restarts
					// the grab timer and turns ragdoll off; attaching resumes only after 100 ms
					// without ragdoll.
					if (IsPedRagdoll(Driver)) {
						grabStartTime = GetCurrentTime2();
						((GTA.Ped)Driver).CanRagdoll = false;
					} else if (GetCurrentTime2().Subtract(grabStartTime).TotalMilliseconds > 100d) {
						// Pins the carried one to the carrier's left hand bone with a fixed
						// position offset and rotation in degrees, so the pose matches the carry
						// animation.
						NativeCalls.ehm(Driver, GetContextPed(), 0, GetBoneIndex3(GetContextPed(), GTA.Bone.SKEL_L_Hand), new Vector3(0.405f, -0.275f, 0.305f), new Vector3(188f, 17f, -21f), false, false, false, true, true);
					}

					// Starts the carry animation when it is not already playing; otherwise only
					// sets its progress, so the clip stays frozen at the same point instead of
					// restarting.
					if (!NativeCalls.efc(Driver, GetHashKey(11260), GetHashKey(70718), 1d)) {
						// The same progress value as the else branch, so both paths hold one
						// frame.
						NativeCalls.eeo(Driver, GetHashKey(11260), GetHashKey(70718), 8d, NativeCalls.animFlags.unk2_air, false, 1d, 0.180183874964714, true);
					} else {
						NativeCalls.efk(Driver, GetHashKey(11260), GetHashKey(70718), 0.180183874964714);
					}
				}

				/// <summary>
				/// When carrying, the sideways part of the offset shrinks: -0.806 * 0.65 is about
				/// -0.524, against -0.806 when not carrying. The other two parts stay fixed and are
				/// added to carryOffset.
				/// </summary>
				private void AttachCarriedObject() {
					double scale = 1d;
					if (isCarrying) scale = 0.65;

					AttachEntity(GetContextPed(), Vehicle, 0, AddVector(carryOffset, new Vector3((float)(-0.806 * scale), -0.39f, 0.154f)), default(Vector3));
				}

				/// <summary>
				/// Holding means any carry level above zero; ReleaseCarry resets it to zero.
				/// </summary>
				public bool IsHolding() {
					return carryLevel > 0;
				}

				/// <summary>
				/// Does nothing unless something is held, so calling it twice is harmless.
				/// detachDriver also breaks the link of a carried one that is still attached to
				/// this ped.
				/// </summary>
				public void ReleaseCarry(bool detachDriver = false) {
					if (!(carryLevel > 0)) return;

					// Cleared before the native calls, so IsHolding already reports false while
					// the release runs.
					carryLevel = 0;
					// Stops the carrier's two animations with a 1.5 blend-out.
					NativeCalls.eef(GetContextPed(), GetHashKey(9852), GetHashKey(70688), 1.5);
					NativeCalls.eef(GetContextPed(), GetHashKey(8310), HashLookup.kgy(43208), 1.5);

					// The carried one may already be gone; its animation is stopped only while its
					// handle is valid.
					if (IsValidEntity(Driver)) {
						NativeCalls.eef(Driver, GetHashKey(11260), GetHashKey(70718), 1.5);

						// Detaches only when it is attached to this ped, so an attachment to
						// something else stays in place.
						if (detachDriver && IsEntityAttachedTo(Driver, GetContextPed())) {
							((GTA.Entity)Driver).Detach();
						}
					}

					// Always detaches the carrier itself, whatever the state of the carried one.
					DetachEntity(GetContextPed());

					// Passes on the vehicle's current speed only while the owning state is enabled
					// and the vehicle still exists.
					if (((PedState)context).IsEnabled && IsValidEntity(Vehicle)) {
						((PedState)context).Distance3 = GetVehicleSpeed(Vehicle);
					}
				}

				internal static object GetPedVehicle(object ped) => ((GTA.Ped)ped).CurrentVehicle;

				internal static void RegisterEntity(object state, object entity) => ((PedState)state).TrackEntity2((GTA.Entity)entity);

				internal static object GetPedTask(object ped) => ((GTA.Ped)ped).Task;

				internal static void DetachEntity(object entity) => ((GTA.Entity)entity).Detach();

				internal static float GetVehicleSpeed(object vehicle) => ((GTA.Vehicle)vehicle).Speed;

				internal static void TaskLeaveVehicle(object tasks, object vehicle, bool closeDoor) => ((GTA.Tasks)tasks).LeaveVehicle((GTA.Vehicle)vehicle, closeDoor);

				internal static bool IsValidEntity(object entity) {
					return NativeCalls.ecz(entity);
				}

				internal static bool IsEntityLoaded(object entity) {
					return NativeCalls.edc(entity);
				}

				internal static object GetPedOnSeat2(object vehicle, GTA.VehicleSeat seat) => ((GTA.Vehicle)vehicle).GetPedOnSeat(seat);

				internal static GTA.Model GetEntityModel(object entity) => ((GTA.Entity)entity).Model;

				internal static bool IsCarryable(object controller) => ((global::App.Grabbing.AttachmentController)controller).IsZeroState();

				internal static Vector3 GetRelativeLeftVector() {
					return Vector3.RelativeLeft;
				}

				internal static Vector3 ScaleVector3(Vector3 vector, float factor) {
					return vector * factor;
				}

				internal static Vector3 GetWorldOffset2(object entity, Vector3 offset) => ((GTA.Entity)entity).GetOffsetInWorldCoords(offset);

				/// <summary>
				/// Turns a numeric key into the name or hash object used by the native calls; each
				/// key is looked up fresh on every call.
				/// </summary>
				internal static object GetHashKey(int key) {
					return HashLookup.kgy(key);
				}

				internal static bool HasBoneNamed(object entity, object boneName) => ((GTA.Entity)entity).HasBone((string)boneName);

				internal static Vector3 GetBoneCoordinate(object entity, object boneName) => ((GTA.Entity)entity).GetBoneCoord((string)boneName);

				internal static Vector3 GetEntityPosition(object entity) => ((GTA.Entity)entity).Position;

				internal static void WarpPedIntoVehicle(object tasks, object vehicle, GTA.VehicleSeat seat) => ((GTA.Tasks)tasks).WarpIntoVehicle((GTA.Vehicle)vehicle, seat);

				/// <summary>
				/// Uses local wall-clock time, so elapsed-time checks built on it follow changes to
				/// the system clock.
				/// </summary>
				internal static DateTime GetCurrentTime2() {
					return DateAndTime.Now;
				}

				internal static void ApplyAnimation(object ped, object dictionary, object name, double speed) {
					NativeCalls.efk(ped, dictionary, name, speed);
				}

				internal static void SmashVehicleWindow(object vehicle, GTA.VehicleWindow window) => ((GTA.Vehicle)vehicle).SmashWindow(window);

				internal static void SetInvincible(object entity, bool value) => ((GTA.Entity)entity).IsInvincible = value;

				internal static void SetPedPainType(object ped, NativeCalls.TPainType painType) {
					NativeCalls.eky(ped, painType);
				}

				internal static void TaskExitVehicle(object tasks, object vehicle) => ((GTA.Tasks)tasks).WarpOutOfVehicle((GTA.Vehicle)vehicle);

				internal static void ClearList(object list) => ((List<int>)list).Clear();

				internal static object GetNearbyProps(Vector3 position, float radius, GTA.Model model) {
					return GTA.World.GetNearbyProps(position, radius, model);
				}

				internal static int GetEntityHandle(object entity) => ((GTA.Entity)entity).Handle;

				internal static void RecordError(object exception) {
					ProjectData.SetProjectError((Exception)exception);
				}

				internal static Vector3 SubtractVector(Vector3 left, Vector3 right) {
					return left - right;
				}

				internal static Vector3 NormalizeVector4(Vector3 vector) {
					return Vector3.Normalize(vector);
				}

				internal static Vector3 GetEntityVelocity(object entity) => ((GTA.Entity)entity).Velocity;

				internal static Vector3 AddVector(Vector3 left, Vector3 right) {
					return left + right;
				}

				internal static void PickupEntity(object controller, object entity, bool pGently) => ((PickupController)controller).pickup((GTA.Entity)entity, pGently);

				internal static void SetEntityVelocity(object entity, Vector3 velocity) => ((GTA.Entity)entity).Velocity = velocity;

				internal static void RefreshCarry(object state) => ((PedState)state).EnablePathing();

				internal static double RoundValue(double value) {
					return Math.Round(value);
				}

				internal static void ClearAllTasks(object tasks) => ((GTA.Tasks)tasks).ClearAllImmediately();

				internal static bool IsPedRagdoll(object ped) => ((GTA.Ped)ped).IsRagdoll;

				internal static int GetBoneIndex3(object ped, GTA.Bone bone) => ((GTA.Ped)ped).GetBoneIndex(bone);

				internal static void AttachEntity(object entity, object target, int boneIndex, Vector3 position, Vector3 rotation) => ((GTA.Entity)entity).AttachTo((GTA.Entity)target, boneIndex, position, rotation);

				internal static bool IsEntityAttachedTo(object entity, object target) => ((GTA.Entity)entity).IsAttachedTo((GTA.Entity)target);

				/// <summary>
				/// Values are fixed integers; keep them stable if they are stored or compared as
				/// numbers.
				/// </summary>
				public enum TMode : int {
					none = 0,
					carry = 1,
					grab = 2,
					ripOff = 3,
					enterVeh = 4,
					normalEnterVeh = 5,
				}
			}

			public partial class TaskBase {
				public object Owner;
				public DateTime LastUpdate;
				public bool IsSuspended;
				public List<int> handles;
				public bool IsQueued;
				public bool IsPending;

				public byte PainLevel;

				public object Target;
				public Vector3 Offset;
				public Vector3 AimDirection;
				public Vector3 BasePosition;

				public int slot;

				public Keys InputKeys;
				public bool IsLocked;
				public bool canDrop;
				public bool isReady;
				private bool IsTargetDead;
				public bool isVisible;
				public bool isSilent;

				public object caption;

				public bool IsArmed;
				public bool IsEnabled;
				public bool IsFleeing;
				public bool IsAlerted;

				public short weightLimit;

				public double Timeout;

				public List<ActionTimer> ReactionEntries;

				private static object CurrentInstance;

				/// <summary>
				/// Fields are set in the body rather than at declaration. slot is set to -1 first
				/// and then to slotIndex, so the default of -1 means no slot.
				/// </summary>
				public TaskBase(PedState owner, int slotIndex = -1) {
					ReleaseResources();
					IsSuspended = false;
					handles = new List<int>();
					IsQueued = false;
					IsPending = false;
					PainLevel = 0;
					Target = null;
					Offset = default(Vector3);
					AimDirection = default(Vector3);
					BasePosition = default(Vector3);
					slot = -1;
					InputKeys = Keys.None;
					IsLocked = false;
					canDrop = true;
					isReady = true;
					IsTargetDead = false;
					isVisible = true;
					isSilent = true;
					caption = "";
					IsArmed = true;
					IsEnabled = true;
					IsFleeing = true;
					IsAlerted = false;
					// Default weight limit when none is configured.
					weightLimit = 200;
					Timeout = 0d;
					ReactionEntries = new List<ActionTimer>();
					Owner = owner;
					slot = slotIndex;
				}

				public void SetCaption(string text) {
					caption = text;
				}

				/// <summary>
				/// Every Read* call passes true, so a missing key is written back to the INI file
				/// with the default value and returned. The first read of a setting creates it.
				/// </summary>
				public string ReadString(string section, string key, string defaultValue) {
					// Needs Owner to be a PedState whose Source is a SpawnEntry holding an
					// IniFile; any other types make the casts throw.
					return ((IniFile)((SpawnEntry)((PedState)Owner).Source).Context).ReadOrWriteString(section, key, defaultValue, true);
				}

				public int ReadInt(string section, string key, int defaultValue) {
					return ((IniFile)((SpawnEntry)((PedState)Owner).Source).Context).ReadOrWriteInt32(section, key, defaultValue, true);
				}

				public double ReadDouble(string section, string key, double defaultValue) {
					return ((IniFile)((SpawnEntry)((PedState)Owner).Source).Context).ReadOrWriteDouble(section, key, defaultValue, true);
				}

				public System.Drawing.Color ReadColor(string section, string key, System.Drawing.Color defaultValue) {
					return ((IniFile)((SpawnEntry)((PedState)Owner).Source).Context).ReadOrWriteColor(section, key, defaultValue, true);
				}

				public bool ReadBool(string section, string key, bool defaultValue) {
					return ((IniFile)((SpawnEntry)((PedState)Owner).Source).Context).ReadOrWriteBool(section, key, defaultValue, true);
				}

				/// <summary>
				/// Strings and bools go through helper calls, while ints and doubles are turned
				/// into strings here before writing.
				/// </summary>
				public void WriteString(string section, string key, string value) {
					InvokeWithStrings(((SpawnEntry)((PedState)Owner).Source).Context, section, key, value);
				}

				public void WriteInt(string section, string key, int value) {
					((IniFile)((SpawnEntry)((PedState)Owner).Source).Context).WriteValue(section, key, Conversions.ToString(value));
				}

				public void WriteDouble(string section, string key, double value) {
					((IniFile)((SpawnEntry)((PedState)Owner).Source).Context).WriteValue(section, key, (string)DoubleToString(value));
				}

				public void WriteColor(string section, string key, System.Drawing.Color value) {
					((IniFile)((SpawnEntry)((PedState)Owner).Source).Context).WriteColor(section, key, value);
				}

				public void WriteBool(string section, string key, bool value) {
					InvokeWithFlag(((SpawnEntry)((PedState)Owner).Source).Context, section, key, value);
				}
			}
		}
	}

}
