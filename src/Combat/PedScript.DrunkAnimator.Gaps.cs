// Members that src uses on Combat.PedScript.DrunkAnimator but that no file of it declared (notes: gaps.md, part B).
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
        partial class DrunkAnimator
        {
            // TODO(combat) placeholder; used at Combat/PedScript.3.cs:264
            internal void Remove() { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.10.cs:256
            internal void remove() { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.14.cs:118
            internal void ResetStateCache() { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.14.cs:135
            internal int GetRelationshipGroup(GTA.Ped p0) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.14.cs:138 and 2 more
            internal void SetOwnerHandle(object p0, int p1) { throw new System.NotImplementedException(); }

            // Same helper as Combat.PedScript.AvoidanceState.GetHandle (Combat/PedScript.75.cs:200); called at Combat/PedScript.14.cs:138 and 2 more.
            internal static int GetHandle(object entity) => ((Entity)entity).Handle;

            // TODO(combat) placeholder; used at Combat/PedScript.14.cs:139
            internal object GetWeapons(GTA.Ped p0) { throw new System.NotImplementedException(); }

            // Same helper as Combat.PedScript.PedState.DashTracker.GetNow (Combat/PedScript.71.cs:267); called at Combat/PedScript.15.cs:31 and 15 more.
            internal static DateTime GetNow()
            {
                return Microsoft.VisualBasic.DateAndTime.Now;
            }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:56
            internal bool IsEnteringVehicle(object p0) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:61
            internal bool IsGettingUpPed(object p0) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:68
            internal void TickController(object p0) { throw new System.NotImplementedException(); }

            // Same helper as Combat.PedScript.ActionHelper.GetMaxHealth (Combat/PedScript.19.cs:359); called at Combat/PedScript.15.cs:87.
            internal static int GetMaxHealth(object ped) => ((GTA.Ped)ped).MaxHealth;

            // Same helper as Combat.PedScript.PedState.TaskBase.GetTask (Combat/PedScript.52.cs:427); called at Combat/PedScript.15.cs:106.
            internal static object GetTask(object ped)
            {
                return ((Ped)ped).Task;
            }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:119
            internal GTA.RaycastResult RaycastCapsule(object p0, GTA.Math.Vector3 p1, float p2, GTA.IntersectOptions p3) { throw new System.NotImplementedException(); }

            // Same helper as Combat.PedScript.AvoidanceState.NormalizeVector (Combat/PedScript.75.cs:208); called at Combat/PedScript.15.cs:119.
            internal static GTA.Math.Vector3 NormalizeVector(GTA.Math.Vector3 vector) {
                return GTA.Math.Vector3.Normalize(vector);
            }

            // Same helper as Combat.PedScript.PedState.PedChaseTask.IsValidEntity (Combat/n.p.u.5d.cs:231); called at Combat/PedScript.15.cs:120 and 1 more.
            internal static bool IsValidEntity(object entity)
            {
                return Engine.NativeCalls.ecz(entity);
            }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:120 and 1 more
            internal bool IsAliveEntity(GTA.Entity p0) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:121 and 2 more
            internal object NotObject(object p0) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:121 and 3 more
            internal object CallToEntity(object p0, object p1) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:127 and 3 more
            internal bool HasLoadedState(object p0) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:146
            internal object InvokeTransition(object p0, Combat.PedScript.DrunkAnimator p1, GTA.Ped p2) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:150
            internal void SetTransition(object p0, object p1) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:162 and 1 more
            internal void ClearProjectErrorState() { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:223
            internal GTA.Native.InputArgument DoubleToInputArgument(double p0) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:223 and 1 more
            internal GTA.Native.InputArgument IntToInputArgument(int p0) { throw new System.NotImplementedException(); }

            // Same helper as Combat.PedScript.AvoidanceState.GetCurrentVehicle (Combat/PedScript.75.cs:269); called at Combat/PedScript.15.cs:246 and 1 more.
            internal static object GetCurrentVehicle(object ped) => ((Ped)ped).CurrentVehicle;

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:249 and 1 more
            internal void CallBnv(object p0) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:251
            internal GTA.Math.Vector2 WorldToScreen(object p0) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:277
            internal bool IsOnScreen(GTA.Ped p0) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:279 and 1 more
            internal void RestorePedControl() { throw new System.NotImplementedException(); }

            // Same helper as Combat.PedScript.PedState.AttackContext.NextRandomDouble (Combat/PedScript.61.cs:48); called at Combat/PedScript.15.cs:298.
            internal static double NextRandomDouble(object random)
            {
              return ((Random) random).NextDouble();
            }

            // Same helper as Combat.PedScript.PedState.DashTracker.IsRagdoll (Combat/PedScript.71.cs:273); called at Combat/PedScript.15.cs:313.
            internal static Boolean IsRagdoll(Object ped) => ((Ped) ped).IsRagdoll;

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:324
            internal void UpdateRagdollLoop() { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:327
            internal void UpdateRecoveryLoop() { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.15.cs:330
            internal void UpdateFallLoop() { throw new System.NotImplementedException(); }
        }
    }
}
