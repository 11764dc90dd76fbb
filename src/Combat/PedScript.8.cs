using System;
using GTA;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Combat
{
    public partial class PedScript : GTA.Script
    {
        private void SyncGrabState(bool refresh)
        {
            // The target flag is cleared even when no refresh is asked for.
            hasTarget = false;
            if (!refresh)
            {
                return;
            }
            UpdateSpawnState();
            ((Trainer.MenuScreen)ReadCurrentValue(((PedState)activeWrapper).Menu)).RefreshSelection();
            ((Trainer.MenuScreen)ReadCurrentValue(((PedState)activeWrapper).Menu)).OpenedAt = GetCurrentTime();
            // The config runs only when the active grab shares its spawn prefix with the active
            // wrapper, compared case-sensitively.
            bool samePrefix = activeGrab != null
                && CompareStrings(((SpawnMod.ScriptMain.SpawnEntry)((PedState)activeGrab).Source).Prefix, ((SpawnMod.ScriptMain.SpawnEntry)((PedState)activeWrapper).Source).Prefix, false) == 0;
            if (samePrefix)
            {
                RunSecond(((PedState)activeGrab).Config);
            }
        }

        private void ReleaseTrackedVehicles(bool refresh)
        {
            try
            {
                // The walk runs backwards because entries are removed at the current index, and
                // lower indices stay valid after each removal. An empty list gives last = -1, and
                // the loop body never runs.
                int last = checked(displayRecords.Count - 1);
                for (int index = last; index >= 0; index = checked(index - 1))
                {
                    bool active = !((PedState)displayRecords[index].Agent).IsDisabled;
                    if (!active)
                    {
                        continue;
                    }
                    try
                    {
                        // The ragdoll comes first, then the spawnable is released, and the ped is
                        // killed only if CheckState still passes. The order leaves the body limp
                        // before it drops out of tracking.
                        Engine.NativeCalls.SetToRagdoll(((PedState)displayRecords[index].Agent).Target, 1000, 1000, Engine.NativeCalls.TRagdollType.Default, true, true, false);
                        RemoveSpawnable(displayRecords[index]);
                        if (CheckState(((PedState)displayRecords[index].Agent).Target))
                        {
                            KillPed(((PedState)displayRecords[index].Agent).Target);
                        }
                        RemoveSpawnableAt(displayRecords, index);
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        ProjectData.ClearProjectError();
                    }
                }
            }
            catch (Exception ex)
            {
                SetProjectError(ex);
                ClearProjectError();
            }
        }

        private void PruneTrackedVehicles(bool refresh)
        {
            try
            {
                // This mirrors the loop above but removes only disabled entries and leaves active
                // ones tracked.
                int last = checked(GetSpawnableCount(displayRecords) - 1);
                for (int index = last; index >= 0; index = checked(index - 1))
                {
                    try
                    {
                        bool disabled = ((PedState)displayRecords[index].Agent).IsDisabled;
                        if (!disabled)
                        {
                            continue;
                        }
                        Engine.NativeCalls.SetToRagdoll(((PedState)displayRecords[index].Agent).Target, 1000, 1000, Engine.NativeCalls.TRagdollType.Default, true, true, false);
                        RemoveSpawnable(displayRecords[index]);
                        if (CheckState(((PedState)displayRecords[index].Agent).Target))
                        {
                            KillPed(((PedState)displayRecords[index].Agent).Target);
                        }
                        displayRecords.RemoveAt(index);
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        ClearProjectError();
                    }
                }
            }
            catch (Exception ex)
            {
                SetProjectError(ex);
                ClearProjectError();
            }
        }

        /// <summary>
        /// Returns true only while both cooldown windows are still open. If neither delay nor check
        /// is enabled, if the grab has any resolved targets, or if the script is not armed, it
        /// returns false. It also returns false once cooldownMs has passed since cooldownStart or
        /// since lastCheck. Example: with cooldownMs 500, a start 200 ms ago and a last check 600
        /// ms ago, the result is false.
        /// </summary>
        private bool IsCooldownElapsed()
        {
            if (!delayEnabled && !checkEnabled)
            {
                return false;
            }
            // activeGrab is cast here without a null test, so callers must have a grab set before
            // calling.
            if (GetControllerLogCount(((PedState)activeGrab).ResolvedTargets) != 0)
            {
                return false;
            }
            if (!isArmed)
            {
                return false;
            }
            DateTime now = GetCurrentTime();
            TimeSpan elapsed = now.Subtract(cooldownStart);
            if (elapsed.TotalMilliseconds >= cooldownMs)
            {
                return false;
            }
            now = DateAndTime.Now;
            elapsed = now.Subtract(lastCheck);
            return elapsed.TotalMilliseconds < cooldownMs;
        }

        private void UpdateJumpForce()
        {
            Vehicle vehicle = null;
            Vehicle current = (Vehicle)GetPedVehicle(PlayerCharacter(LocalPlayer()));
            bool inTrain = CheckState(current) && ModelOf(current).IsTrain;
            if (!inTrain)
            {
                isLaunched = false;
                return;
            }
            vehicle = current;
            // The train's current speed is captured once on entering the train, so the forced
            // speed starts from what the train was already doing. Leaving the train clears
            // isLaunched, so the next boarding captures it again.
            if (!isLaunched)
            {
                isLaunched = true;
                forceLevel = GetVehicleSpeed(vehicle);
            }
            // The stored forceLevel is pushed to the vehicle every frame, which keeps the train at
            // that speed.
            Function.Call(unchecked((Hash)(-6193635740946557213L)), new InputArgument[] { (InputArgument)ToVehicleInputArgument(current), forceLevel });
            // A threshold of zero or less turns the limit off. The check uses the magnitude, so
            // high speed in reverse also throws the player off.
            bool exceeded = forceThreshold > 0 && GetAbsoluteValue(forceLevel) > forceThreshold;
            if (exceeded)
            {
                ClearAllTasks(((Ped)PlayerCharacter(Game.Player)).Task);
                WarpOutOfVehicle2(TaskOf(PlayerCharacter(Game.Player)), vehicle);
                // The wait gives the warp out of the vehicle time to take effect before the player
                // is attached.
                WaitFrames(200);
                ((Engine.NativeCalls.EffectHost)ragdollService).AttachToVehicle(vehicle, ((Player)LocalPlayer()).Character, true, false);
                return;
            }
            if (activeGrab == null)
            {
                // With no grab, a speed above 50 decays by 10% each frame. Example: 60 becomes 54,
                // then 48.6, and it stops decaying once it is at or below 50.
                if (forceLevel > 50d)
                {
                    forceLevel *= 0.9;
                }
                return;
            }
            if (Engine.NativeCalls.IsControlJustPressed(Engine.NativeCalls.controls.INPUT_MOVE_UP_ONLY))
            {
                forceLevel += 0.2;
                if (forceLevel < 0d)
                {
                    forceLevel += 0.2;
                }
            }
            else if (IsControlPressed(Engine.NativeCalls.controls.INPUT_MOVE_DOWN_ONLY))
            {
                // Braking acts on every held frame, and it takes a double step while the speed is
                // still forward.
                forceLevel -= 0.2;
                if (forceLevel > 0d)
                {
                    forceLevel -= 0.2;
                }
            }
            else if (IsControlPressed(Engine.NativeCalls.controls.INPUT_JUMP))
            {
                forceLevel += 5d;
                ((PedState)activeGrab).ApplyEffects(null, 20, true, 1d);
            }
        }

        private void UpdateTimeScale()
        {
            bool activityActive = activeGrab != null && ((PedState.ActivityState)((PedState)activeGrab).Activity).IsActive();
            // While the grab's activity runs, this method does nothing, which also skips the train
            // update.
            if (activityActive)
            {
                return;
            }
            bool slowDown = activeGrab != null
                && ((isArmed && isPaused3) || ((PedState)activeGrab).HasPendingEvent)
                && ((Player)LocalPlayer()).Character.IsAlive
                && wasEnabled;
            if (slowDown)
            {
                isAttached = true;
                SetTimeScale(defaultTimeScale);
            }
            else if (isAttached || (targetTimeScale != 1f && activeGrab != null))
            {
                isAttached = false;
                Game.TimeScale = targetTimeScale;
            }
            UpdateJumpForce();
            if (activeGrab == null)
            {
                return;
            }
            if (!IsAlive(PlayerCharacter(LocalPlayer())))
            {
                return;
            }
            // Each of these early exits skips attack processing and the setting-driven resets for
            // this frame.
            if (Engine.NativeCalls.IsHandleActive(controlHandle))
            {
                return;
            }
            if (hasTarget)
            {
                return;
            }
            if (HasPendingOverlay(anchorObject))
            {
                return;
            }
            ProcessAttackTargets();
            if (ToBool(GetBwValue(cachedSetting)))
            {
                ((PedState)activeGrab).ResetAnchor();
            }
            if (Conversions.ToBoolean(GetBwValue(toggleSetting)))
            {
                ResetControllerState(activeGrab);
            }
            if (ToBool(GetBwValue(flightSetting)))
            {
                ((PedState)activeGrab).UpdateFlightState(false, false);
            }
            if (ToBool(GetBwValue(grabSetting)))
            {
                ((PedState)activeGrab).TryPickup((Entity)((PedState)activeGrab).DefaultAnchor, false);
            }
            if (ToBool(GetBwValue(visionSetting)))
            {
                ((PedState)activeGrab).SetVisionMode(PedState.TVisionMode.normal);
            }
        }

        private void ApplyGrabAnimation(ref PedState state)
        {
            // The selected menu item is matched by its localized text to choose one of three grab
            // animations. No match leaves the current choice unchanged.
            if (Operators.CompareString((string)((Trainer.MenuScreen.MenuItem)ReadCurrent(cameraTarget)).Id, Localization.HashLookup.GetString(2628), false) == 0)
            {
                ((App.MediaPlayer.OptionGroup)state.Menu).FindEntry((string)GetLocalizedText(18108), "", "").value = App.Grabbing.AttachmentController.GrabController.TGrabAnim.oneHand;
            }
            else if (Operators.CompareString((string)((Trainer.MenuScreen.MenuItem)ReadCurrent(cameraTarget)).Id, (string)GetLocalizedText(2686), false) == 0)
            {
                ((App.MediaPlayer.OptionGroup)state.Menu).FindEntry((string)GetLocalizedText(18108), "", "").value = App.Grabbing.AttachmentController.GrabController.TGrabAnim.oneHandOnRightSide;
            }
            else if (CompareStrings(((Trainer.MenuScreen)cameraTarget).GetSelectedItem().Id, Localization.HashLookup.GetString(2740), false) == 0)
            {
                ((App.MediaPlayer.OptionGroup)state.Menu).FindEntry((string)GetLocalizedText(18108), "", "").value = App.Grabbing.AttachmentController.GrabController.TGrabAnim.twoHands;
            }
            // The choice is saved and the activity is checked before the animation is written to
            // the menu and applied.
            SaveSlotData(state.Menu);
            RunActivityCheck(state);
            ((Trainer.MenuScreen.MenuItem)FindItem(ReadCurrentValue(state.Menu), Localization.HashLookup.GetString(14438))).Value = IntToText((int)((ActorData)state.Config).GrabAnimation);
            SetGrabAnimation(((App.Grabbing.AttachmentController)state.Handle).Config, ((ActorData)state.Config).GrabAnimation, ((ActorData)state.Config).IsGrabbing);
            // A grab from the same spawn prefix gets its idle pose reset, and its animation is
            // reapplied so it picks up the new setting.
            bool samePrefix = activeGrab != null
                && CompareStrings(((SpawnMod.ScriptMain.SpawnEntry)((PedState)activeGrab).Source).Prefix, ((SpawnMod.ScriptMain.SpawnEntry)state.Source).Prefix, false) == 0;
            if (samePrefix)
            {
                ((ActorData)((PedState)activeGrab).Config).ResetIdlePose();
                SetGrabAnimation(((App.Grabbing.AttachmentController)((PedState)activeGrab).Handle).Config, ((ActorData)((PedState)activeGrab).Config).GrabAnimation, ((ActorData)((PedState)activeGrab).Config).IsGrabbing);
            }
        }
    }
}
