// Members that src uses on Combat.PedScript.PedState.ArcCamera but that no file of it declared (notes: gaps.md, part B).
// A "Nothing sets it" field is read by the code but set by nothing; an
// "Undeclared before" field is one the code sets and reads; a "Same helper as" member is the
// small helper a sibling class already defines, with the same body.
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
                // Same helper as Combat.PedScript.PedState.PedChaseTask.IsRagdolled (Combat/n.p.u.5d.cs:243); called at Combat/PedScript.70.cs:39.
                internal static bool IsRagdolled(object entity) => ((GTA.Ped)entity).IsRagdoll;

                // Same as Combat.PedScript.PedState.DashTracker.ApplyCombatMode (Combat/PedScript.71.cs:280): ends the attack through its Reset.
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

                // Same helper as Combat.PedScript.PedState.BlastEffectRoutine.ScaleVector7 (Combat/PedScript.64.cs:154); called at Combat/PedScript.70.cs:65 and 4 more.
                internal static Vector3 ScaleVector11(Vector3 vector, float factor)
                {
                    return vector * factor;
                }

                // Same helper as Combat.PedScript.PedState.BlastEffectRoutine.GetOffsetFromWorld (Combat/PedScript.64.cs:149); called at Combat/PedScript.70.cs:65 and 1 more.
                internal static Vector3 GetOffsetFromWorld(object entity, Vector3 worldCoords)
                {
                    return ((Entity)entity).GetOffsetFromWorldCoords(worldCoords);
                }

                // Same as Combat.PedScript.PedState.DashTracker.ResetPunch (Combat/PedScript.71.cs:310).
                internal static void FinishTask(object state) => ((PedState)state).UpdateBlend2();

                // Same helper as Combat.PedScript.PedState.BlastEffectRoutine.NormalizeVector9 (Combat/PedScript.64.cs:134); called at Combat/PedScript.70.cs:88 and 2 more.
                internal static Vector3 NormalizeVector12(Vector3 vector)
                {
                    return Vector3.Normalize(vector);
                }

                // Same helper as Combat.PedScript.PedState.BlastEffectRoutine.GetPosition3 (Combat/PedScript.64.cs:109); called at Combat/PedScript.70.cs:88 and 9 more.
                internal static Vector3 GetPosition8(object entity)
                {
                    return ((Entity)entity).Position;
                }

                // The rotation that looks along a direction (as DashTracker's stage 2 turns its attacker).
                internal static GTA.Math.Vector3 ProjectVector(GTA.Math.Vector3 direction, double roll) => Engine.NativeCalls.DirectionToRotation(direction, roll);

                // Same helper as Combat.PedScript.PedState.TaskBase.Subtract (Combat/PedScript.52.cs:451); called at Combat/PedScript.70.cs:92 and 3 more.
                internal static Vector3 Subtract3(Vector3 left, Vector3 right)
                {
                    return left - right;
                }

                // Same helper as Combat.PedScript.AvoidanceState.GetRotation (Combat/PedScript.75.cs:132); called at Combat/PedScript.70.cs:100.
                internal static GTA.Math.Vector3 GetRotation(object entity
                ) => ((Entity)entity).Rotation;

                // Same as Combat.PedScript.PedState.DashTracker.ApplyEffect (Combat/PedScript.71.cs:319): the clip's play rate.
                internal static void BindPedTask(object entity, object dictionary, object animation, double speed) => Engine.NativeCalls.SetAnimSpeed(entity, dictionary, animation, speed);

                // Same helper as Combat.PedScript.PedState.AttachmentController.GetElapsed (Combat/PedScript.58.cs:413); called at Combat/PedScript.70.cs:160.
                internal static double GetElapsed(object state)
                {
                    return ((PedState)state).GetScale();
                }

                // Same as Combat.PedScript.PedState.DashTracker.TryCancel (Combat/PedScript.71.cs:355).
                internal static bool CanContinue(object state) => ((PedState)state).TryStopEffect();

                // Same as Combat.PedScript.PedState.DashTracker.IsBusy (Combat/PedScript.71.cs:325); called at Combat/PedScript.70.cs:156.
                internal static bool CheckState(object state) => ((PedState)state).TryPlayAnim();

                // Same helper as Combat.PedScript.PedState.FlightStateMachine.ToVector (Combat/FlightStateMachine.cs:352); called at Combat/PedScript.70.cs:178 and 1 more.
                internal static Vector3 ToVector(double o)
                {
                    return Engine.NativeCalls.DirectionFromHeading(o);
                }

                // Same helper as Combat.PedScript.PedState.ApproachBehavior.GetHeading (Combat/PedState.ApproachBehavior.cs:361); called at Combat/PedScript.70.cs:178.
                internal static float GetHeading(object entity)
                {
                    return ((Entity)entity).Heading;
                }

                // Same as Combat.PedScript.PedState.DashTracker.SetTargetEntity (Combat/PedScript.71.cs:343).
                internal static void AssignTarget(object state, object entity, bool flag) => ((PedState)state).ApplyHit((Entity)entity, flag);

                // Puts the clip at a phase (as stages 11 and 12 do with SetAnimTime).
                internal static void SetNativeLink(object entity, object dictionary, object animation, double phase) => Engine.NativeCalls.SetAnimTime(entity, dictionary, animation, phase);

                // Same helper as App.MediaPlayer.Actions.BodyParts.PartTask.EntityExists (App/MediaPlayer.10.cs:287); called at Combat/PedScript.70.cs:288 and 1 more.
                internal static bool EntityExists(object entity)
                {
                    return Engine.NativeCalls.ecz(entity);
                }

                // The impact shake of stage 4 (Engine.NativeCalls.ShakeCamera), for the slam.
                internal static void CheckNative(int kind, double strength, GTA.Math.Vector3 position) => Engine.NativeCalls.ShakeCamera(kind, strength, position);

                // Same helper as Combat.PedScript.PedState.AttackContext.ResetSession (Combat/PedScript.60.cs:308); called at Combat/PedScript.69.cs:314.
                internal static void ResetSession()
                {
                    ScriptHost.Bootstrap.Initialize();
                }
            }
        }
    }
}
