using System;
using System.Linq;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using GTA.Native;
using System.Windows.Forms;
using NAudio.Wave;
using DirectShowLib;
using Microsoft.VisualBasic;
using System.Management;

namespace Combat

{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            public partial class ActivityState
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void Execute()
                {
                    // Execute is one-shot per activation: any activeState above zero runs the
                    // teardown once, and zero or below returns with nothing touched.
                    bool isActive = (activeState > 0);
                    if (!isActive)
                    {
                        return;
                    }
                    // The flag is cleared before any game call, so a throw from a later step
                    // leaves the state already ended and the teardown is not repeated on the next
                    // call.
                    activeState = 0;
                    // Visibility is only forced back on when the target is hidden, so a visible
                    // target skips the extra property write.
                    bool isHidden = !IsEntityVisible(((PedState)owner).Target);
                    if (isHidden)
                    {
                        SetEntityVisible(((PedState)owner).Target, value: true);
                    }
                    // Unfreezing comes before the three effect calls below, so they act on a
                    // character that can move again.
                    SetEntityFrozen(((PedState)owner).Target, value: false);
                    // This call runs at 10.0 and the next two at 1.5; the three are issued in this
                    // order each time the state ends.
                    Engine.NativeCalls.eef(((PedState)owner).Target, Localization.HashLookup.kgy(8232), GetLocalizedString(46316), 10.0);
                    Engine.NativeCalls.eef(((PedState)owner).Target, GetLocalizedString(8134), Localization.HashLookup.kgy(70408), 1.5);
                    Engine.NativeCalls.eef(((PedState)owner).Target, GetLocalizedString(7992), GetLocalizedString(43046), 1.5);
                    // The camera is optional; when none was created the gameplay view is left as
                    // it is.
                    bool hasCamera = (activeCamera != null);
                    if (hasCamera)
                    {
                        // The camera is destroyed, then the field is nulled so a later Execute
                        // cannot destroy it twice, then rendering is handed back to the gameplay
                        // camera.
                        DestroyCamera(activeCamera);
                        activeCamera = null;
                        World.RenderingCamera = null;
                    }
                }

