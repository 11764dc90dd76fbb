// Members that src uses on Combat.PedScript but that no file of it declared (notes: gaps.md, part B).
// A "Nothing sets it" field is read by the code but set by nothing; an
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
        // A key that neither the key capture nor the binding overlay took: menuKey closes whatever
        // menu of the mod is open, or else opens the mod's menu; toggleKey switches the mod on or
        // off; any other key goes to the open menu (see PedScript.Sheets.cs for what choosing an
        // item does).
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

        // Undeclared before; set and read at Combat/PedScript.5.cs:40 and 2 more.
        internal bool overlayShown;

        // Undeclared before; set and read at Combat/PedScript.5.cs:80 and 2 more.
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

        // Undeclared before; set and read at Combat/PedScript.5.cs:228 and 1 more.
        internal bool inputActive;

        // Undeclared before; set and read at Combat/PedScript.5.cs:252 and 2 more.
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

        // Undeclared before; set and read at Combat/PedScript.5.cs:328 and 1 more.
        internal bool playerWasDead;

        // Undeclared before; read at Combat/PedScript.5.cs:334 (set by ApplySettings).
        internal bool releaseOnRespawn;

        // Undeclared before; read at Combat/PedScript.5.cs:338 (set by ApplySettings).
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

        // Nothing sets it; read at Combat/Program.cs:250
        internal static bool suppressNotices;

        // Nothing sets it; read at Combat/Program.cs:322 and 1 more
        internal static bool isMuted;

        // Undeclared before; set when the script is created and cleared by the first PedState,
        // which shows the notice.
        internal static bool pendingNotice;

        // Reads the spawn definitions again, as start-up does: a file command may name a definition
        // (and a session reset ask for characters' settings) written since.
        internal void UpdateSettings()
        {
            ((SpawnMod.ScriptMain)fileIndex).LoadEntriesFromFolder((string)ConcatTwo(GetScriptName(), GetLocalizedText(716)), (string)GetLocalizedText(472), System.IO.SearchOption.TopDirectoryOnly);
        }

        // Nothing sets it; read at Combat/PedScript.28.cs:225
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

        // Nothing sets it; read at Combat/PedScript.26.cs:212
        internal static bool HasHeightLimit;

        // Nothing sets it; read at Combat/PedScript.26.cs:214
        internal static float HeightLimit;

        // Nothing sets it; read at Combat/PedScript.38.cs:38
        internal static bool TargetingSuspended;

        // Nothing sets it; read at Combat/PedScript.23.cs:77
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

        // Nothing sets it; read at Combat/PedScript.30.cs:39
        internal static bool IsLocked;

        // Same helper as Combat.PedScript.AimTracker.GetNativeHash (Combat/PedScript.2.2.cs:246); called at Combat/PedScript.15.cs:30.
        internal static object GetNativeHash(int key)
        {
            return HashLookup.Get(key);
        }

        // Same helper as Combat.PedScript.PedState.TaskBase.GetPosition (Combat/PedScript.52.cs:409); called at Combat/PedScript.15.cs:106 and 7 more.
        internal static Vector3 GetPosition(object entity)
        {
            return ((Entity)entity).Position;
        }

        // Same helper as Combat.PedScript.PedState.PedChaseTask.GetVelocity (Combat/n.p.u.5d.cs:270); called at Combat/PedScript.15.cs:119 and 1 more.
        internal static GTA.Math.Vector3 GetVelocity(object entity) => ((GTA.Entity)entity).Velocity;
    }
}
