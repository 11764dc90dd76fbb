using System;
using System.Collections.Generic;
using System.Windows.Forms;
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
        /// The host creates the script here. Start-up itself (settings files, spawn definitions,
        /// the key map) is left to WriteStatusLog, which runs on the first tick 200 ms from now;
        /// until then every key is ignored.
        /// </summary>
        public PedScript()
        {
            Instance = this;
            isActive = true;
            lastActionTime = GetCurrentTime();
            // The mod's menus tick and the Ctrl spawn keys work only while it is set; nothing
            // else sets it.
            isLocked = true;
            AddTickHandler(this, new EventHandler(OnScriptTick));
            AddKeyDownHandler(this, new KeyEventHandler(HandleKeyDown));
            SetInterval(this, slotIndex);

            boneNodes = new List<Bone>();
            alertedHandles = new List<int>();
            ignoredHandles = new List<int>();
            lostHandles = new List<int>();
            recentHandles = new List<int>();
            activeTasks = new List<DrunkAnimator>();
            nearbyPeds = new List<Ped>();
            nearbyVehicles = new List<Vehicle>();
            pedsToRecover = new List<Ped>();
            pedsToFlee = new List<Ped>();
            pedsToClear = new List<Ped>();
            pedBuffer = new List<Ped>();
            handleList1 = new List<int>();
            handleList2 = new List<int>();
            handleList3 = new List<int>();
            chainLinks = new List<ChainLink>();
            pendingSpawnList = new List<AimTracker>();
            attachedProps = new List<Prop>();

            menuHost = new MediaPlayer.Actions.BodyParts();
            pedFactory = new MediaPlayer.Squad();
            ragdollService = new NativeCalls.EffectHost();
            blipStyle = NewAttackBinding();
            activeController = new NativeCalls.KeyboardHandler();
            anchorObject = new NativeCalls.OverlayHandler();
            // The session's notice is pending until the first PedState shows it.
            pendingNotice = true;
            // The spawn definition of every ped that is not spawned from a definition file, the
            // player's own included: the mod's own settings file in its folder, which start-up
            // reads as alertSound.
            worldState = new ScriptMain.SpawnEntry((string)ConcatThree(GetScriptName(), NativeCalls.eds(), Localization.HashLookup.kgy(42574)));

            // The menus are all closed at first. Only the main one keeps its page and selection
            // in the settings file, as they all share the mod's title as their name. The items
            // are those the code picks by id.
            SelectedTarget = CreateMenu(false, 1346);
            activeHandler = CreateMenu(true);
            cameraTarget = CreateMenu(true, 2628, 2686, 2740);
            cameraBlip = CreateMenu(true);
            pendingEntity = CreateMenu(true);
            secondaryHandler = new MediaPlayer.OptionGroup((string)titleText, null, "", true);
        }

        private static MenuScreen CreateMenu(bool noAutoSave, params int[] itemIds)
        {
            MenuScreen menu = new MenuScreen((string)titleText, false, noAutoSave);
            foreach (int id in itemIds)
            {
                menu.AddOrUpdateItem((string)GetLocalizedText(id), (string)GetLocalizedText(id));
            }
            return menu;
        }
    }
}