                /// <summary>
                /// The helpers below take and return object and cast on entry, so passing anything
                /// other than the named game type throws InvalidCastException.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsEntityAlive(object entity)
                {
                    return ((Entity)entity).IsAlive;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetGameplayCameraPosition()
                {
                    return GameplayCamera.Position;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static float GetGameplayFieldOfView()
                {
                    return GameplayCamera.FieldOfView;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object CreateCamera(Vector3 position, Vector3 rotation, float fieldOfView)
                {
                    return World.CreateCamera(position, rotation, fieldOfView);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void PointCameraAt(object camera, object entity)
                {
                    ((Camera)camera).PointAt((Entity)entity);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsCameraShaking(object camera)
                {
                    return ((Camera)camera).IsShaking;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ShakeCamera(object camera, CameraShake shake, float amplitude)
                {
                    ((Camera)camera).Shake(shake, amplitude);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static DateTime GetCurrentTime()
                {
                    return DateAndTime.Now;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetLocalizedString(int key)
                {
                    return Localization.HashLookup.kgy(key);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ApplyEffect(object entity, object first, object second, double amount)
                {
                    Engine.NativeCalls.efk(entity, first, second, amount);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetEntityPosition(object entity)
                {
                    return ((Entity)entity).Position;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 AddVectors(Vector3 left, Vector3 right)
                {
                    return left + right;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetPlayer()
                {
                    return Engine.NativeCalls.eas();
                }

                /// <summary>
                /// Both arguments are cast to string, so a non-string argument throws; a null
                /// argument is treated as empty by string concatenation.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object ConcatStrings(object left, object right)
                {
                    return (string)left + (string)right;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsPlayerAvailable()
                {
                    return Engine.NativeCalls.equ();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetWorldDown()
                {
                    return Vector3.WorldDown;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 ScaleVector(Vector3 vector, float factor)
                {
                    return vector * factor;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 TransformPoint(Vector3 point)
                {
                    return Engine.NativeCalls.eqv(point);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetWorldUp()
                {
                    return Vector3.WorldUp;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static RaycastResult RaycastWorld(Vector3 source, Vector3 destination, IntersectOptions options, object ignoreEntity)
                {
                    return World.Raycast(source, destination, options, (Entity)ignoreEntity);
                }


                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 SubtractVectors(Vector3 left, Vector3 right)
                {
                    return left - right;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 NormalizeVector(Vector3 vector)
                {
                    return Vector3.Normalize(vector);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetEntityVelocity(object entity, Vector3 velocity)
                {
                    ((Entity)entity).Velocity = velocity;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static double GetDistance(Vector3 position)
                {
                    return Engine.NativeCalls.ecl(position);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetEntityHeading(object entity, float heading)
                {
                    ((Entity)entity).Heading = heading;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void StopCameraPointing(object camera)
                {
                    ((Camera)camera).StopPointing();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetCameraPosition(object camera)
                {
                    return ((Camera)camera).Position;
                }

                /// <summary>
                /// Math.Min returns NaN when either argument is NaN.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static double MinDouble(double left, double right)
                {
                    return Math.Min(left, right);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static float MinFloat(float left, float right)
                {
                    return Math.Min(left, right);
                }

                /// <summary>
                /// Script.Wait yields the script for the given milliseconds; it must be called from
                /// the script's own thread.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void WaitFrames(int milliseconds)
                {
                    Script.Wait(milliseconds);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 ProjectToGround(Vector3 position)
                {
                    return Engine.NativeCalls.edr(position);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetCameraPosition(object camera, Vector3 position)
                {
                    ((Camera)camera).Position = position;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetEntityVisible(object entity, bool value)
                {
                    ((Entity)entity).IsVisible = value;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetEntityOpacity(object entity, double opacity)
                {
                    Engine.NativeCalls.erh(entity, opacity);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsEntityVisible(object entity)
                {
                    return ((Entity)entity).IsVisible;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetEntityFrozen(object entity, bool value)
                {
                    ((Entity)entity).FreezePosition = value;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void DestroyCamera(object camera)
                {
                    ((Camera)camera).Destroy();
                }
            }

            /// <summary>
            /// Holds a chase target together with its owner and a weight used when choosing between
            /// targets.
            /// </summary>
            internal class ChaseTarget
            {
                public object target;
                public object owner;
                public double weight;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public ChaseTarget()
                {
                    // Initialize runs before any field is set, so the bootstrap happens once per
                    // constructed instance.
                    Initialize();
                    // The weight starts at 1, so a new target counts fully until it is changed.
                    weight = 1;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void Initialize()
                {
                    ScriptHost.Bootstrap.kjx();
                }
            }

            internal partial class CameraFollower
            {
                /// <summary>
                /// Phase 0 means idle; FollowEntity moves it to 1, and IsActive reports any phase
                /// above zero.
                /// </summary>
                private object host;
                private byte phase;
                private DateTime lastTime;
                private object subject;
                private Vector3 anchor;
                private object target;
                private double distance;
                private static object current;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public CameraFollower(PedState pedState)
                {
                    // The host fields are set explicitly after InitializeHost, so whatever that
                    // call leaves in them is overwritten.
                    InitializeHost();
                    host = null;
                    phase = 0;
                    subject = null;
                    target = null;
                    distance = 1;
                    // The host must be a PedState: the next line and FollowEntity cast it, and a
                    // null pedState makes the next line throw.
                    host = pedState;
                    subject = ((PedState)host).Target;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void FollowEntity(Entity entity, double followDistance)
                {
                    // The subject is read again from the host on every call, even when the early
                    // return below then skips the rest.
                    subject = ((PedState)host).Target;
                    // Following only starts from idle; a call while already following changes
                    // neither the target nor the distance.
                    bool isIdle = (phase == 0);
                    if (!isIdle)
                    {
                        return;
                    }
                    // The phase is set first, so a repeated call during the setup below is turned
                    // away by the idle check.
                    phase = 1;
                    // The distance stays at 1 from the constructor until the first successful call
                    // replaces it.
                    distance = followDistance;
                    ((PedState)host).Drift = default(Vector3);
                    // The host is released, its stagger and off-surface flags are cleared, and
                    // then it is refreshed, so the refresh sees the cleared flags.
                    ReleaseHost(host);
                    ((PedState)host).isStaggering = false;
                    ((PedState)host).IsNotOnSurface = false;
                    RefreshHost(host);
                    // A downward velocity pushes the subject onto the ground before the follow
                    // anchor is taken.
                    SetVelocity(subject, Vector3.WorldDown);
                    ((PedState)host).LastStateTime = GetNow();
                    target = entity;
                    // The anchor is the subject position raised by the up offset and then
                    // stabilized; for example a position of (0, 0, 10) with an offset of (0, 0, 1)
                    // gives (0, 0, 11) before stabilizing.
                    anchor = Stabilize(AddVectors(GetPosition(subject), GetUpOffset()));
                    // lastTime is set last, so timing for the follow starts only after all the
                    // setup is done.
                    lastTime = GetNow();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public bool IsActive()
                {
                    bool active = (phase > 0);
                    return active;
                }
            }
        }
    }
}
