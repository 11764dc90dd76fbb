using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace App.Grabbing
{
    public partial class AttachmentController
    {
        /// <summary>
        /// Every wrapper is marked NoInlining so each operation stays a separate call frame with
        /// one cast and one forwarded call. Passing an object of the wrong type throws
        /// InvalidCastException at the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool QueryFlagB(object entity) => Engine.NativeCalls.edb(entity);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckCarryImp(object handler) => ((AttachmentHandler)handler).IsBelowLimit();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool QueryFlagC(object entity) => Engine.NativeCalls.edc(entity);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEntityAttached(object entity) => ((Entity)entity).IsAttached();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool QueryFlagD(object entity) => Engine.NativeCalls.edd(entity);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetEntityHandle(object entity) => ((Entity)entity).Handle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool QueryFlagE(object entity) => Engine.NativeCalls.elh(entity);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEntityAlive(object entity) => ((Entity)entity).IsAlive;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetPedBoneCoord(object ped, Bone bone) => ((Ped)ped).GetBoneCoord(bone);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float AbsoluteValue(float value) => Math.Abs(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 SubtractVectors(Vector3 left, Vector3 right) => left - right;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 NormalizeVector(Vector3 vector) => Vector3.Normalize(vector);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetRelativeBottom() => Vector3.RelativeBottom;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GetEntityHeading(object entity) => ((Entity)entity).Heading;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetCameraVectorA() => Engine.NativeCalls.epj();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetOffsetInWorld(object entity, Vector3 offset) => ((Entity)entity).GetOffsetInWorldCoords(offset);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StopPropState(object controller) => ((GrabController)controller).RunGrabSequence();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetEntityVelocity(object entity) => ((Entity)entity).Velocity;

        /// <summary>
        /// The InputArgument conversions return object so callers can build an InputArgument array
        /// without naming the type. CallNativeFunction casts the array back before Function.Call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static InputArgument ToInputArgEntity(object entity) => (InputArgument)((Entity)entity);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static InputArgument ToInputArgInt(int value) => (InputArgument)value;

        /// <summary>
        /// The arguments object must be an InputArgument[]. Any other type throws at the cast
        /// before the native is invoked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallNativeFunction(Hash hash, object arguments) => Function.Call(hash, (InputArgument[])arguments);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetVectorLengthD(Vector3 vector) => Engine.NativeCalls.ecl(vector);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetEntityHeading(object entity, float heading) => ((Entity)entity).Heading = heading;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFieldD(object first, object second, object third, double value) => Engine.NativeCalls.efj(first, second, third, value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetEntityVelocity(object entity, Vector3 velocity) => ((Entity)entity).Velocity = velocity;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetEntityAlpha(object entity) => ((Entity)entity).ResetAlpha();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFieldI(int value, object first, object second, object third) => Engine.NativeCalls.efp(value, first, second, third);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetValueD(object source) => Engine.NativeCalls.ejo(source);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MaxOfDoubles(double left, double right) => Math.Max(left, right);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetValueD(object target, double value) => Engine.NativeCalls.erh(target, value);

        /// <summary>
        /// With textCompare true this is a case-insensitive compare. It returns a negative number,
        /// zero or a positive number, like string comparison.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CompareStrings(object left, object right, bool textCompare) => Microsoft.VisualBasic.CompilerServices.Operators.CompareString((string)left, (string)right, textCompare);

        /// <summary>
        /// Script.Wait yields the script for at least this many milliseconds, so it pauses only
        /// this script, not the game.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WaitFrames(int milliseconds) => Script.Wait(milliseconds);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DetachEntity(object entity) => ((Entity)entity).Detach();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPedTask(object ped) => ((Ped)ped).Task;

        /// <summary>
        /// Clears every task at once, which interrupts any animation in progress without a
        /// blend-out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearAllTasks(object tasks) => ((Tasks)tasks).ClearAllImmediately();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyEntityForce(object entity, Vector3 force) => ((Entity)entity).ApplyForce(force);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool QueryFlagF(object entity) => Engine.NativeCalls.ecg(entity);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetValueI(object target, int value) => Engine.NativeCalls.ecb(target, value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEntityTouching(object entity, object other) => ((Entity)entity).IsTouching((Entity)other);

        /// <summary>
        /// The capsule cast skips ignoreEntity, so a ray that starts inside the caster's own body
        /// does not hit it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RaycastResult RaycastCapsuleToEntity(Vector3 source, Vector3 target, float radius, IntersectOptions options, object ignoreEntity) => World.RaycastCapsule(source, target, radius, options, (Entity)ignoreEntity);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RaycastResult RaycastWorld(Vector3 source, Vector3 target, IntersectOptions options) => World.Raycast(source, target, options);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 ScaleVector(Vector3 vector, double factor) => Engine.NativeCalls.ecn(vector, factor);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetEntityRotation(object entity, Vector3 rotation) => ((Entity)entity).Rotation = rotation;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetGameplayCameraPosition() => GameplayCamera.Position;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNearbyVehicles(Vector3 position, float radius) => World.GetNearbyVehicles(position, radius);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToInputArgPed(object ped) => (InputArgument)((Ped)ped);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToInputArgVehicle(object vehicle) => (InputArgument)((Vehicle)vehicle);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetWorldUp() => Vector3.WorldUp;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearAnimation2(object tasks, object dictionary, object name) => ((Tasks)tasks).ClearAnimation((string)dictionary, (string)name);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CarryObject(object handler) => ((AttachmentHandler)handler).carry();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PropStateAction(object controller) => ((GrabController)controller).ResetGrab();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool PropStateSetFlag(object controller, bool flag) => ((GrabController)controller).CanGrabMore(flag);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PropStateStop(object controller) => ((GrabController)controller).UpdateHandPose();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetWorldDown() => Vector3.WorldDown;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetEntityRotation(object entity) => ((Entity)entity).Rotation;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 QueryVectorB(Vector3 vector) => Engine.NativeCalls.eck(vector);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFieldE(object first, object second, object third, double value) => Engine.NativeCalls.efh(first, second, third, value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetEntityHealth(object entity) => ((Entity)entity).Health;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetEntityHealth(object entity, int health) => ((Entity)entity).Health = health;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void KillPed(object ped) => ((Ped)ped).Kill();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPedBoneIndex(object ped, Bone bone) => ((Ped)ped).GetBoneIndex(bone);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int QueryIntB(object source, int value) => Engine.NativeCalls.eaz(source, value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPedCanRagdoll(object ped, bool canRagdoll) => ((Ped)ped).CanRagdoll = canRagdoll;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPainType(object ped, Engine.NativeCalls.TPainType painType) => Engine.NativeCalls.eky(ped, painType);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int QueryIntC(object first, object second) => Engine.NativeCalls.eng(first, second);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetOffsetFromWorld(object entity, Vector3 position) => ((Entity)entity).GetOffsetFromWorldCoords(position);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static InputArgument ToInputArgString(object text) => (InputArgument)(string)text;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPropStateActive(object controller) => ((GrabController)controller).HasMultipleGrabs();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsCarryReady(object handler) => ((AttachmentHandler)handler).IsAboveOne();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPedInVehicle(object ped) => ((Ped)ped).IsInVehicle();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDefaultHandle() => Engine.NativeCalls.ejy();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToInputArgFloat(float value) => (InputArgument)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToInputArgDouble(double value) => (InputArgument)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearIntList(object list) => ((List<int>)list).Clear();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateProp(Model model, Vector3 position, bool dynamic, bool placeOnGround) => World.CreateProp(model, position, dynamic, placeOnGround);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AttachEntity(object entity, object target, int boneIndex, Vector3 position, Vector3 rotation) => ((Entity)entity).AttachTo((Entity)target, boneIndex, position, rotation);

        public partial class AttachmentHandler
        {
            /// <summary>
            /// Grab progress: 0 means idle, carry() moves it to 1, and 1 through 9 count as in
            /// progress. ApplyRagdoll returns it to 0.
            /// </summary>
            private byte stage;
            /// <summary>
            /// Set only when a grab starts in carry(). It is not touched on release, so it keeps
            /// the start time of the most recent grab.
            /// </summary>
            public DateTime LastCheck;
            private object owner;
            public bool IsHeld;
            public bool IsReady;
            internal static object Instance;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool IsPositive()
            {
                return stage > 0;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private Ped FindTargetPed()
            {
                return (Ped)((AttachmentController)owner).Target;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private Ped GetOwnerPed()
            {
                return (Ped)((AttachmentController)owner).Target2;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public AttachmentHandler(AttachmentController o)
            {
                // Runs before any field is set, so the bootstrap call sees a handler whose fields
                // are still at their defaults.
                ScriptHost.Bootstrap.kjx();
                stage = 0;
                IsHeld = false;
                IsReady = false;
                owner = o;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool IsBelowLimit()
            {
                return stage > 0 && stage < 10;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool IsAboveOne()
            {
                return stage > 1;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void carry()
            {
                if (stage == 0)
                {
                    stage = 1;
                    LastCheck = GetNow();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Release(bool o = false)
            {
                bool inProgress = stage > 0 && stage < 10;
                if (inProgress)
                {
                    ApplyRagdoll(o);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ApplyRagdoll(bool o = false)
            {
                // Stage is a byte and never negative, so this only catches the idle state. A
                // second release therefore plays no extra sound.
                if (stage <= 0)
                {
                    return;
                }

                stage = 0;
                IsReady = false;
                // The hit sound comes from the target ped and plays even when the held ped can no
                // longer be grabbed.
                PlayHitSound();

                if (!IsGrabbable(GetOwnerPed()))
                {
                    return;
                }

                PlayStumble();
                // Only a ped that is actually attached to the target is detached and pushed. A ped
                // that has already come loose keeps its own velocity.
                if (IsAttachedTo6(GetOwnerPed(), FindTargetPed()))
                {
                    // The ped is frozen across Detach and unfrozen right after, so it is not moved
                    // between the two calls. The push is applied only after unfreezing, because
                    // velocity set on a frozen entity would not take.
                    SetFrozen(GetOwnerPed(), true);
                    DetachEntity(GetOwnerPed());
                    SetFrozen(GetOwnerPed(), false);
                    // Pushes the released ped along the vector built from the target's heading, so
                    // it is thrown in the direction the target faces.
                    SetVelocity(GetOwnerPed(), ToVector(GetHeading(FindTargetPed())));
                }

                // The ragdoll is optional. It still applies after a detach and push, and also when
                // the ped was not attached.
                if (o)
                {
                    // Both time arguments are 1000, which are milliseconds if this native follows
                    // the game's ragdoll call.
                    Engine.NativeCalls.ecy(GetOwnerPed(), 1000, 1000, Engine.NativeCalls.TRagdollType.arms_windMill, true, true, false);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void PlayHitSound()
            {
                Engine.NativeCalls.eef(FindTargetPed(), Localization.HashLookup.kgy(55894), GetModelHandle(55948), 1.5);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void PlayStumble()
            {
                // The stumble sound plays only when this check on the held ped passes. Otherwise
                // the release makes no sound from the held ped.
                bool flag = Engine.NativeCalls.ecz(GetOwnerPed());
                if (flag)
                {
                    Engine.NativeCalls.eef(GetOwnerPed(), GetModelHandle(55982), Localization.HashLookup.kgy(56068), 1.5);
                }
            }
        }
    }
}
