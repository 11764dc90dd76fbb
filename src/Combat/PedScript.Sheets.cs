using System;
using App;
using Engine;
using GTA;
using SpawnMod;
using Trainer;

namespace Combat
{
    public partial class PedScript : Script
    {
        /// <summary>
        /// The mod's menu: the enable item switches the mod on or off, an item of a spawn
        /// definition opens that character's settings sheet.
        /// </summary>
        private void ChooseMenuItem(MenuScreen.MenuItem item)
        {
            if (item == null)
            {
                return;
            }
            if (CompareStrings(item.Id, GetLocalizedText(1346), false) == 0)
            {
                ToggleEnabled();
            }
            else if (item.Data is ScriptMain.SpawnEntry)
            {
                OpenSettingsSheet((ScriptMain.SpawnEntry)item.Data);
            }
        }

        /// <summary>
        /// The settings sheet of a definition, on a preview of the character in front of the
        /// player (activeWrapper, frozen; the tick deletes it once its menus are all closed). The
        /// sheet is bound to the definition's file: its name, the grab animation (kept with the
        /// character's settings, shown and chosen on row 14438), the flight poses the preview takes
        /// while their row is selected, the row of the attacks' overlay (2340) and the character's
        /// settings. NumPad0 goes back to the mod's menu.
        /// </summary>
        private void OpenSettingsSheet(ScriptMain.SpawnEntry entry)
        {
            if (activeWrapper != null || !ScriptMain.SpawnEntry.TryApplyModel(entry, bannerText, SelectedTarget))
            {
                return;
            }
            Ped player = ((Player)LocalPlayer()).Character;
            Ped ped = World.CreatePed(entry.PedModel, player.Position + player.ForwardVector * 3f);
            PedState state = new PedState(this, ped, entry, (MediaPlayer.Squad)pedFactory, (NativeCalls.ActionBinding)blipStyle);
            MediaPlayer.OptionGroup sheet = new MediaPlayer.OptionGroup(entry.Source, (MenuScreen)SelectedTarget, entry.Context, true);
            object name = entry.Source;
            sheet.AddValue(ScriptMain.SpawnEntry.Section, "", ref name, MediaPlayer.OptionGroup.TVarType.stringVar, "Name");
            object grabAnimation = (int)((ActorData)state.Config).GrabAnimation;
            sheet.AddValue(ActorData.Section, (string)GetLocalizedText(18108), ref grabAnimation, MediaPlayer.OptionGroup.TVarType.integerVar, nameof(ActorData.GrabAnimation), visible: false);
            foreach (int id in new int[] { 14438, 15596, 15246, 14990, 14678, 2340 })
            {
                sheet.AddEntry((string)GetLocalizedText(id), (string)GetLocalizedText(id), "");
            }
            // A row of its type for each of the character's settings, named as its field: Enter on
            // a number row asks for the number (an empty or non-numeric answer keeps it) and the
            // answer goes into the definition, which the character reads at its next spawn. The
            // grab animation is the hidden entry above, which AddValue does not add twice.
            foreach (string setting in ActorData.Settings)
            {
                object value = typeof(ActorData).GetField(setting, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(state.Config);
                MediaPlayer.OptionGroup.TVarType kind = MediaPlayer.OptionGroup.TVarType.integerVar;
                if (value is double)
                {
                    kind = MediaPlayer.OptionGroup.TVarType.doubleVar;
                }
                else if (value is bool)
                {
                    kind = MediaPlayer.OptionGroup.TVarType.booleanVar;
                }
                else if (value is GTA.Math.Vector3)
                {
                    kind = MediaPlayer.OptionGroup.TVarType.vector3Var;
                }
                else
                {
                    value = Convert.ToInt32(value);
                }
                sheet.AddValue(ActorData.Section, setting, ref value, kind, setting);
            }
            state.Menu = sheet;
            LoadSheet(state);

            // The sheet on screen is the one the tick draws and the keys go to.
            secondaryHandler = sheet;
            activeWrapper = state;
            isActive2 = true;
            UpdateSpawnState();
            CancelTask(sheet.GetSheet());
            sheet.GetSheet().OpenedAt = GetCurrentTime();
        }

        /// <summary>
        /// The character takes the grab animation of its sheet, and the sheet's row shows it.
        /// </summary>
        private static void LoadSheet(PedState state)
        {
            ActorData config = (ActorData)state.Config;
            config.GrabAnimation = (App.Grabbing.AttachmentController.GrabController.TGrabAnim)ToInt(state.Menu.FindEntry((string)GetLocalizedText(18108), "", "").value);
            ((MenuScreen.MenuItem)FindItem(ReadCurrentValue(state.Menu), GetLocalizedText(14438))).Value = IntToText((int)config.GrabAnimation);
            SetGrabAnimation(((App.Grabbing.AttachmentController)state.Handle).Config, config.GrabAnimation, config.IsGrabbing);
        }

        /// <summary>
        /// A row of a settings sheet that the sheet leaves to the mod: the grab animation opens
        /// its choice (cameraTarget, back to the sheet with NumPad0); the attacks' row shows the
        /// overlay of the character's attacks, which keeps them in the definition's file.
        /// </summary>
        private void ChooseSheetRow(PedState state, MenuScreen.MenuItem row)
        {
            if (row == null)
            {
                return;
            }
            MenuScreen sheet = (MenuScreen)ReadCurrentValue(state.Menu);
            if (CompareStrings(row.Id, GetLocalizedText(14438), false) == 0)
            {
                CompleteTask(sheet);
                ((MenuScreen)cameraTarget).ActiveContext = sheet;
                CancelTask(cameraTarget);
                ((MenuScreen)cameraTarget).OpenedAt = GetCurrentTime();
            }
            else if (CompareStrings(row.Id, GetLocalizedText(2340), false) == 0)
            {
                CompleteTask(sheet);
                SetHandler(anchorObject, ((ScriptMain.SpawnEntry)state.Source).Context, state.Context);
            }
        }
    }
}
