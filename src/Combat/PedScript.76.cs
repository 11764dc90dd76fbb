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
        // A key that neither the key capture nor the binding overlay took: menuKey closes whatever
        // menu of the mod is open, or else opens the mod's menu; toggleKey switches the mod on or
        // off; any other key goes to the open menu (ChooseMenuItem and ChooseSheetRow do what
        // choosing an item does).
        internal void ProcessKey(System.Windows.Forms.Keys p0)
        {
            Trainer.MenuScreen sheet = (Trainer.MenuScreen)ReadCurrentValue(secondaryHandler);
            if (p0 == menuKey)
            {
                bool anyOpen = ((Trainer.MenuScreen)SelectedTarget).ShouldRefresh || ((Trainer.MenuScreen)cameraTarget).ShouldRefresh || sheet.ShouldRefresh;
                UpdateSpawnState();
                if (!anyOpen)
                {
                    CancelTask(SelectedTarget);
                    ((Trainer.MenuScreen)SelectedTarget).OpenedAt = GetCurrentTime();
                }
                return;
            }
            if (p0 == toggleKey)
            {
                ToggleEnabled();
                return;
            }
            if (MenuChoiceFor(SelectedTarget, p0) == Trainer.MenuScreen.menuResult.selectItem)
            {
                ChooseMenuItem((Trainer.MenuScreen.MenuItem)ReadCurrent(SelectedTarget));
                return;
            }
            if (MenuChoiceFor(cameraTarget, p0) == Trainer.MenuScreen.menuResult.selectItem && activeWrapper != null)
            {
                PedState state = (PedState)activeWrapper;
                ApplyGrabAnimation(ref state);
                LoadSheet(state);
                SyncGrabState(true);
                return;
            }
            // An edit's prompt (the on-screen keyboard) keeps the keys from the sheet for a moment
            // after it closes.
            if (!HasPendingInput(secondaryHandler) && IsKeyDown(secondaryHandler, p0))
            {
                if (activeWrapper != null)
                {
                    ChooseSheetRow((PedState)activeWrapper, (Trainer.MenuScreen.MenuItem)ReadCurrent(sheet));
                }
                return;
            }
            MenuChoiceFor(cameraBlip, p0);
            if (activeHandler != null)
            {
                MenuChoiceFor(activeHandler, p0);
            }
            if (pendingEntity != null)
            {
                MenuChoiceFor(pendingEntity, p0);
            }
        }

        // Whether the attack list (anchorObject) was open at the last tick; when it closes, the
        // previewed character's settings sheet opens again.
        internal bool overlayShown;

        // Whether the previewed character's settings sheet has been open; once it and every other
        // menu are closed, the preview ped is removed.
        internal bool menuWasOpen;

        // Each tick: while the mod's menu is open, the hints (hudOverlay, made once by
        // DrawOverlayText) are drawn beside it, LineHeight pixels apart on a 720-line screen.
        internal void UpdateOverlay()
        {
            if (!((Trainer.MenuScreen)SelectedTarget).ShouldRefresh)
            {
                return;
            }
            if (hudOverlay == null)
            {
                DrawOverlayText();
            }
            Engine.NativeCalls.NameRegistry overlay = (Engine.NativeCalls.NameRegistry)hudOverlay;
            for (int index = 0; index < overlay.Lines.Count; index++)
            {
                Engine.NativeCalls.NameRegistry.Line line = overlay.Lines[index];
                Trainer.MenuScreen.DrawText(line.Text, 0.3, 0.03 + index * overlay.LineHeight / 720d, line.Color, false, true, line.Scale, (short)line.Font, true, 80);
            }
        }

        // Whether the player uses a gamepad this tick; then the pad's cancel button closes the
        // menus and its accept button stands for Enter.
        internal bool inputActive;

        // Whether the key of the chosen attack was held at the last tick; letting it go ends what
        // the powered character is doing (PedState.Cleanup).
        internal bool wasPressed;

        // Each tick while the mod is on: the bars of the powered player (activeGrab), bottom left:
        // health, and power (Blend, which daylight fills), the power drawn brighter by day
        // (CalculateTimeOfDayLevel).
        internal void DrawStatusBars()
        {
            if (activeGrab == null)
            {
                return;
            }
            PedState state = (PedState)activeGrab;
            Ped ped = (Ped)state.Target;
            DrawStatusBar(0.92, (double)ped.Health / ped.MaxHealth, Color.FromArgb(255, 200, 40, 40));
            DrawStatusBar(0.94, state.Blend, Color.FromArgb(CalculateTimeOfDayLevel(), 240, 200, 40));
        }

        // A bar 0.15 wide at the height y, filled by the part of 0..1 the value gives.
        private static void DrawStatusBar(double y, double value, Color color)
        {
            double part = Math.Max(0d, Math.Min(1d, value));
            Trainer.MenuScreen.DrawRect(0.1, y, 0.15, 0.012, Color.FromArgb(150, 0, 0, 0));
            Trainer.MenuScreen.DrawRect(0.025 + 0.075 * part, y, 0.15 * part, 0.008, color);
        }

        // Whether the player was dead at the last tick, so that his respawn is seen once.
        internal bool playerWasDead;

        // A setting: when the player respawns, the hostile and stationary spawned characters die.
        internal bool releaseOnRespawn;

        // A setting: when the player respawns, the allied spawned characters die.
        internal bool pruneOnRespawn;

        // Each tick (ProcessFrame), while the player is powered: whether he holds a weapon (isArmed,
        // which the time scale and the attack reach read; ProcessPunch draws only without one),
        // then the aim point and reticle of ProcessPunch, whose aimDirection the attack-target
        // search (ProcessAttackTargets) reads.
        internal void UpdateTargets()
        {
            if (activeGrab != null)
            {
                isArmed = WeaponHashOf(((Ped)PlayerCharacter(LocalPlayer())).Weapons.Current) != WeaponHash.Unarmed;
                ProcessPunch();
            }
        }

        // The powers' hotkeys that nothing else keeps (as cachedSetting and toggleSetting): flight
        // on and off, grab or let go (or pick up), vision on and off.
        internal object flightSetting;
        internal object grabSetting;
        internal object visionSetting;

        // The binding every character starts from (blipStyle): an entry for each attack of the mod
        // (TSpecialAttack), usable, with no key until the character's settings file gives one.
        internal static Engine.NativeCalls.ActionBinding NewAttackBinding()
        {
            List<Engine.NativeCalls.ActionBinding.AttackEntry> entries = new List<Engine.NativeCalls.ActionBinding.AttackEntry>();
            foreach (TSpecialAttack attack in Enum.GetValues(typeof(TSpecialAttack)))
            {
                if (attack != TSpecialAttack.none)
                {
                    entries.Add(new Engine.NativeCalls.ActionBinding.AttackEntry { hfd = (int)attack, IsEnabled = true });
                }
            }
            Engine.NativeCalls.ActionBinding binding = new Engine.NativeCalls.ActionBinding("");
            binding.hag = new List<Engine.NativeCalls.ActionBinding.AttackGroup> { new Engine.NativeCalls.ActionBinding.AttackGroup { hgz = entries } };
            return binding;
        }

        // A hotkey of the powers in the mod's key map, on a game control; its key in the settings
        // is named by the control's number, as no text of the mod names it.
        internal object RegisterPowerKey(Engine.NativeCalls.controls control)
        {
            return ((Engine.NativeCalls.KeyMap)currentEntity).Register(Conversions.ToString((int)control), control, Engine.NativeCalls.controllerControls.None, (IniFile)alertSound, "", false, false);
        }

        // Lets the crash sequence go on when its target (DefaultAnchor) is gone, instead of ending
        // there.
        internal static bool suppressNotices;

        // Silences the sound of the crash sequence's foot marks for the player's character.
        internal static bool isMuted;

        // Set when the script is created and cleared by the first PedState, which shows the
        // notice.
        internal static bool pendingNotice;

        // Reads the spawn definitions again, as start-up does: a file command may name a definition
        // (and a session reset ask for characters' settings) written since.
        internal void UpdateSettings()
        {
            ((SpawnMod.ScriptMain)fileIndex).LoadEntriesFromFolder((string)ConcatTwo(GetScriptName(), GetLocalizedText(716)), (string)GetLocalizedText(472), System.IO.SearchOption.TopDirectoryOnly);
        }

        // Leaves out the push of the crash's impact on the entities around it.
        internal static bool AreaEffectsDisabled;

        // The rest of the mod's own settings, read at start-up after the first ones (start-up
        // asks for isPaused4 right after): the modes of the converted peds (isPaused4: the dead
        // near the player rise; isDisabled: peds not hostile to the player are taken over;
        // isFleeEnabled: hostile ones; hasPendingChange: one out of sight every 10 s) and what
        // the player's respawn does to the spawned characters (releaseOnRespawn: the hostile and
        // stationary ones die; pruneOnRespawn: the allies). The code names none of these
        // settings; each is kept in the mod's own section under the name of its field. Then the
        // mod's menu gets an item for each spawn definition (its name; choosing it opens the
        // character's settings sheet), and the preload of ShowHelpText is due once.
        internal void ApplySettings()
        {
            IniFile settings = (IniFile)alertSound;
            string section = (string)NativeCalls.GetSectionName();
            isPaused4 = settings.ReadOrWriteBool(section, nameof(isPaused4), isPaused4, true);
            isDisabled = settings.ReadOrWriteBool(section, nameof(isDisabled), isDisabled, true);
            isFleeEnabled = settings.ReadOrWriteBool(section, nameof(isFleeEnabled), isFleeEnabled, true);
            hasPendingChange = settings.ReadOrWriteBool(section, nameof(hasPendingChange), hasPendingChange, true);
            releaseOnRespawn = settings.ReadOrWriteBool(section, nameof(releaseOnRespawn), releaseOnRespawn, true);
            pruneOnRespawn = settings.ReadOrWriteBool(section, nameof(pruneOnRespawn), pruneOnRespawn, true);

            foreach (SpawnMod.ScriptMain.SpawnEntry entry in ((SpawnMod.ScriptMain)fileIndex).Entries)
            {
                Trainer.MenuScreen.MenuItem item = ((Trainer.MenuScreen)SelectedTarget).AddOrUpdateItem(entry.Prefix, entry.Source);
                if (item != null)
                {
                    item.Data = entry;
                }
            }
            keepRunning = true;
        }

        // Whether HeightLimit applies (IsBelowHeight); without it no character counts as low.
        internal static bool HasHeightLimit;

        // The height below which a character counts as low, when HasHeightLimit is set.
        internal static float HeightLimit;

        // Withholds the target of the player's own character (GetTargetEntity gives none).
        internal static bool TargetingSuspended;

        // Whether a flying hit also takes a vehicle touching the character when the sweep finds
        // nothing.
        internal static bool DetectVehicles;

        // Starts a screen effect by name for a time (as AimTracker.ProcessBlast does).
        internal static void ApplyNativeFlag(object effectName, int duration, bool looped)
        {
            Function.Call(Hash._START_SCREEN_EFFECT, (string)effectName, duration, looped);
        }

        internal static void ClearNativeState(object effectName)
        {
            Function.Call(Hash._STOP_SCREEN_EFFECT, (string)effectName);
        }

        // Whether the entity is a spawned character that is not the player's ally (hostile or
        // stationary, kept in trackedEntitiesBackup); the vision marks these red.
        internal static bool HasMatchingEntity(object entity)
        {
            foreach (PedState state in trackedEntitiesBackup)
            {
                if (Engine.NativeCalls.EntitiesEqual(state.Target, entity))
                {
                    return true;
                }
            }
            return false;
        }

        // Whether the entity is one of the player's allies (footPeds); the vision marks these blue
        // and AimTracker's blast spares them.
        internal static bool ContainsEntity(object entity)
        {
            foreach (PedState state in footPeds)
            {
                if (Engine.NativeCalls.EntitiesEqual(state.Target, entity))
                {
                    return true;
                }
            }
            return false;
        }

        // Keeps a follow going when it has no valid target (UpdateFollowLogic gives up
        // otherwise).
        internal static bool IsLocked;

        // The mod's text under the number (HashLookup), as AimTracker.GetNativeHash gives it.
        internal static object GetNativeHash(int key)
        {
            return HashLookup.Get(key);
        }

        internal static Vector3 GetPosition(object entity)
        {
            return ((Entity)entity).Position;
        }

        internal static GTA.Math.Vector3 GetVelocity(object entity) => ((GTA.Entity)entity).Velocity;
    }
}
