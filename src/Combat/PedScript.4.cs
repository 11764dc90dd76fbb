using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Native;
using GTA.Math;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
namespace Combat
{
    public partial class PedScript : Script
    {
        /// <summary>
        /// Converts an unseen ped into a tracked one. A ped already in lostHandles, alertedHandles
        /// or ignoredHandles is never processed twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdatePedBehavior(Ped attacker, Ped ped, bool force = false)
        {
            bool isUnknown = !lostHandles.Contains(HandleOf(ped))
                && !alertedHandles.Contains(((Entity)ped).Handle)
                && !ignoredHandles.Contains(((Entity)ped).Handle);
            if (!isUnknown)
            {
                return;
            }

            // For the player, elapsedTime grows by timeStep on each call and the body runs only
            // once it reaches 1. With force set it runs at once.
            bool isPlayer = AreEqual(ped, PlayerCharacter(LocalPlayer()));
            if (isPlayer)
            {
                elapsedTime = elapsedTime + timeStep;
                if (force)
                {
                    elapsedTime = 1d;
                }

                if (elapsedTime < 1d)
                {
                    return;
                }
            }

            bool isDead = !IsAlive(ped);
            if (isDead)
            {
                // A dead player is never revived here. Only other peds reach the resurrect path.
                if (AreEqual(ped, PlayerCharacter(LocalPlayer())))
                {
                    return;
                }

                OutputArgument boneArgument = new OutputArgument();
                bool hasBone = Function.Call<bool>(Hash.GET_PED_LAST_DAMAGE_BONE, (InputArgument)ToPedInputArgument(ped), boneArgument);
                // A last hit on either head bone puts the ped in ignoredHandles, so it stays dead
                // and later calls return early.
                if (hasBone)
                {
                    Bone lastBone = (Bone)boneArgument.GetResult<int>();
                    // The stored bone is cleared after reading, so an older hit cannot decide a
                    // later check.
                    CallNative(Hash.CLEAR_PED_LAST_DAMAGE_BONE, new InputArgument[] { ToPedInputArgument(ped) });
                    if (lastBone == Bone.IKHead || lastBone == Bone.SkelHead)
                    {
                        ignoredHandles.Add(HandleOf(ped));
                        return;
                    }
                }

                // Health goes back to the maximum and tasks are cleared before the resurrect and
                // revive natives run.
                SetHealth(ped, MaxHealthOf(ped));
                ClearAllTasks(ped.Task);
                // With writhing off, a revived ped cannot drop back into the injured writhe state.
                ped.CanWrithe = false;
                CallNative(Hash.RESURRECT_PED, new InputArgument[] { ped });
                Function.Call(Hash.REVIVE_INJURED_PED, (InputArgument)ToPedInputArgument(ped));
            }

            TrackPed(HandleOf(ped));
            // Adding to alertedHandles ends processing for this ped, since the guard at the top
            // then returns early.
            alertedHandles.Add(HandleOf(ped));
            if (!AreEqual(ped, PlayerCharacter(LocalPlayer())))
            {
                SetBlockPermanentEvents(ped, true);
                RefreshState(ped);
            }

            DrunkAnimator task = new DrunkAnimator(this, new PedState(this, ped, (SpawnMod.ScriptMain.SpawnEntry)worldState, (App.MediaPlayer.Squad)pedFactory, (Engine.NativeCalls.ActionBinding)blipStyle));
            activeTasks.Add(task);
            // An active context (the player's) becomes activeGrab and activeTarget, replacing any
            // earlier one, and one of the active entries.
            if (((PedState)task.Context).IsActive)
            {
                activeGrab = task.Context;
                activeTarget = task;
                activeEntries.Add((PedState)task.Context);
            }

            RefreshOverlay(ped);
            // Maximum health is searchRadius + 100 and current health is searchRadius. With 200,
            // that gives 300 and 200. The checked sum throws on int overflow.
            SetMaxHealth(ped, checked(searchRadius + 100));
            SetHealth(ped, searchRadius);
            if (Engine.NativeCalls.ecz(attacker))
            {
                // The strike is credited to attacker and runs from 2 units below the ped to 100
                // units below it.
                Engine.NativeCalls.elm(AddVectors(EntityPosition(ped), ScaleVector(WorldDownVector(), 2f)), AddVectors(EntityPosition(ped), Vector3.WorldDown * 100f), attacker, 1, 100d, damageLevel, true, true, false, true);
            }

            // frameCounter counts each ped processed, and checked arithmetic makes it throw on
            // long overflow.
            frameCounter = checked(frameCounter + 1L);
            Engine.NativeCalls.emr(ConcatFour(GetLocalizedText(16830), Conversions.ToString(EntryCount(activeTasks)), GetLocalizedText(16872), LongToText(frameCounter)), true, true, true, "", 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TrackPed(int handle)
        {
            bool isNew = !lostHandles.Contains(handle);
            if (isNew)
            {
                lostHandles.Add(handle);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UntrackPed(int handle)
        {
            bool isTracked = lostHandles.Contains(handle);
            if (isTracked)
            {
                lostHandles.Remove(handle);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object IsPedTracked(Entity entity)
        {
            object result = lostHandles.Contains(HandleOf(entity));
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TrackVehicle(int handle)
        {
            bool isNew = !recentHandles.Contains(handle);
            if (isNew)
            {
                recentHandles.Add(handle);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UntrackVehicle(int handle)
        {
            bool isTracked = recentHandles.Contains(handle);
            if (isTracked)
            {
                recentHandles.Remove(handle);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object EvaluateTarget(DrunkAnimator animator, Entity entity)
        {
            object result;
            bool isValid;
            if (recentHandles.Contains(HandleOf(entity)))
            {
                isValid = !AreEqual(entity, animator.Target2);
            }
            else
            {
                isValid = false;
            }

            result = isValid;
            return result;
        }
    }
}
