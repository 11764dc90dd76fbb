using System;
using GTA;
using GTA.Math;
using GTA.Native;

namespace Combat {
    public partial class PedScript : Script {
        private partial class AvoidanceState {
            /// <summary>
            /// Every wrapper in this class is marked NoInlining and takes or returns object, so
            /// callers never bind to the ScriptHookVDotNet types directly; the cast inside each
            /// wrapper throws InvalidCastException if the argument is not the expected type.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ToPedArgument(object ped) {
                // Two casts in sequence: the object must already be a Ped, which then converts to
                // an InputArgument via ScriptHookVDotNet's implicit conversion; passing any other
                // Entity type throws.
                return (InputArgument)(Ped)ped;
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void CallNative(Hash hash, object arguments) {
                // The arguments object must be an InputArgument array, typically built from
                // ToPedArgument and ToNativeInt results; a plain object array fails the cast.
                Function.Call(hash, (InputArgument[])arguments);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsEntityDead(object entity) => ((Entity)entity).IsDead;

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetPoolEntity(int index) {
                return Localization.HashLookup.kgy(index);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetPlayer() {
                return Game.Player;
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AreEqual(object left, object right) {
                return Engine.NativeCalls.eqb(left, right);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetPlayerCharacter(object player) => ((Player)player).Character;

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ToNativeInt(int value) {
                // Boxes the int as an InputArgument so it can be placed in the array passed to
                // CallNative alongside ped arguments.
                return (InputArgument)value;
            }

            /// <summary>
            /// While set, the ped ignores world events such as gunfire and keeps its scripted
            /// tasks.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetBlockPermanentEvents(object ped, bool value) => ((Ped)ped).BlockPermanentEvents = value;

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 GetGameplayCameraPosition() {
                return GameplayCamera.Position;
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsHeroReady(object state) => ((PedState)state).IsFlightReady();

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetHeroFlag(object combatant, bool value
                ) => ((App.MediaPlayer.Squad.Combatant)combatant).UpdateTarget(value);

            /// <summary>
            /// GTA.Math.Vector3 equality compares components exactly, so two positions that differ
            /// only by float rounding are not equal.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool VectorEquals(GTA.Math.Vector3 left, GTA.Math.Vector3 right) {
                return left == right;
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 AddVectors(GTA.Math.Vector3 left, GTA.Math.Vector3 right) {
                return left + right;
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 ProjectVector(GTA.Math.Vector3 vector) {
                return Engine.NativeCalls.edr(vector);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 GetWorldUp() {
                return Vector3.WorldUp;
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsRagdoll(object ped) => ((Ped)ped).IsRagdoll;

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsGettingUp(object ped) => ((Ped)ped).IsGettingUp;

            /// <summary>
            /// ClearAllImmediately cancels running tasks at once, including animations, with no
            /// blend-out.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void ClearAllTasks(object tasks) => ((Tasks)tasks).ClearAllImmediately();

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 GetRotation(object entity
                ) => ((Entity)entity).Rotation;

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 MultiplyVector(GTA.Math.Vector3 vector, float factor) {
                return vector * factor;
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 ScaleVectorByDouble(GTA.Math.Vector3 vector, double factor) {
                return Engine.NativeCalls.ecn(vector, factor);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 GetVelocity(object entity) => ((Entity)entity).Velocity;

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static float AbsFloat(float value) {
                return System.Math.Abs(value);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 GetWorldDown() {
                return Vector3.WorldDown;
            }

            /// <summary>
            /// The capsule sweep uses radius to catch hits that a thin ray between source and
            /// target would miss; ignoreEntity, usually the hero, is excluded so the cast does not
            /// hit itself.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static RaycastResult RaycastCapsuleHit(GTA.Math.Vector3 source, GTA.Math.Vector3 target, float radius, IntersectOptions options, object ignoreEntity) {
                return World.RaycastCapsule(source, target, radius, options, (Entity)ignoreEntity);
            }

            /// <summary>
            /// Returns the street node the game finds nearest to the position, which may be some
            /// distance from the input.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 GetNextStreetPosition(GTA.Math.Vector3 position) {
                return World.GetNextPositionOnStreet(position);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsInWater(object entity) => ((Entity)entity).IsInWater;

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetVelocity(object entity, GTA.Math.Vector3 velocity) => ((Entity)entity).Velocity = velocity;

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool VectorNotEquals(GTA.Math.Vector3 left, GTA.Math.Vector3 right) {
                return left != right;
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int GetHandle(object entity) => ((Entity)entity).Handle;

            /// <summary>
            /// Normalizing a zero vector yields a zero vector rather than dividing by zero, so
            /// callers should not assume a unit-length result.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 NormalizeVector(GTA.Math.Vector3 vector) {
                return GTA.Math.Vector3.Normalize(vector);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 SubtractVectors(GTA.Math.Vector3 left, GTA.Math.Vector3 right) {
                return left - right;
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static GTA.Math.Vector3 CreateVectorFromAngle(double angle) {
                return Engine.NativeCalls.ecm(angle);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static float MinFloat(float left, float right) {
                return System.Math.Min(left, right);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void RunTo2(object tasks, GTA.Math.Vector3 position) => ((Tasks)tasks).RunTo(position);

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void TurnTo2(object tasks, GTA.Math.Vector3 position) => ((Tasks)tasks).TurnTo(position);

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsInMeleeCombat(object ped) => ((Ped)ped).IsInMeleeCombat;

            /// <summary>
            /// The attack list is always a List of TSpecialAttack; GetAttackCount, ClearAttackList
            /// and RemoveAttackAt all cast to that exact type, so any other list type throws.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int GetAttackCount(object attacks
                ) => ((System.Collections.Generic.List<TSpecialAttack>)attacks).Count;

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static RaycastResult RaycastHit(GTA.Math.Vector3 source, GTA.Math.Vector3 target, IntersectOptions options, object ignoreEntity) {
                return World.Raycast(source, target, options, (Entity)ignoreEntity);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsValidEntity(object entity) {
                return Engine.NativeCalls.edb(entity);
            }

            /// <summary>
            /// Null when the ped is not in a vehicle, so results must be checked before use as a
            /// Vehicle.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetCurrentVehicle(object ped) => ((Ped)ped).CurrentVehicle;

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static double MinDouble(double left, double right) {
                return System.Math.Min(left, right);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static float GetHeading(object entity) => ((Entity)entity).Heading;

            /// <summary>
            /// Unlike RaycastHit, this overload excludes no entity, so the ray can hit the casting
            /// ped itself.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static RaycastResult RaycastHitSimple(GTA.Math.Vector3 source, GTA.Math.Vector3 target, IntersectOptions options) {
                return World.Raycast(source, target, options);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetHeroTarget(object state
                ) => ((PedState)state).SpecialAttack;

            /// <summary>
            /// Uses Visual Basic equality semantics, where Nothing compares equal to a type's
            /// default value and textCompare selects case-insensitive string comparison; the result
            /// is an object that ToBool converts.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object CompareObjectsEqual(object left, object right, bool textCompare) {
                return Microsoft.VisualBasic.CompilerServices.Operators.CompareObjectEqual(left, right, textCompare);
            }

            /// <summary>
            /// Visual Basic conversion accepts strings such as "True" and numbers, where nonzero is
            /// true; a value it cannot convert throws.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool ToBool(object value) {
                return Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(value);
            }

            /// <summary>
            /// System.Random.Next excludes maxValue: RandomNext(r, 0, 3) yields 0, 1 or 2, and it
            /// throws when minValue is greater than maxValue.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int RandomNext(object random, int minValue, int maxValue
                ) => ((System.Random)random).Next(minValue, maxValue);

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void ClearAttackList(object attacks
                ) => ((System.Collections.Generic.List<TSpecialAttack>)attacks).Clear();

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetHeroTarget(object state, object value) => ((PedState)state).SpecialAttack = value;

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void RemoveAttackAt(object attacks, int index
                ) => ((System.Collections.Generic.List<TSpecialAttack>)attacks).RemoveAt(index);

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsAttackSlotSet(object binding, int slot) => ((Engine.NativeCalls.ActionBinding)binding).hcb(slot);

            /// <summary>
            /// Same Visual Basic equality rules as CompareObjectsEqual, but returns a bool directly
            /// for use in conditions.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool ConditionalEquals(object left, object right, bool textCompare) {
                return Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectEqual(left, right, textCompare);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetHeroActive(object state, bool value) => ((PedState)state).boa(value);

            /// <summary>
            /// The target must be a Ped; duration is passed straight through to FightAgainst.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void FightAgainst2(object tasks, object target, int duration) => ((Tasks)tasks).FightAgainst((Ped)target, duration);

            /// <summary>
            /// Returns null when the seat is empty.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetPedOnSeat3(object vehicle, VehicleSeat seat) => ((Vehicle)vehicle).GetPedOnSeat(seat);
        }

        /// <summary>
        /// Mutable per-actor record for flight physics, body pose, appearance and power levels;
        /// every field is public and written directly by callers.
        /// </summary>
        private partial class ActorData {
            public object TargetEntity;
            public int SlotIndex;
            public int StateIndex;
            public double SpeedA;
            public double SpeedB;
            public double SpeedC;
            public double SpeedD;
            public int ModeIndex;
            public int StepIndex;
            public int Phase;
            public bool IsActive;
            public double BlendWeight;
            public bool IsLanding;
            public double LandingTime;
            public double GlideAngle;
            public double PitchAngle;
            public double RollAngle;
            public double YawAngle;
            public double HeightOffset;
            public double ForwardSpeed;
            public double SideSpeed;
            public double VerticalSpeed;
            public double ClimbRate;
            public int FrameCount;
            public short BoneIndexA;
            public short BoneIndexB;
            public bool HasGrabbed;
            public bool IsFalling;
            public double Altitude;
            public double MaxAltitude;
            public GTA.Math.Vector3 TargetPosition;
            public GTA.Math.Vector3 LastPosition;
            public GTA.Math.Vector3 StartPosition;
            public GTA.Math.Vector3 EndPosition;
            public double Friction;
            public double Gravity;
            public double Drag;
            public double Thrust;
            public double Lift;
            public double Turbulence;
            public GTA.Math.Vector3 WindVector;
            public GTA.Math.Vector3 Velocity;
            public GTA.Math.Vector3 Offset;
            public GTA.Math.Vector3 Forward;
            public double AimDelay;
            public double ReachDistance;
            public double GrabTimeout;
            public double ArmSwing;
            public double LegSpread;
            public double TorsoLean;
            public double HeadTilt;
            public double ShoulderRoll;
            public double ElbowBend;
            public double WristTwist;
            public double KneeBend;
            public double HipAngle;
            public double AnkleAngle;
            public double SpineTwist;
            public double NeckAngle;
            public double CapeFlutter;
            public double WingSpread;
            public double BoostLevel;
            public double CooldownTimer;
            public App.Grabbing.AttachmentController.GrabController.TGrabAnim GrabAnimation;
            public bool IsGrabbing;
            public PedState.CarryBehaviour.TMode Mode;
            public THyperFlightUpPose HyperFlightUpPose;
            public TFastFlightPose FastFlightPose;
            public TIdleFlightPose IdleFlightPose;
            public TSlowFlightPose SlowFlightPose;
            public Engine.NativeCalls.pedDrawableID HeadDrawable;
            public Engine.NativeCalls.pedDrawableID TorsoDrawable;
            public Engine.NativeCalls.pedDrawableID LegsDrawable;
            public Engine.NativeCalls.pedDrawableID HandsDrawable;
            public Engine.NativeCalls.pedDrawableID FeetDrawable;
            public Engine.NativeCalls.pedDrawableID HairDrawable;
            public object CapeObject;
            public object MaskObject;
            public object WingObject;
            public object BeltObject;
            public Engine.NativeCalls.pedDrawableID HeadVariant;
            public Engine.NativeCalls.pedDrawableID TorsoVariant;
            public Engine.NativeCalls.pedDrawableID LegsVariant;
            public Engine.NativeCalls.pedDrawableID HandsVariant;
            public Engine.NativeCalls.pedDrawableID FeetVariant;
            public Engine.NativeCalls.pedDrawableID HairVariant;
            public int ComponentA;
            public int ComponentB;
            public int ComponentC;
            public int ComponentD;
            public int ComponentE;
            public int ComponentF;
            public int ComponentG;
            public int ComponentH;
            public int ComponentI;
            public int ComponentJ;
            public int ComponentK;
            public int ComponentL;
            public int ComponentM;
            public int ComponentN;
            public double TurnRate;
            public double RollRate;
            public double PitchRate;
            public double BankAngle;
            public double SwayAmount;
            public double BobAmount;
            public double WobbleAmount;
            public double ShakeAmount;
            public double PulseAmount;
            public double TremorAmount;
            public int ShieldLevel;
            public int ChargeLevel;
            public double PowerLevel;
            public double EnergyLevel;
            public double HealthRatio;
            public double ShieldRatio;
            public double StaminaRatio;
            public double HeatLevel;
            public double CoolRate;
            public double DrainRate;
            public PedState.TVisionMode VisionMode;
            public double FocusDistance;
            public double ZoomLevel;
            public double ExposureLevel;
            public double ContrastLevel;

            /// <summary>
            /// Single shared instance; while it is null, IsCacheEmpty returns true and
            /// GetCachedInstance returns null instead of throwing.
            /// </summary>
            private static object CachedInstance;

            /// <summary>
            /// The four pose reset methods have empty bodies and leave every field unchanged.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void ResetIdlePose() {
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void ResetFastPose() {
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void ResetSlowPose() {
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void ResetHyperUpPose() {
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void ResetFlightController() {
                ScriptHost.Bootstrap.kjx();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetPoolEntity(int index) {
                return Localization.HashLookup.kgy(index);
            }

            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsCacheEmpty() => CachedInstance == null;

            /// <summary>
            /// Casts the shared instance back to ActorData, so only ActorData values may be stored
            /// in CachedInstance.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(
                 System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static ActorData GetCachedInstance() => (ActorData)CachedInstance;

            /// <summary>
            /// Numbering starts at 1, so a zero-initialized field holds no named pose;
            /// default(TFastFlightPose) does not equal oneArm.
            /// </summary>
            public enum TFastFlightPose : int {
                oneArm = 1,
                both_v2,
                both_v1,
                relaxed,
            }

            public enum THyperFlightUpPose : int {
                oneArm = 1,
                both_v2,
                both_v1,
                relaxed,
            }

            /// <summary>
            /// As with the other pose enums, values start at 1 and a default-initialized field
            /// matches none of them.
            /// </summary>
            public enum TIdleFlightPose : int {
                default_pose = 1,
                default_pose2,
                crossed_arms,
                arm_on_belly_side,
            }

            /// <summary>
            /// Has one value fewer than TIdleFlightPose; crossed_arms is 2 here but 3 there, so the
            /// two enums cannot be cast into each other by value.
            /// </summary>
            public enum TSlowFlightPose : int {
                default_pose = 1,
                crossed_arms,
                arm_on_belly_side,
            }
        }

        /// <summary>
        /// Random is 0 and is therefore the value of an unset field; the remaining values count up
        /// from 1, making None equal to 4.
        /// </summary>
        public enum TAISpawnWeapon : int {
            Random = 0,
            Mjolnir = 1,
            StormBreaker,
            Both,
            None,
        }

        /// <summary>
        /// Values are explicit and sparse, grouped by hundreds: below 100 the plain attacks, 100 to
        /// 102 AI actions, and 200 upward the melee forms. Implicit members follow their
        /// predecessor, so ai_throwVictim is 101, ai_thrownVehicle is 102 and
        /// melee_groundPunch_standing_grab is 213.
        /// </summary>
        public enum TSpecialAttack : int {
            none = 0,
            groundPunch = 7,
            heartRipOff = 9,
            headRipOff = 10,
            ai_melee = 100,
            ai_throwVictim,
            ai_thrownVehicle,
            /// <summary>
            /// The melee forms sit 200 above their plain counterparts where both exist, for example
            /// groundPunch 7 and melee_groundPunch 207, and headRipOff 10 and
            /// melee_upperTakeDownGroundPunch 210.
            /// </summary>
            melee_upperTakeDown = 203,
            melee_groundPunch = 207,
            melee_upperTakeDownGroundPunch = 210,
            melee_groundPunch_standing = 212,
            melee_groundPunch_standing_grab,
        }
    }
}
