using System;
using System.Windows.Forms;
using App;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic.CompilerServices;
using SpawnMod;

namespace Combat
{
    public partial class PedScript : Script
    {
        private void ShowHelpSequence()
        {
            Engine.NativeCalls.BeginHelp(GetLocalizedText(7464));
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(7970), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(7992), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(8020), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(8072), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(8104), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(8134), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(8232), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(8280), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(8310), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(8374), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(8400), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(8462), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(8516), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(8562), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(8666), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(8730), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(8788), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(8892), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(8912), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(9024), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(9050), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(9164), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(9206), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(9260), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(9300), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(9370), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(9440), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(9502), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(9572), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(9636), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(9670), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(9740), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(9800), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(9852), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(9910), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(10014), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(10104), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(10162), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(10224), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(10284), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(10354), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(10388), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(10446), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(10482), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(10540), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(10706), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(10748), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(10782), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(10848), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(10880), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(10966), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(11016), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(11044), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(11116), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(11220), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(11260), false, true);
            Engine.NativeCalls.AddHelpLine(GetLocalizedText(11324), false, true);
            Engine.NativeCalls.AddHelpLine(Localization.HashLookup.GetText(11388), false, true);
        }

        /// <summary>
        /// Both the try and the catch set the result to true, so every path returns true and
        /// showErrors is never read.
        /// </summary>
        private static bool TryInitialize(bool showErrors = true)
        {
            bool flag = true;
            try
            {
                flag = true;
            }
            catch (Exception ex)
            {
                // The exception is recorded and then cleared immediately, so no error state from
                // it outlives this handler.
                SetProjectError(ex);
                ProjectData.ClearProjectError();
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Finishes every active task, handler and marker. Each nullable field is tested before
        /// use; secondaryHandler, SelectedTarget, cameraTarget and cameraBlip are passed on without
        /// a test.
        /// </summary>
        private void UpdateSpawnState()
        {
            CompleteTask(ReadCurrentValue(secondaryHandler));
            if (activeHandler != null)
            {
                CompleteTask(activeHandler);
            }
            if (pendingEntity != null)
            {
                CompleteTask(pendingEntity);
            }
            CompleteTask(SelectedTarget);
            CompleteTask(cameraTarget);
            CompleteTask(cameraBlip);
            // The grab's settings sheet is closed only when a grab exists and it has one.
            if (activeGrab != null && ((PedState)activeGrab).Menu != null)
            {
                CompleteTask(ReadCurrentValue(((PedState)activeGrab).Menu));
            }
            if (activeController != null)
            {
                ClearHandler(activeController);
            }
            if (anchorObject != null)
            {
                DisposeResource(anchorObject);
            }
        }

        /// <summary>
        /// Keys.None is ignored. Normal key processing is skipped while isPaused2 is set, but the
        /// Ctrl shortcut below is still checked.
        /// </summary>
        private void HandleKeyPress(Keys key)
        {
            if (key == Keys.None)
            {
                return;
            }
            if (!isPaused2)
            {
                ProcessKey(key);
            }
            // The Ctrl shortcut works only while the feature is both enabled and locked.
            bool locked = isEnabled && isLocked;
            if (locked && Engine.NativeCalls.IsKeyDown(Keys.ControlKey))
            {
                ScriptMain.SpawnEntry entry = (ScriptMain.SpawnEntry)LookupKey(fileIndex, key);
                if (entry != null)
                {
                    UpdateSpawnState();
                    bool notFound = true;
                    // The loop looks for an existing entry with the same Prefix, using an ordinal,
                    // case-sensitive comparison. A notice is shown only when there is none;
                    // otherwise the character spawns beside the player.
                    foreach (ScriptMain.SpawnEntry candidate in ((ScriptMain)fileIndex).Entries)
                    {
                        if (Operators.CompareString((string)candidate.Prefix, (string)entry.Prefix, false) == 0)
                        {
                            notFound = false;
                            break;
                        }
                    }
                    if (notFound)
                    {
                        Engine.NativeCalls.ShowNotification(ConcatTwo(bannerText, GetLocalizedText(16112)), 3000);
                    }
                    else
                    {
                        CreatePedRecord(entry);
                    }
                }
            }
        }

        /// <summary>
        /// The cleanup and anchor disposal run before the session check, so they happen even when
        /// the method returns early.
        /// </summary>
        private void ManagePlayerPed()
        {
            Engine.NativeCalls.Cleanup();
            DisposeResource(anchorObject);
            ((MediaPlayer.Actions)overlayConfig).IsCompleted = true;
            if (Conversions.ToBoolean(((MediaPlayer.Actions)overlayConfig).Run2(HasSession(overlayConfig), false, false)))
            {
                return;
            }
            SetFreeze(PlayerCharacter(Game.Player), false);
            UpdateSpawnState();
            // With no current target, default behaviour is applied to the player ped. Otherwise
            // stale items are removed and the target is cleared.
            if (activeTarget == null)
            {
                UpdatePedBehavior(null, (Ped)PlayerCharacter(LocalPlayer()), true);
            }
            else
            {
                RemoveStaleItems((Ped)PlayerCharacter(LocalPlayer()));
                activeTarget = null;
            }
            // activeTarget is always null at this point, so this notice always reports the false
            // state.
            Engine.NativeCalls.ShowNotification(ConcatTwo(Localization.HashLookup.GetText(16196), BoolToText(activeTarget != null)), 3000);
            if (!((MediaPlayer.Actions.BodyParts)menuHost).HasRequestedModel())
            {
                Engine.NativeCalls.ShowNotification(GetLocalizedText(16230), 7000);
            }
        }

        /// <summary>
        /// Notifies the player, then spawns around them (neither ahead nor on a road).
        /// </summary>
        private void ShowZoneEnter(ScriptMain.SpawnEntry entry)
        {
            Engine.NativeCalls.ShowNotification(ConcatTwo(GetLocalizedText(16436), entry.Source), 3000);
            CreatePedRecord(entry, false, false);
        }

        /// <summary>
        /// Notifies the player, then spawns ahead along the camera heading.
        /// </summary>
        private void ShowZoneLeave(ScriptMain.SpawnEntry entry)
        {
            Engine.NativeCalls.ShowNotification(ConcatTwo(GetLocalizedText(16462), entry.Source), 3000);
            CreatePedRecord(entry, true, false);
        }

        /// <summary>
        /// Notifies the player, then spawns on a nearby road.
        /// </summary>
        private void ShowZoneStay(ScriptMain.SpawnEntry entry)
        {
            Engine.NativeCalls.ShowNotification(ConcatTwo(GetLocalizedText(16490), entry.Source), 3000);
            CreatePedRecord(entry, false, true);
        }

        /// <summary>
        /// Returns null when the feature is off, when the overlay session check reports a hit, when
        /// the model cannot be applied, or when the spawned state is not armed. Callers must accept
        /// a null result.
        /// </summary>
        private PedState CreatePedRecord(ScriptMain.SpawnEntry entry, bool ahead = false, bool onRoad = false)
        {
            // When the feature is off, pending handlers and markers are finished and a banner is
            // shown instead of spawning anything.
            if (!isEnabled)
            {
                UpdateSpawnState();
                Engine.NativeCalls.ShowBanner(GetLocalizedText(16520), (string)bannerText, false, (string)GetLocalizedText(16620), true, 0.3, 0, 80, (string)GetLocalizedText(16628), 0);
                return null;
            }
            ((MediaPlayer.Actions)overlayConfig).IsCompleted = true;
            if (Conversions.ToBoolean(((MediaPlayer.Actions)overlayConfig).Run2(HasSession(overlayConfig), false, false)))
            {
                return null;
            }
            // The result of TryApplyModel is inverted, so a failed model application ends the
            // spawn here.
            if (ToBool(InvertValue(ScriptMain.SpawnEntry.TryApplyModel(entry, bannerText, activeHandler))))
            {
                return null;
            }
            // Z is zeroed so the offset follows the camera heading only; looking up or down does
            // not lift or sink the spawn point.
            Vector3 direction = GameplayCamera.Direction;
            direction.Z = 0f;
            Vector3 position;
            if (ahead)
            {
                // The centre sits 150 units along the flattened camera heading and 50 units above
                // the player. The spawn point is then picked within 25 units of it. If the player
                // is at height 10, the centre is at height 60.
                Vector3 center = AddVectors(EntityPosition(PlayerCharacter(LocalPlayer())) + direction * 150f, ScaleVector(WorldUpVector(), 50f));
                position = center.Around(25f);
            }
            else if (onRoad)
            {
                // The probe point is 100 units ahead and 50 units up. It is snapped to the nearest
                // road of any street type and then raised 25 units.
                position = AddVectors(Engine.NativeCalls.GetRoadPosition(AddVectors(AddVectors(EntityPosition(PlayerCharacter(LocalPlayer())), direction * 100f), WorldUpVector() * 50f), Engine.NativeCalls.StreetType.Any, 0d, 0d), ScaleVector(WorldUpVector(), 25f));
            }
            else
            {
                Vector3 playerPosition = EntityPosition(PlayerCharacter(LocalPlayer()));
                // With neither flag set, the spawn point is within 50 units of the player and
                // lifted 50 units, so it does not start inside the ground.
                position = AddVectors(playerPosition.Around(50f), ScaleVector(WorldUpVector(), 50f));
            }
            AvoidanceState state = new AvoidanceState(entry, (MediaPlayer.Squad)pedFactory, (Engine.NativeCalls.ActionBinding)blipStyle, position);
            if (!state.IsArmed)
            {
                Engine.NativeCalls.ShowNotification(ConcatThree(GetLocalizedText(16752), titleText, GetLocalizedText(16786)), 3000);
                return null;
            }
            PedState agent = (PedState)state.Agent;
            if (ahead)
            {
                // The ahead case targets the player and marks the ped hostile. It shares
                // trackedEntitiesBackup with the road case.
                state.TargetPed = PlayerCharacter(Game.Player);
                agent.IsHostile = true;
                trackedEntitiesBackup.Add(agent);
                Engine.NativeCalls.ShowNotification(GetLocalizedText(16644), 3000);
                // RetreatHealth holds the list size after the add, so the first ped gets 1. The
                // checked cast throws OverflowException once the list passes 32767 entries.
                state.RetreatHealth = checked((short)CountItems(trackedEntitiesBackup));
                agent.Filter = ResolveFirst(pedFactory, agent.Target);
            }
            else if (onRoad)
            {
                // The road case marks the ped stationary with an accuracy of 30 and also tracks it
                // in trackedEntitiesBackup.
                agent.IsStationary = true;
                state.Accuracy = 30d;
                trackedEntitiesBackup.Add(agent);
                Engine.NativeCalls.ShowNotification(GetLocalizedText(16680), 3000);
                state.RetreatHealth = checked((short)CountItems(trackedEntitiesBackup));
                agent.Filter = ResolveSecond(pedFactory, agent.Target);
            }
            else
            {
                // The default case groups the ped with the player and counts it in footPeds
                // instead, so its RetreatHealth numbering is separate from the other two cases.
                state.GroupLeader = PlayerCharacter(LocalPlayer());
                AddEntity(state.Agent, ((Player)LocalPlayer()).Character);
                agent.IsDisabled = true;
                footPeds.Add(agent);
                Engine.NativeCalls.ShowNotification(GetLocalizedText(16718), 3000);
                state.RetreatHealth = checked((short)CountItems(footPeds));
                agent.Filter = ResolveThird(pedFactory, agent.Target);
            }
            return agent;
        }

        private void ToggleEnabled()
        {
            // The state is flipped before it is passed on, so AddRecord receives the new value.
            isEnabled = !isEnabled;
            AddRecord(alertSound, GetLocalizedText(1346), GetLocalizedText(4922), isEnabled);
        }
    }
}
