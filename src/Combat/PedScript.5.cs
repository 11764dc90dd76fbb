using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using GTA;
using Trainer;

namespace Combat
{
    public partial class PedScript : GTA.Script
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnScriptTick(object sender, EventArgs e)
        {
            if (!WriteStatusLog())
            {
                return;
            }

            ProcessPendingActions();
            SpawnCrowd();
            ProcessFrame();

            bool controlHeld = ToBool(GetBwValue(promptResult)) && IsKeyPressed(Keys.ControlKey);
            if (controlHeld)
            {
                ManagePlayerPed();
            }

            if (isPaused2)
            {
                return;
            }

            InitializeState();

            if (HasPendingOverlay(anchorObject))
            {
                overlayShown = true;
            }
            else if (overlayShown)
            {
                overlayShown = false;
                if (activeWrapper != null)
                {
                    CancelTask(ReadCurrentValue(((PedState)activeWrapper).Menu));
                    ((MenuScreen)ReadCurrentValue(((PedState)activeWrapper).Menu)).OpenedAt = DateAndTime.Now;
                }
                if (activeGrab != null)
                {
                    FinishItem(activeGrab);
                }
            }

            if (isActive2)
            {
                bool menusClosed = !((MenuScreen)activeHandler).ShouldRefresh
                    && (activeWrapper == null || !((MenuScreen)ReadCurrentValue(((PedState)activeWrapper).Menu)).ShouldRefresh)
                    && !hasTarget
                    && !((MenuScreen)cameraTarget).ShouldRefresh
                    && !((MenuScreen)cameraBlip).ShouldRefresh
                    && !HasPendingOverlay(anchorObject);
                if (menusClosed)
                {
                    isActive2 = false;
                    if (activeWrapper != null)
                    {
                        // remove() clears Target, so the preview ped is taken first.
                        object preview = ((PedState)activeWrapper).Target;
                        RemoveItem(activeWrapper);
                        ((GTA.Entity)preview).Delete();
                        activeWrapper = null;
                    }
                }
            }

            if (activeWrapper != null)
            {
                if (((MenuScreen)ReadCurrentValue(((PedState)activeWrapper).Menu)).ShouldRefresh)
                {
                    menuWasOpen = true;
                }
                else if (menuWasOpen)
                {
                    bool menusClosed = !((MenuScreen)activeHandler).ShouldRefresh
                        && !hasTarget
                        && !((MenuScreen)cameraTarget).ShouldRefresh
                        && !((MenuScreen)cameraBlip).ShouldRefresh
                        && !HasPendingOverlay(anchorObject);
                    if (menusClosed)
                    {
                        menuWasOpen = false;
                        object preview = ((PedState)activeWrapper).Target;
                        RemoveItem(activeWrapper);
                        DeleteEntity(preview);
                        activeWrapper = null;
                    }
                }
            }

            if (activeWrapper != null)
            {
                if (CompareStrings(((MenuScreen.MenuItem)ReadCurrent(ReadCurrentValue(((PedState)activeWrapper).Menu))).Id, GetLocalizedText(15596), false) == 0)
                {
                    ((PedState)activeWrapper).FlightState = PedState.TForcedFlightState.hyper;
                }
                else if (CompareStrings(((MenuScreen.MenuItem)ReadCurrent(ReadCurrentValue(((PedState)activeWrapper).Menu))).Id, GetLocalizedText(15246), false) == 0)
                {
                    ((PedState)activeWrapper).FlightState = PedState.TForcedFlightState.fast;
                    SetRotation(((PedState)activeWrapper).Target, default(GTA.Math.Vector3));
                }
                else if (CompareStrings(((MenuScreen.MenuItem)ReadCurrent(ReadCurrentValue(((PedState)activeWrapper).Menu))).Id, GetLocalizedText(14990), false) == 0)
                {
                    ((PedState)activeWrapper).FlightState = PedState.TForcedFlightState.slow;
                }
                else if (CompareStrings(((MenuScreen)ReadCurrentValue(((PedState)activeWrapper).Menu)).GetSelectedItem().Id, GetLocalizedText(14678), false) == 0)
                {
                    ((PedState)activeWrapper).FlightState = PedState.TForcedFlightState.idle;
                }
                else
                {
                    ((PedState)activeWrapper).FlightState = PedState.TForcedFlightState.none;
                }

                SetFreeze(((PedState)activeWrapper).Target, true);
                ((PedState)activeWrapper).UpdateSegments();
                if (!((PedState)activeWrapper).IsEnabled && ((PedState)activeWrapper).IsAirborne)
                {
                    ((PedState)activeWrapper).EnablePathing();
                }
            }

            for (int index = CountSlots(playerRecords) - 1; index >= 0; index--)
            {
                try
                {
                    playerRecords[index].UpdateRagdollState();
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    InvokeTaskStep(playerRecords[index]);
                    RemoveTaskAt(playerRecords, index);
                    ClearProjectError();
                }
            }

            for (int index = GetTaskCount(bleedEffects) - 1; index >= 0; index--)
            {
                try
                {
                    ProcessJobStep(bleedEffects[index]);
                }
                catch (Exception ex)
                {
                    SetProjectError(ex);
                    bleedEffects.RemoveAt(index);
                    ClearProjectError();
                }
            }

            for (int index = GetActionCount(controllerEvents) - 1; index >= 0; index--)
            {
                try
                {
                    RunControllerEvent(controllerEvents[index]);
                }
                catch (Exception ex)
                {
                    SetProjectError(ex);
                    RemoveActionAt(controllerEvents, index);
                    ClearProjectError();
                }
            }

            for (int index = blipRecords.Count - 1; index >= 0; index--)
            {
                try
                {
                    ExecuteActionItem(blipRecords[index]);
                }
                catch (Exception ex)
                {
                    SetProjectError(ex);
                    blipRecords.RemoveAt(index);
                    ProjectData.ClearProjectError();
                }
            }

            for (int index = spawnRecords.Count - 1; index >= 0; index--)
            {
                try
                {
                    ApplyPropSpawnFirst(spawnRecords[index]);
                }
                catch (Exception ex)
                {
                    SetProjectError(ex);
                    ApplyPropSpawnSecond(spawnRecords[index]);
                    RemovePropSpawnAt(spawnRecords, index);
                    ClearProjectError();
                }
            }

            for (int index = GetScheduledCount(zoneRecords) - 1; index >= 0; index--)
            {
                try
                {
                    RunScheduledTask(zoneRecords[index]);
                }
                catch (Exception ex)
                {
                    SetProjectError(ex);
                    zoneRecords.RemoveAt(index);
                    ClearProjectError();
                }
            }

            ((App.MediaPlayer.Actions)overlayConfig).IsCompleted = EntryCount(activeTasks) > 0;
            UpdateOverlay();
            ExecuteSessionState(pedFactory);

            int interval = base.Interval;
            int step = Engine.NativeCalls.AdjustInterval(ref interval);
            SetInterval(this, interval);
            slotIndex = checked((short)step);

            SetVehicleFlag(currentEntity, HasPlayerData());
            ExecuteProfileSlot(menuHost);
            inputActive = Engine.NativeCalls.IsInputActive();
            ((App.MediaPlayer.Actions)overlayConfig).IsCompleted = EntryCount(activeTasks) > 0;
            if (inputActive)
            {
                if (Engine.NativeCalls.IsConfirmPressed())
                {
                    UpdateSpawnState();
                }
                else if (IsSessionReady())
                {
                    HandleKeyPress(Keys.Return);
                }
            }

            RunScanRecord(SelectedTarget);
            ((MenuScreen)cameraTarget).OnTick();
            ((MenuScreen)cameraBlip).OnTick();
            RunScanRecord(ReadCurrentValue(secondaryHandler));

            if (activeController != null)
            {
                RunSceneRoot(activeController);
                if (((Engine.NativeCalls.KeyboardHandler)activeController).IsPressed())
                {
                    wasPressed = true;
                    bool quickPress = activeGrab != null && ((Engine.NativeCalls.KeyboardHandler)activeController).GetHoldTime() < 200d;
                    if (quickPress)
                    {
                        if (IsControllerReady(activeGrab))
                        {
                            ((PedState)activeGrab).Cleanup();
                        }
                        // A quick press restarts the charge ComputeRatio measures; a longer hold
                        // lets it grow.
                        ((PedState)activeGrab).LastUpdate5 = GetCurrentTime();
                    }
                }
                else if (wasPressed)
                {
                    wasPressed = false;
                    if (activeGrab != null)
                    {
                        ExecuteControllerStep(activeGrab);
                    }
                }
            }

            if (anchorObject != null)
            {
                RunZoneHandler(anchorObject);
            }

            if (isLocked)
            {
                if (activeHandler != null)
                {
                    RunScanRecord(activeHandler);
                }
                if (pendingEntity != null)
                {
                    ((MenuScreen)pendingEntity).OnTick();
                }
            }

            bool stop = !isEnabled || ToBool(((App.MediaPlayer.Actions)overlayConfig).Run2(false, false, false));
            if (stop)
            {
                return;
            }

            if (globalCounter % 100 == 0 && keepRunning && CountItems(activeEntries) > 0)
            {
                ShowHelpText();
            }

            try
            {
                UpdateTimeScale();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Engine.NativeCalls.ShowNotification(Conversions.ToString(ConcatenateObjects(GetLocalizedText(16908), ResolveObject(ex))), 3000);
                Engine.NativeCalls.WriteLog(ConvertToText(ConcatenateObjects(GetLocalizedText(16908), Engine.NativeCalls.DescribeException(ex))), true, true, true, "", 0);
                ClearProjectError();
            }

            try
            {
                DrawStatusBars();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Engine.NativeCalls.ShowNotification(Conversions.ToString(ConcatenateObjects(Localization.HashLookup.GetText(16974), Engine.NativeCalls.DescribeException(ex))), 3000);
                Engine.NativeCalls.WriteLog(ConvertToText(Operators.ConcatenateObject(Localization.HashLookup.GetText(16974), ResolveObject(ex))), true, true, true, "", 0);
                ClearProjectError();
            }

            UpdateNearbyPeds();

            bool playerDead = IsEntityDead(PlayerCharacter(LocalPlayer()));
            if (playerWasDead && !playerDead)
            {
                if (activeTarget != null)
                {
                    RemoveStaleItems(((GTA.Player)LocalPlayer()).Character);
                }
                if (releaseOnRespawn)
                {
                    ReleaseTrackedVehicles(true);
                }
                if (pruneOnRespawn)
                {
                    PruneTrackedVehicles(true);
                }
            }
            playerWasDead = playerDead;

            controlHandle = null;
            ApplyVolume();
            Engine.NativeCalls.UpdateBlips(scriptBlips);
            RunEffectHost(ragdollService);

            globalCounter = checked((short)(globalCounter + slotIndex));
            if (globalCounter > 1000)
            {
                globalCounter = 0;
            }
        }
    }
}
