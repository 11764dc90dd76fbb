using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App;
using Engine;
using GTA;
using GTA.Math;
using GTA.Native;
using IniFiles;
using Localization;
using Microsoft.VisualBasic.CompilerServices;
using SpawnMod;

namespace Combat
{
    public partial class PedScript : Script
    {
        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            // While isActive is set, every key press is ignored.
            if (isActive)
            {
                return;
            }

            // The active controller gets the key first and returns on handling it, so the overlay
            // and the general handlers below never see that key.
            if (activeController != null && HandleKeyUp(activeController, e))
            {
                if (activeGrab != null)
                {
                    ((PedState)activeGrab).ProcessPressedKeys();
                }
                if (!HandleIdle(activeController))
                {
                    CancelTask(SelectedTarget);
                }
                return;
            }

            // The overlay sees the key only if no controller consumed it.
            if (anchorObject != null && HandleKeyDown(anchorObject, (object)e))
            {
                if (activeGrab != null)
                {
                    BindHandler(((PedState)activeGrab).Context, ((ScriptMain.SpawnEntry)((PedState)activeGrab).Source).Context);
                }
                // Each entry is cleaned up before it is saved to its own source's ini file, so the
                // saved bindings reflect the cleaned state.
                foreach (PedState entry in activeEntries)
                {
                    entry.Cleanup();
                    ((NativeCalls.ActionBinding)entry.Context).Save((IniFile)((ScriptMain.SpawnEntry)entry.Source).Context);
                }
                foreach (AvoidanceState record in displayRecords)
                {
                    record.Tick();
                }
                if (!((NativeCalls.OverlayHandler)anchorObject).IsOpen())
                {
                    CancelTask(((MediaPlayer.OptionGroup)((PedState)activeWrapper).Menu).GetSheet());
                }
                return;
            }

            HandleKeyPress(e.KeyCode);
            // HandleKeyPress still runs while paused; only the entity key state is skipped.
            if (isPaused2)
            {
                return;
            }
            if (currentEntity != null)
            {
                SetKeyState(currentEntity, KeyCodeOf(e));
            }
        }

