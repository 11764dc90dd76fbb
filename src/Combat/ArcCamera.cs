using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Engine;
using Localization;
using IniFiles;

namespace Combat
{
    partial class PedScript
    {
        partial class PedState
        {
            partial class ArcCamera
            {
                internal static bool IsRagdolled(object entity) => ((GTA.Ped)entity).IsRagdoll;

                // Ends the attack through its Reset, forced or not.
                internal static void SetTaskUpdate(Combat.PedScript.PedState.ArcCamera camera, bool force) => camera.Reset(force);

                // Ends the attack as the other take-down, ChaseBehavior, does: after the base reset an attack
                // under way goes idle, the owner's blend is reset, its effects run when it is not enabled, and
                // the clips of the stages stop.
                public override void Reset(bool force)
                {
                    base.Reset(force);
                    if (PainLevel > 0)
                    {
                        PainLevel = 0;
                        FinishTask(Owner);
                        if (!((PedState)Owner).IsEnabled) ((PedState)Owner).ApplyEffects();
                        Engine.NativeCalls.StopAnim(targetPed, GetNativeHash(9852), GetNativeHash(71214), 1.5);
                        Engine.NativeCalls.StopAnim(targetPed, GetNativeHash(8310), GetNativeHash(71820), 1.5);
                        Engine.NativeCalls.StopAnim(targetPed, GetNativeHash(9440), GetNativeHash(47680), 1.5);
                        Engine.NativeCalls.StopAnim(targetPed, GetNativeHash(8892), GetNativeHash(71948), 1.5);
                        Engine.NativeCalls.StopAnim(targetPed, GetNativeHash(9260), GetNativeHash(48924), 1.5);
                    }
                }

                internal static Vector3 ScaleVector11(Vector3 vector, float factor)
                {
                    return vector * factor;
                }

                internal static Vector3 GetOffsetFromWorld(object entity, Vector3 worldCoords)
                {
                    return ((Entity)entity).GetOffsetFromWorldCoords(worldCoords);
                }

                // Blends the owner out of its clip, as DashTracker.ResetPunch does.
                internal static void FinishTask(object state) => ((PedState)state).UpdateBlend2();

                internal static Vector3 NormalizeVector12(Vector3 vector)
                {
                    return Vector3.Normalize(vector);
                }

                internal static Vector3 GetPosition8(object entity)
                {
                    return ((Entity)entity).Position;
                }

                // The rotation that looks along a direction (as DashTracker's stage 2 turns its attacker).
                internal static GTA.Math.Vector3 ProjectVector(GTA.Math.Vector3 direction, double roll) => Engine.NativeCalls.DirectionToRotation(direction, roll);

                internal static Vector3 Subtract3(Vector3 left, Vector3 right)
                {
                    return left - right;
                }

                internal static GTA.Math.Vector3 GetRotation(object entity
                ) => ((Entity)entity).Rotation;

                // Sets the clip's play rate.
                internal static void BindPedTask(object entity, object dictionary, object animation, double speed) => Engine.NativeCalls.SetAnimSpeed(entity, dictionary, animation, speed);

                // The owner's wait factor: 0.25 while it is enabled, else 1.
                internal static double GetElapsed(object state)
                {
                    return ((PedState)state).GetScale();
                }

                // Starts or stills the owner's second hold clip (PedState.TryStopEffect).
                internal static bool CanContinue(object state) => ((PedState)state).TryStopEffect();

                // Starts or stills the owner's first hold clip (PedState.TryPlayAnim).
                internal static bool CheckState(object state) => ((PedState)state).TryPlayAnim();

                // The direction a heading faces.
                internal static Vector3 ToVector(double o)
                {
                    return Engine.NativeCalls.DirectionFromHeading(o);
                }

                internal static float GetHeading(object entity)
                {
                    return ((Entity)entity).Heading;
                }

                // The hit's sound on the entity, strong when flag is set (PedState.ApplyHit).
                internal static void AssignTarget(object state, object entity, bool flag) => ((PedState)state).ApplyHit((Entity)entity, flag);

                // Puts the clip at a phase (as stages 11 and 12 do with SetAnimTime).
                internal static void SetNativeLink(object entity, object dictionary, object animation, double phase) => Engine.NativeCalls.SetAnimTime(entity, dictionary, animation, phase);

                internal static bool EntityExists(object entity)
                {
                    return Engine.NativeCalls.ecz(entity);
                }

                // Shakes the camera at the slam's impact, as stage 4 does at the throw's.
                internal static void CheckNative(int kind, double strength, GTA.Math.Vector3 position) => Engine.NativeCalls.ShakeCamera(kind, strength, position);

                // The start hook the constructor runs first (ScriptHost.Bootstrap).
                internal static void ResetSession()
                {
                    ScriptHost.Bootstrap.Initialize();
                }
            }
        }
    }
}
