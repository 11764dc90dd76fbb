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
            // Tears the animator down: the ped goes back to the relationship group it had before it
            // was taken over (kept in Argument), its state is removed and it leaves lostHandles
            // (UntrackPed), so that UpdatePedBehavior may take it again.
            internal void remove()
            {
                if (IsValidEntity(((PedState)Context).Target))
                {
                    CallNative(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, new GTA.Native.InputArgument[] { GetPed(), Argument });
                }
                ((PedState)Context).remove();
                ((PedScript)Target).UntrackPed(PedHandle);
            }

            // The start hook the constructor runs first (ScriptHost.Bootstrap).
            internal static void ResetStateCache()
            {
                ScriptHost.Bootstrap.kjx();
            }

            internal static int GetRelationshipGroup(GTA.Ped ped) => ped.RelationshipGroup;

            // A victim that is let go (or the ped itself once taken over) is no longer claimed.
            internal static void SetOwnerHandle(object owner, int handle) => ((PedScript)owner).UntrackVehicle(handle);

            internal static int GetHandle(object entity) => ((Entity)entity).Handle;

            internal static DateTime GetNow()
            {
                return Microsoft.VisualBasic.DateAndTime.Now;
            }

            internal static bool IsEnteringVehicle(object ped) => ((GTA.Ped)ped).IsGettingIntoAVehicle;

            internal static bool IsGettingUpPed(object ped) => ((GTA.Ped)ped).IsGettingUp;

            // The per-tick step of the ped's powers.
            internal static void TickController(object state) => ((PedState)state).UpdateSegments();

            internal static int GetMaxHealth(object ped) => ((GTA.Ped)ped).MaxHealth;

            internal static object GetTask(object ped)
            {
                return ((Ped)ped).Task;
            }

            internal static GTA.Math.Vector3 NormalizeVector(GTA.Math.Vector3 vector) {
                return GTA.Math.Vector3.Normalize(vector);
            }

            // Whether the entity exists.
            internal static bool IsValidEntity(object entity)
            {
                return Engine.NativeCalls.ecz(entity);
            }

            // Whether the ped is already converted (PedScript.IsPedTracked).
            internal static object CallToEntity(object owner, object entity) => ((PedScript)owner).IsPedTracked((Entity)entity);

            internal static bool HasLoadedState(object entity) => Engine.NativeCalls.EntityExists(entity);

            // Whether another animator has claimed the ped (PedScript.EvaluateTarget).
            internal static object InvokeTransition(object owner, Combat.PedScript.DrunkAnimator animator, GTA.Ped ped) => ((PedScript)owner).EvaluateTarget(animator, ped);

            // Claims the victim for this animator.
            internal static void SetTransition(object owner, int handle) => ((PedScript)owner).TrackVehicle(handle);

            internal static GTA.Native.InputArgument DoubleToInputArgument(double value)
            {
                return (GTA.Native.InputArgument)value;
            }

            internal static GTA.Native.InputArgument IntToInputArgument(int value)
            {
                return (GTA.Native.InputArgument)value;
            }

            internal static object GetCurrentVehicle(object ped) => ((Ped)ped).CurrentVehicle;

            // The ped attacks its DefaultAnchor.
            internal static void CallBnv(object state) => ((PedState)state).ApplyEffects2();

            // Screen position of a world point; (-1, -1) when it is off screen.
            internal static GTA.Math.Vector2 WorldToScreen(GTA.Math.Vector3 position)
            {
                OutputArgument x = new OutputArgument();
                OutputArgument y = new OutputArgument();
                Function.Call(Hash._WORLD3D_TO_SCREEN2D, position.X, position.Y, position.Z, x, y);
                return new GTA.Math.Vector2(x.GetResult<float>(), y.GetResult<float>());
            }

            // Ends the start-up phase; the ped then rests a second (endedAt) before it hunts.
            internal void RestorePedControl()
            {
                State = 0;
                endedAt = GetNow();
            }

            internal static double NextRandomDouble(object random)
            {
              return ((Random) random).NextDouble();
            }

            internal static Boolean IsRagdoll(Object ped) => ((Ped) ped).IsRagdoll;

            // The start-up animations (chosen once, run each pass while the ped is on its feet):
            // Drunk totters from side to side: each pass sets its sideways speed anew, up to
            // drunkFactor units per second.
            internal void UpdateRagdollLoop()
            {
                GetPed().Velocity = GetPed().RightVector * (float)((NextRandomDouble(PedScript.randomSource) * 2d - 1d) * drunkFactor) + new GTA.Math.Vector3(0f, 0f, GetPed().Velocity.Z);
            }

            // VeryDrunk goes down and tries to stand up again.
            internal void UpdateRecoveryLoop()
            {
                Engine.NativeCalls.SetRagdoll(GetPed(), 500, 500, Engine.NativeCalls.TRagdollType.try_toStand, true, true, false);
            }

            // runAndFall runs ahead for the first half of the start-up phase, then falls.
            internal void UpdateFallLoop()
            {
                if (GetNow().Subtract(StateStart).TotalMilliseconds < 250d + 250d * drunkFactor)
                {
                    GetPed().Velocity = GetPed().ForwardVector * 5f + new GTA.Math.Vector3(0f, 0f, GetPed().Velocity.Z);
                }
                else
                {
                    Engine.NativeCalls.SetRagdoll(GetPed(), 1000, 1000, Engine.NativeCalls.TRagdollType.Normal, true, true, false);
                }
            }
        }
    }
}
