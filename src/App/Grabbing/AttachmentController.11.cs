using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using GTA;
using GTA.Math;
using Engine;
using Localization;

namespace App.Grabbing
{
    public partial class AttachmentController
    {
        public partial class GrabController
        {
            /// <summary>
            /// Releases only the lift and backup characters. Unlike RunGrabSequence it leaves
            /// grabCount, canGrab and inv untouched.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UpdateGrabPosition(double _multiplier = 1.0)
            {
                // The blend-out is 1.5 scaled by the multiplier; with the default of 1.0 it is 1.5,
                // and with 2.0 it is 3.0.
                if (liftAnim != null)
                {
                    ((NativeCalls.PedAssigner)liftAnim).Stop(GetPlayerPed(), 1.5 * _multiplier);
                }
                // The field is cleared even when it was already null, so after this method neither
                // helper slot holds a character.
                liftAnim = null;

                if (backupGrabber != null)
                {
                    ((NativeCalls.PedAssigner)backupGrabber).Stop(GetPlayerPed(), 1.5 * _multiplier);
                }
                backupGrabber = null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void RunGrabSequence()
            {
                // Zero or negative means nothing is held, so the whole sequence, including the
                // player knockdown, is skipped.
                if (grabCount <= 0)
                {
                    return;
                }

                // The count and flag are reset before any release call, so a second call returns
                // early at the guard instead of repeating the release.
                grabCount = 0;
                canGrab = false;

                // The inv animation is stopped on the target ped, while liftAnim and backupGrabber
                // are stopped on the player. All three use a fixed 2.0 here rather than the
                // multiplier.
                if (inv != null)
                {
                    ((NativeCalls.PedAssigner)inv).Stop(GetTargetPed(), 2.0);
                }
                inv = null;

                if (liftAnim != null)
                {
                    ((NativeCalls.PedAssigner)liftAnim).Stop(GetPlayerPed(), 2.0);
                }
                liftAnim = null;

                if (backupGrabber != null)
                {
                    ((NativeCalls.PedAssigner)backupGrabber).Stop(GetPlayerPed(), 2.0);
                }
                backupGrabber = null;

                if (CanGrabEntity(GetPlayerPed()) && IsEntityAttached(GetPlayerPed()))
                {
                    DetachEntity(GetPlayerPed());
                    // Frees the player only when still attached after the held characters are
                    // released; otherwise the knockdown is skipped. The player then ragdolls for
                    // 1000 in both time arguments.
                    NativeCalls.ecy(GetPlayerPed(), 1000, 1000, (NativeCalls.TRagdollType)(-666), true, true, false);
                }
            }

            /// <summary>
            /// True when no controller is stored in Registry; GetActiveInstance casts that same
            /// field.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsNoActiveInstance() => Registry == null;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static GrabController GetActiveInstance() => (GrabController)Registry;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static DateTime GetCurrentTime()
            {
                return DateAndTime.Now;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 GetEntityPosition(object entity) => ((Entity)entity).Position;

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
            internal static object GetEntityByHandle(int handle)
            {
                return HashLookup.kgy(handle);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ApplyGrabParameters(int id, object first, object second, object third)
            {
                NativeCalls.efp(id, first, second, third);
            }

            /// <summary>
            /// The force is handed through unchanged to the carrier's own call on the given ped.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ApplyCarrierForce(object carrier, object ped, double force) => ((NativeCalls.PedAssigner)carrier).fzu((Ped)ped, force);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEntityAttachedTo(object entity, object other) => ((Entity)entity).IsAttachedTo((Entity)other);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool CanGrabEntity(object entity)
            {
                return NativeCalls.ecz(entity);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool HasActiveGrab(object controller) => ((AttachmentController)controller).CanAttach();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsGrabbable(object entity)
            {
                return NativeCalls.ecg(entity);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEntityAlive(object entity) => ((Entity)entity).IsAlive;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetPedCanRagdoll(object ped, bool value) => ((Ped)ped).CanRagdoll = value;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ClearPedTasks(object tasks) => ((Tasks)tasks).ClearAllImmediately();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetBoneIndexOf(object ped, Bone bone) => ((Ped)ped).GetBoneIndex(bone);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 AddVectors(Vector3 left, Vector3 right)
            {
                return left + right;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 ScaleVector(Vector3 vector, float scale)
            {
                return vector * scale;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsCarrierHolding(object carrier, object ped) => ((NativeCalls.PedAssigner)carrier).fzp((Ped)ped);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEntityAttached(object entity) => ((Entity)entity).IsAttached();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void DetachEntity(object entity) => ((Entity)entity).Detach();

            /// <summary>
            /// Values start at 1, so the default value 0 of this enum matches no named member.
            /// </summary>
            public enum TGrabAnim
            {
                oneHand = 1,
                twoHands,
                oneHandOnRightSide
            }
        }
    }
}
