// Members that src uses on Combat.PedScript.PedState.ArcCamera but that no file of it declared (notes: gaps.md, part B).
// A "TODO(combat)" member has a placeholder body or is a plain field nothing sets yet; an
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

                // TODO(combat) placeholder; used at Combat/PedScript.70.cs:41 and 6 more
                internal void SetTaskUpdate(Combat.PedScript.PedState.ArcCamera p0, bool p1) { throw new System.NotImplementedException(); }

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

                // TODO(combat) placeholder; used at Combat/PedScript.70.cs:66 and 1 more
                internal void FinishTask(object p0) { throw new System.NotImplementedException(); }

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

                // TODO(combat) placeholder; used at Combat/PedScript.70.cs:92
                internal GTA.Math.Vector3 ProjectVector(object p0, double p1) { throw new System.NotImplementedException(); }

                // Same helper as Combat.PedScript.PedState.TaskBase.Subtract (Combat/PedScript.52.cs:451); called at Combat/PedScript.70.cs:92 and 3 more.
                internal static Vector3 Subtract3(Vector3 left, Vector3 right)
                {
                    return left - right;
                }

                // Same helper as Combat.PedScript.AvoidanceState.GetRotation (Combat/PedScript.75.cs:132); called at Combat/PedScript.70.cs:100.
                internal static GTA.Math.Vector3 GetRotation(object entity
                ) => ((Entity)entity).Rotation;

                // TODO(combat) placeholder; used at Combat/PedScript.70.cs:141 and 8 more
                internal void BindPedTask(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }

                // Same helper as Combat.PedScript.PedState.AttachmentController.GetElapsed (Combat/PedScript.58.cs:413); called at Combat/PedScript.70.cs:160.
                internal static double GetElapsed(object state)
                {
                    return ((PedState)state).GetScale();
                }

                // TODO(combat) placeholder; used at Combat/PedScript.70.cs:171 and 2 more
                internal void CanContinue(object p0) { throw new System.NotImplementedException(); }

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

                // TODO(combat) placeholder; used at Combat/PedScript.70.cs:199 and 1 more
                internal void AssignTarget(object p0, object p1, bool p2) { throw new System.NotImplementedException(); }

                // TODO(combat) placeholder; used at Combat/PedScript.70.cs:278 and 1 more
                internal void SetNativeLink(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }

                // Same helper as App.MediaPlayer.Actions.BodyParts.PartTask.EntityExists (App/MediaPlayer.10.cs:287); called at Combat/PedScript.70.cs:288 and 1 more.
                internal static bool EntityExists(object entity)
                {
                    return Engine.NativeCalls.ecz(entity);
                }

                // TODO(combat) placeholder; used at Combat/PedScript.70.cs:392
                internal void CheckNative(int p0, double p1, object p2) { throw new System.NotImplementedException(); }

                // Same helper as Combat.PedScript.PedState.AttackContext.ResetSession (Combat/PedScript.60.cs:308); called at Combat/PedScript.69.cs:314.
                internal static void ResetSession()
                {
                    ScriptHost.Bootstrap.Initialize();
                }
            }
        }
    }
}