        private void SpawnCrowd()
        {
            if (!IsActive())
            {
                return;
            }

            if (IsKeyPressed(Keys.ControlKey) && IsKeyPressed(Keys.NumPad0))
            {
                // If no nearby ped matches, model stays default and that is what gets spawned.
                Model model = default(Model);
                Ped[] peds = (Ped[])NearbyPeds(GameplayCameraPosition(), 500f);
                for (int i = 0; i < peds.Length; i++)
                {
                    Ped candidate = peds[i];
                    try
                    {
                        bool matches = false;
                        if (CheckState(candidate))
                        {
                            Model candidateModel = candidate.Model;
                            // Only human peds whose model differs from the player's count, so the
                            // player is never cloned.
                            if (candidateModel.Hash != ModelOf(PlayerCharacter(LocalPlayer())).Hash && IsHumanPed(candidate))
                            {
                                matches = Function.Call<bool>(Hash.IS_PED_MALE, (InputArgument)ToPedInputArgument(candidate));
                            }
                        }
                        if (matches)
                        {
                            model = ModelOf(candidate);
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one candidate is cleared and the scan moves on to the next
                        // ped.
                        ProjectData.SetProjectError(ex);
                        ClearProjectError();
                    }
                }

                // Example: camera direction (0,1,0) puts the base point 5 units in front of the
                // player, and Around then scatters it by a radius in [0, 2).
                Vector3 spawnPosition = AddVectors(EntityPosition(PlayerCharacter(LocalPlayer())), CameraDirection() * 5f);
                Ped spawned = World.CreatePed(model, spawnPosition.Around((float)(2d * ((Random)randomSource).NextDouble())));
                // The ped gets 100 ms before its existence is checked and tasks are given.
                Wait(100);
                if (NativeCalls.Exists(spawned))
                {
                    // Roughly 65% of spawns wander and the rest use a phone.
                    if (NextRandom(randomSource) < 0.65)
                    {
                        ((Tasks)TaskOf(spawned)).WanderAround();
                    }
                    else
                    {
                        UseMobilePhoneTask(TaskOf(spawned));
                    }
                    SetHeading(spawned, (float)(NextRandom(randomSource) * 360d));
                }
            }

            List<int> excluded = new List<int>();
            // The anchor is refreshed every call, even when the key combination is not held.
            anchorEntity = NativeCalls.SpawnAnchor(null, 5d, true, true, true, excluded, true, NativeCalls.DefaultHash(), NativeCalls.DefaultOffset(false), false, true, true, 200d, false, Bone.SKEL_ROOT, true);
            if (NativeCalls.Exists(anchorEntity))
            {
                // The label is drawn one world-down vector below the anchor.
                NativeCalls.DrawText(HashLookup.GetText(16816), AddVectors(((Entity)anchorEntity).Position, WorldDownVector()), default(Vector2), default(Color), true, true, 0.3, 0, true);
            }
        }

        private void InitializeState()
        {
            if (!NativeCalls.IsLoaded())
            {
                return;
            }
            // The state machine is created once and reused on later calls.
            if (sessionState == null)
            {
                sessionState = new NativeCalls.StateMachine();
            }
            StartGwt(sessionState);
        }

        private void NavigateBones()
        {
            // The bone list is filled from the Bone enum only once and then reused.
            if (CountBones(boneNodes) == 0)
            {
                IEnumerator values = (IEnumerator)GetEnumeratorOf(NativeCalls.GetEnumValues<Bone>());
                try
                {
                    while (MoveNextItem(values))
                    {
                        boneNodes.Add((Bone)ToInt(CurrentItem(values)));
                    }
                }
                finally
                {
                    if (values is IDisposable)
                    {
                        DisposeItem(values as IDisposable);
                    }
                }
            }

            Ped[] peds = (Ped[])NearbyPeds(((Player)LocalPlayer()).Character.Position, 25f);
            for (int i = 0; i < peds.Length; i++)
            {
                // The current indices apply to every ped within 25 units before this tick's input
                // moves them, so a change shows up on the next call.
                IsHeld(menuHost, HandleOf(peds[i]), (int)boneNodes[selectedIndex], (int)boneNodes[targetIndex]);
            }

            if (NativeCalls.IsControlJustPressed(NativeCalls.controls.INPUT_FRONTEND_UP, false))
            {
                selectedIndex++;
                // Indices clamp at the ends instead of wrapping; holding up past the last bone
                // stays on the last one.
                if (selectedIndex > CountBones(boneNodes) - 1)
                {
                    selectedIndex = CountBones(boneNodes) - 1;
                }
            }
            else if (NativeCalls.IsControlJustPressed(NativeCalls.controls.INPUT_FRONTEND_DOWN, false))
            {
                selectedIndex--;
                if (selectedIndex < 0)
                {
                    selectedIndex = 0;
                }
            }

            if (NativeCalls.IsControlJustPressed(NativeCalls.controls.INPUT_FRONTEND_RIGHT, false))
            {
                targetIndex++;
                if (targetIndex > CountBones(boneNodes) - 1)
                {
                    targetIndex = boneNodes.Count - 1;
                }
            }
            else if (NativeCalls.IsControlJustPressed(NativeCalls.controls.INPUT_FRONTEND_LEFT, false))
            {
                targetIndex--;
                if (targetIndex < 0)
                {
                    targetIndex = 0;
                }
            }

            NativeCalls.ShowSubtitle(ConcatThree(NativeCalls.GetEnumName<Bone>((object)boneNodes[selectedIndex]), GetLocalizedText(16822), NativeCalls.GetEnumName<Bone>((object)boneNodes[targetIndex])), 3000);
        }

        private void ApplyVolume()
        {
            // Volume is set to full (1.0) only when the handle passes the check; otherwise the
            // menu is paused.
            if (CheckState(controlHandle))
            {
                NativeCalls.SetVolume(controlHandle, 1d);
            }
            else
            {
                PauseMenu();
            }
        }

        private void RemoveStaleItems(Ped ped)
        {
            foreach (DrunkAnimator task in activeTasks)
            {
                if (!AreEqual(((PedState)task.Context).Target, ped))
                {
                    continue;
                }

                if (alertedHandles.Contains(task.PedHandle))
                {
                    alertedHandles.Remove(task.PedHandle);
                }
                task.remove();
                // Removing from activeTasks while the foreach is running is only sound because the
                // loop breaks straight after; continuing to enumerate would throw.
                activeTasks.Remove(task);
                // Player health is reset to 100 out of a max of 200 only when the removed task was
                // the active one; inactive tasks leave grab, target and timer untouched.
                if (((PedState)task.Context).IsActive)
                {
                    elapsedTime = 0d;
                    activeEntries.Remove((PedState)task.Context);
                    activeGrab = null;
                    activeTarget = null;
                    SetMaxHealth(PlayerCharacter(LocalPlayer()), 200);
                    SetHealth(PlayerCharacter(LocalPlayer()), 100);
                }
                // At most one task per ped is removed per call; later matches for the same ped
                // stay.
                break;
            }
        }
    }
}
