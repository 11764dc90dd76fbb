using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using System.Xml.Serialization;
using GTA;
using GTA.Native;
using GTA.Math;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace Combat
{
    public partial class PedScript : Script
    {
        /// <summary>
        /// Each wrapper takes a plain object and casts it to the expected type. Passing the wrong
        /// type throws InvalidCastException at that call, and a null list or instance throws
        /// NullReferenceException. NoInlining keeps every wrapper as its own call frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeTaskStep(object instance) => ((ActionHelper)instance).ProcessTasks();
        /// <summary>
        /// RemoveAt shifts every later item down by one, so a loop that removes while walking
        /// forward skips the next item. An index below zero or not below Count throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveTaskAt(object list, int index) => ((List<ActionHelper>)list).RemoveAt(index);
        /// <summary>
        /// This counts a List of PedBleedEffect. Passing any other list type fails the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetTaskCount(object list) => ((List<PedBleedEffect>)list).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ProcessJobStep(object instance) => ((PedBleedEffect)instance).UpdateParticles();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetActionCount(object list) => ((List<PedState.ControllerEvent>)list).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunControllerEvent(object instance) => ((PedState.ControllerEvent)instance).Update();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveActionAt(object list, int index) => ((List<PedState.ControllerEvent>)list).RemoveAt(index);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExecuteActionItem(object instance) => ((ActionItem)instance).UpdateVisibility();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyPropSpawnFirst(object instance) => ((PositionSmoother)instance).UpdateSmoothing();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyPropSpawnSecond(object instance) => ((PositionSmoother)instance).ReleaseTrackedEntity();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemovePropSpawnAt(object list, int index) => ((List<PositionSmoother>)list).RemoveAt(index);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetScheduledCount(object list) => ((List<EntityLightPulse>)list).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunScheduledTask(object instance) => ((EntityLightPulse)instance).PulseLight();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExecuteSessionState(object instance) => ((App.MediaPlayer.Squad)instance).Refresh();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVehicleFlag(object instance, bool value) => ((Engine.NativeCalls.KeyMap)instance).SetFlag(value);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExecuteProfileSlot(object instance) => ((App.MediaPlayer.Actions.BodyParts)instance).CleanupPeds();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSessionReady()
        {
            return Engine.NativeCalls.IsSessionReady();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunScanRecord(object instance) => ((Trainer.MenuScreen)instance).OnTick();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunSceneRoot(object instance) => ((Engine.NativeCalls.KeyboardHandler)instance).Process();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsControllerReady(object instance) => ((PedState)instance).IsFlightReady();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExecuteControllerStep(object instance) => ((PedState)instance).Cleanup();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunZoneHandler(object instance) => ((Engine.NativeCalls.OverlayHandler)instance).Update();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ResolveObject(object value)
        {
            return Engine.NativeCalls.ResolveObject(value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatenateObjects(object left, object right)
        {
            // VB concatenation treats Nothing as an empty string and converts both sides to text.
            // For example, "a" and 5 give "a5".
            return Operators.ConcatenateObject(left, right);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConvertToText(object value)
        {
            return Conversions.ToString(value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEntityDead(object entity) => ((Entity)entity).IsDead;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunEffectHost(object instance) => ((Engine.NativeCalls.EffectHost)instance).Run();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPlayerWantedLevel(object player, int level) => ((Player)player).WantedLevel = level;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEntityOnScreen(object entity) => ((Entity)entity).IsOnScreen;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetBoundsCenter()
        {
            return Engine.NativeCalls.GetBoundsCenter();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveQueueItemAt(object list, int index) => ((List<DrunkAnimator>)list).RemoveAt(index);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPedVehicle(object ped) => ((Ped)ped).CurrentVehicle;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool WeaponCollectionSelect(object weapons, WeaponHash hash) => ((WeaponCollection)weapons).Select(hash);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemovePedAt(object list, int index) => ((List<Ped>)list).RemoveAt(index);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPedFleeing(object ped) => ((Ped)ped).IsFleeing;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAlwaysKeepTask(object ped, bool value) => ((Ped)ped).AlwaysKeepTask = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GiveWeapon(object weapons, WeaponHash hash, int ammo, bool equipNow, bool isAmmoLoaded) => ((WeaponCollection)weapons).Give(hash, ammo, equipNow, isAmmoLoaded);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FightHatedTargets(object tasks, float radius) => ((Tasks)tasks).FightAgainstHatedTargets(radius);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPedCount(object list) => ((List<Ped>)list).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GetVehicleSpeed(object vehicle) => ((Vehicle)vehicle).Speed;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Gender GetPedGender(object ped) => ((Ped)ped).Gender;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToInputArgument(int value)
        {
            // The implicit InputArgument conversions wrap the value so it can be passed to a
            // native call. The int, float, bool and vehicle forms each pick a different
            // conversion.
            return (InputArgument)value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LeaveVehicle2(object tasks, object vehicle, bool closeDoor) => ((Tasks)tasks).LeaveVehicle((Vehicle)vehicle, closeDoor);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentWeapon(object weapons) => ((WeaponCollection)weapons).Current;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToInputArgumentFloat(float value)
        {
            return (InputArgument)value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetIntListCount(object list) => ((List<int>)list).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearPedList(object list) => ((List<Ped>)list).Clear();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSelectionReady(object value)
        {
            return Engine.NativeCalls.IsSelectionReady(value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPedInCombat(object ped) => ((Ped)ped).IsInCombat;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPedInMeleeCombat(object ped) => ((Ped)ped).IsInMeleeCombat;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetEntityVelocity(object entity) => ((Entity)entity).Velocity;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void MakePedCower(object tasks, int duration) => ((Tasks)tasks).Cower(duration);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearAllTasks2(object tasks) => ((Tasks)tasks).ClearAll();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearVehicleList(object list) => ((List<Vehicle>)list).Clear();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetSceneA()
        {
            Engine.NativeCalls.ResetSceneA();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetSceneB()
        {
            Engine.NativeCalls.ResetSceneB();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetSceneC()
        {
            Engine.NativeCalls.ResetSceneC();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetWaypointCount(object list) => ((List<AimTracker>)list).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunWaypointItem(object instance) => ((AimTracker)instance).Execute();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveWaypointAt(object list, int index) => ((List<AimTracker>)list).RemoveAt(index);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStateIndex(int index)
        {
            Engine.NativeCalls.SetStateIndex(index);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStateIndex()
        {
            return Engine.NativeCalls.GetStateIndex();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearIntList(object list) => ((List<int>)list).Clear();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTimedState(int state, double first, double second, double third)
        {
            Engine.NativeCalls.SetTimedState(state, first, second, third);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetBoneCoordAt(object ped, Bone bone, Vector3 offset) => ((Ped)ped).GetBoneCoord(bone, offset);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetDefaultGreen()
        {
            // This returns the named color, so the equality rule noted above applies when it is
            // compared with a color built from numbers.
            return Color.Green;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawLightWithRange(Vector3 position, Color color, float range, float intensity)
        {
            World.DrawLightWithRange(position, color, range, intensity);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetLastWeaponImpactCoords2(object ped) => ((Ped)ped).GetLastWeaponImpactCoords();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 SubtractVector3(Vector3 left, Vector3 right)
        {
            // The result points from right to left. For example, (5,0,0) minus (2,0,0) gives
            // (3,0,0).
            return left - right;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 NormalizeVector3(Vector3 value)
        {
            // Keeps the direction and scales the length to 1. For example, (3,0,0) becomes
            // (1,0,0).
            return Vector3.Normalize(value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetWantedLevel(object player) => ((Player)player).WantedLevel;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChainLinkCount(object list) => ((List<ChainLink>)list).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsStateActive(object value)
        {
            return Engine.NativeCalls.IsStateActive(value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveChainLinkAt(object list, int index) => ((List<ChainLink>)list).RemoveAt(index);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPedInVehicle(object ped) => ((Ped)ped).IsInVehicle();
        /// <summary>
        /// Changes the icon of an existing blip.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBlipSprite(object blip, BlipSprite sprite) => ((Blip)blip).Sprite = sprite;
        /// <summary>
        /// Changes the color of an existing blip.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBlipColor(object blip, BlipColor color) => ((Blip)blip).Color = color;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPedAccuracy(object ped, int accuracy) => ((Ped)ped).Accuracy = accuracy;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveAllWeapons(object weapons) => ((WeaponCollection)weapons).RemoveAll();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WaitFrames(int milliseconds)
        {
            // This suspends only this script. Passing 0 still yields until the next game frame.
            Script.Wait(milliseconds);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConvertDoubleToText(double value)
        {
            return Conversions.ToString(value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunCameraRig(object instance) => ((Engine.NativeCalls.CameraRig)instance).Update();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveSpawnable(object instance) => ((AvoidanceState)instance).remove();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void KillPed(object ped) => ((Ped)ped).Kill();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveSpawnableAt(object list, int index) => ((List<AvoidanceState>)list).RemoveAt(index);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetSpawnableCount(object list) => ((List<AvoidanceState>)list).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControllerLogCount(object list) => ((List<PedState.ControllerLog>)list).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToVehicleInputArgument(object vehicle)
        {
            // The object is cast to Vehicle first, so only a vehicle, or null, passes the cast.
            return (InputArgument)(Vehicle)vehicle;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetAbsoluteValue(double value)
        {
            // Negative zero becomes positive zero. NaN stays NaN.
            return Math.Abs(value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WarpOutOfVehicle2(object tasks, object vehicle) => ((Tasks)tasks).WarpOutOfVehicle((Vehicle)vehicle);
        /// <summary>
        /// Reports whether the given control is held down.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsControlPressed(Engine.NativeCalls.controls control)
        {
            return Engine.NativeCalls.IsControlPressed(control);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTimeScale(float scale)
        {
            // The time scale is global and stays in force until it is set again. 1 is normal speed
            // and smaller values slow the game down.
            Game.TimeScale = scale;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetControllerState(object instance) => ((PedState)instance).ApplyEffects2();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveSlotData(object instance) => ((App.MediaPlayer.OptionGroup)instance).Save();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunActivityCheck(object instance) => ((PedState)instance).ProcessAbility();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGrabAnimation(object instance, App.Grabbing.AttachmentController.GrabController.TGrabAnim animation, bool value) => ((App.Grabbing.AttachmentController.GrabController)instance).SetGrabAnim(animation, value);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToBoolInputArgument(bool value)
        {
            return (InputArgument)value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetProbeVector(Vector3 value)
        {
            return Engine.NativeCalls.GetProbeVector(value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector2 ProjectToVector2(Vector3 value)
        {
            return Engine.NativeCalls.ProjectToVector2(value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector2 ScaleVector2(Vector2 value, float scale)
        {
            // Both components are scaled. For example, (2,3) times 0.5 gives (1,1.5).
            return value * scale;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVehicleTryingToEnter(object ped) => ((Ped)ped).GetVehicleIsTryingToEnter();
        /// <summary>
        /// The upper bound is exclusive: Next(1, 4) returns 1, 2 or 3. Equal bounds return min, and
        /// min greater than max throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetRandomInRange(object random, int min, int max) => ((Random)random).Next(min, max);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector2 AddVector2(Vector2 left, Vector2 right)
        {
            // Adds component by component. For example, (1,2) plus (3,4) gives (4,6).
            return left + right;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetEntityHealth(object entity) => ((Entity)entity).Health;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color MakeColorWithAlpha(int alpha, Color color)
        {
            // Alpha must be 0 to 255, or ArgumentException is thrown. The red, green and blue
            // values come from color unchanged. For example, alpha 128 with Green gives a
            // half-transparent green.
            return Color.FromArgb(alpha, color);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsControllerActive(object instance) => ((PedState)instance).HasNoSegments();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetControllerLog(object instance) => ((PedState)instance).ProcessPressedKeys();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsZoneProbeReady(object instance) => ((Engine.NativeCalls.ActionBinding)instance).IsReady();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsActivityStateActive(object instance) => ((PedState.ActivityState)instance).IsActive();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetVectorFromAngle(double angle)
        {
            return Engine.NativeCalls.GetVectorFromAngle(angle);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AreVector2Equal(Vector2 left, Vector2 right)
        {
            // Floats are compared exactly, so positions that differ by any rounding count as
            // unequal.
            return left == right;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector2 SubtractVector2(Vector2 left, Vector2 right)
        {
            // The result points from right to left. For example, (4,6) minus (1,2) gives (3,4).
            return left - right;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GetMinFloat(float left, float right)
        {
            // If either argument is NaN, the result is NaN.
            return Math.Min(left, right);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AreColorsDifferent(Color left, Color right)
        {
            return left != right;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsCameraRigReady(object value)
        {
            return Engine.NativeCalls.IsCameraRigReady(value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetBoneCoord2(object ped, Bone bone) => ((Ped)ped).GetBoneCoord(bone);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSpawnableNear(object instance, object entity) => ((PedState)instance).HasTarget4((Entity)entity);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RaycastResult RaycastFromTo(Vector3 source, Vector3 target, IntersectOptions options, object ignoreEntity)
        {
            // The given entity is left out of the hit test. This stops a ray that starts inside a
            // ped or vehicle from hitting that same entity.
            return World.Raycast(source, target, options, (Entity)ignoreEntity);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsAttachedTo2(object entity, object other) => ((Entity)entity).IsAttachedTo((Entity)other);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetDefaultVector()
        {
            return GetAimDirection();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsControllerBusy(object instance) => ((PedState)instance).CheckState();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEventSourceReady(object instance) => ((App.Grabbing.AttachmentController)instance).IsZeroState();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsScanRecordReady(object value)
        {
            return Engine.NativeCalls.IsScanRecordReady(value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControllerState(object instance) => ((PedState)instance).SpecialAttack;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CompareObjectsNotEqual(object left, object right, bool textCompare)
        {
            // VB comparison treats Nothing and an empty string as equal. With textCompare true,
            // strings are compared without regard to case. The result is a boxed Boolean, not a
            // bool.
            return Operators.CompareObjectNotEqual(left, right, textCompare);
        }

        private partial class PositionSmoother
        {
            /// <summary>
            /// Start point of the movement. The effect is spawned at the ground below this point.
            /// </summary>
            private Vector3 origin;
            /// <summary>
            /// End point of the movement. The constructor stores it but does not use it.
            /// </summary>
            private Vector3 target;
            /// <summary>
            /// Time of the last smoothing step. Elapsed time is measured from here.
            /// </summary>
            private DateTime lastUpdate;
            /// <summary>
            /// Handle of the spawned effect. It is set once, in the constructor.
            /// </summary>
            private int entityHandle;
            /// <summary>
            /// Static, so every PositionSmoother shares this one slot. A new instance cannot hold
            /// its own value here.
            /// </summary>
            private static object activeInstance;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PositionSmoother(Vector3 v, Vector3 t)
            {
                // This runs before any field is assigned and before the spawn call.
                InitializeHost();
                origin = v;
                target = t;
                // The effect is spawned at the ground position under origin, not at origin itself,
                // so its height can differ from the stored origin. It starts with zero rotation.
                // Only origin is used here; target is kept for the later smoothing steps. The
                // returned handle is the only link to the spawned entity, so it must be kept until
                // ReleaseTrackedEntity runs.
                entityHandle = Engine.NativeCalls.SpawnTrackedEntity(Engine.NativeCalls.EffectAsset, LookupMessage(45214), LookupMessage(45282), Engine.NativeCalls.ToGroundPosition(origin), new Vector3(0f, 0f, 0f), 0.3, 0.11, false, -1, null, -1d, -1d, true);
                // The timestamp is taken after the spawn call, so the first elapsed-time
                // measurement does not include the time spent spawning.
                lastUpdate = GetCurrentTime();
            }
        }
    }
}
