using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using IniFiles;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SpawnMod;
using Trainer;

namespace Combat
{
    public partial class PedScript : Script
    {
        private static object bannerText;

        private static object defaultLabel;

        private static object labelPrefix;

        private static object fallbackText;

        private static object titleText;

        private object activeOverlay;

        private bool isEnabled;

        private bool isEnabled2;

        private bool isDisabled;

        private bool isFleeEnabled;

        private bool hasPendingChange;

        private static object randomSource;

        public static object SelectedTarget;

        private object iniStore;

        private DateTime lastCheckTime;

        private static bool globalFlag1;

        private static bool globalFlag2;

        private object activeController;

        private object anchorObject;

        private Keys menuKey;

        private Keys toggleKey;

        private object alertSound;

        private short slotIndex;

        private bool isActive;

        private DateTime lastActionTime;

        private bool isLocked;

        private object fileIndex;

        private object auxHandler;

        private static bool featureEnabled;

        private object activeHandler;

        private object pendingEntity;

        private static List<Engine.NativeCalls.ForceEntry> scriptBlips;

        private static object ragdollService;

        private object secondaryHandler;

        private static object menuHost;

        private static object pedFactory;

        private static bool isPaused;

        private static bool globalFlag3;

        private static bool globalFlag4;

        private static bool globalFlag5;

        private static int maxRetries;

        private static int timeoutMilliseconds;

        private static double smallStep;

        private static double halfStep;

        private static object statusText;

        private static int defaultCount;

        private static bool option1;

        private static bool option2;

        private static bool option3;

        private static bool option4;

        private static bool option5;

        private static bool option6;

        private static bool option7;

        private static Model targetModel;

        private static int damageLevel;

        private static object messageText;

        private static bool globalFlag6;

        private bool isPaused2;

        private static int baseLevel;

        private static DateTime lastSampleTime;

        private static short currentLevel;

        private bool localFlag1;

        private static bool globalFlag7;

        private static bool globalFlag8;

        private bool wasEnabled;

        private bool isPaused3;

        private static int stepCount;

        private static bool globalFlag9;

        private static float defaultTimeScale;

        private static double scaleFactor1;

        private static double scaleFactor2;

        private static double scaleFactor3;

        private static double scaleFactor4;

        private static double scaleFactor5;

        private static float targetTimeScale;

        private static double multiplier1;

        private static double multiplier2;

        private static double multiplier3;

        private static double multiplier4;

        private static double multiplier5;

        private static double verticalOffset;

        private static double distanceLimit;

        private static double minOffset;

        private double localValue1;

        private int groupIndex;

        private int attackIndex;

        private object currentEntity;

        private object promptResult;

        private object objectSlot1;

        private object objectSlot2;

        private object objectSlot3;

        private object objectSlot4;

        private object objectSlot5;

        private object objectSlot6;

        private object objectSlot7;

        private object objectSlot8;

        private object objectSlot9;

        private object objectSlot10;

        private object toggleSetting;

        private object objectSlot11;

        private static object sharedObject;

        private object objectSlot12;

        private object objectSlot13;

        private object objectSlot14;

        private object objectSlot15;

        private object objectSlot16;

        private object objectSlot17;

        private object objectSlot18;

        private object cachedSetting;

        private object objectSlot19;

        private object objectSlot20;

        private object objectSlot21;

        private object objectSlot22;

        private object objectSlot23;

        private object objectSlot24;

        private object objectSlot25;

        private object hudOverlay;

        private bool keepRunning;

        private bool isActive2;

        private bool localFlag2;

        private object activeWrapper;

        private static object worldState;

        private static List<PedState> footPeds;

        private static List<PedState> trackedEntitiesBackup;

        private static short globalCounter;

        private static bool globalFlag10;

        private bool localFlag3;

        private object anchorEntity;

        private static object sessionState;

        private bool localFlag4;

        private bool localFlag5;

        private bool localFlag6;

        private object objectSlot26;

        private object objectSlot27;

        private double localValue2;

        private DateTime timestamp1;

        private DateTime timestamp2;

        private DateTime timestamp3;

        private List<int> handleList1;

        private List<int> handleList2;

        private Vector3 lastPosition;

        private List<Prop> attachedProps;

        private object objectSlot28;

        private double localValue3;

        private double localValue4;

        private int localCounter1;

        private Vector3 savedPosition;

        private double localValue5;

        private double localValue6;

        private static List<PositionSmoother> spawnRecords;

        private List<Bone> boneNodes;

        private int selectedIndex;

        private int targetIndex;

        private static List<int> pedHandles;

        private object objectSlot29;

        private static List<ActionItem> blipRecords;

        private static List<PedState.ControllerEvent> controllerEvents;

        private static List<PedBleedEffect> bleedEffects;

        private object controlHandle;

        private bool localFlag7;

        private List<int> alertedHandles;

        private double elapsedTime;

        // What each non-forced UpdatePedBehavior call on the player adds to elapsedTime: the
        // fourth such call powers the player.
        private double timeStep = 0.25;

        // The health a powered ped is given (its maximum is 100 more).
        private int searchRadius = 200;

        private List<int> ignoredHandles;

        private long frameCounter;

        private List<DrunkAnimator> activeTasks;

        private List<int> lostHandles;

        private List<int> recentHandles;

        private List<Ped> nearbyPeds;

        private List<Vehicle> nearbyVehicles;

        private DateTime startTime;

        private DateTime lastCheckTime2;

        private DateTime lastAlertTime;

        private short spawnRate;

        private List<Ped> pedsToRecover;

        private List<Ped> pedsToFlee;

        private bool isPaused4;

        private DateTime lastSpawnTime;

        private int currentIndex;

        private DateTime lastClearTime;

        private List<Ped> pedsToClear;

        private DateTime lastTickTime;

        private List<Ped> pedBuffer;

        private DateTime timestamp4;

        private int localCounter2;

        private double localValue7;

        private int localCounter3;

        private List<int> handleList3;

        private List<ChainLink> chainLinks;

        private DateTime timestamp5;

        private DateTime timestamp6;

        private DateTime timestamp7;

        private List<AimTracker> pendingSpawnList;

        private static List<Engine.NativeCalls.EntityHandle> entityList;

        private static List<EntityLightPulse> zoneRecords;

        private bool hasTarget;

        private bool toggleBlocked;

        private bool modeActive;

        private bool altMode;

        private bool stepMode;

        private bool sprintFlag;

        private bool confirmed;

        private bool pending;

        private static List<PedState> activeEntries;

        private object activeGrab;

        private object activeTarget;

        private static List<ActionHelper> playerRecords;

        private static List<AvoidanceState> displayRecords;

        private static object noticeText;

        private static List<Entity> managedEntities;

        private static DateTime globalTimestamp;

        private static bool globalFlag11;

        private bool isArmed;

        private bool isAttached;

        private static bool globalFlag12;

        private static bool globalFlag13;

        private static bool globalFlag14;

        private bool localFlag8;

        private double localValue8;

        private DateTime timestamp8;

        private bool localFlag9;

        private DateTime timestamp9;

        private bool localFlag10;

        private object cameraTarget;

        private object cameraBlip;

        private bool localFlag11;

        private bool delayEnabled;

        private bool checkEnabled;

        private DateTime cooldownStart;

        private DateTime lastCheck;

        private short cooldownMs;

        private DateTime timestamp10;

        private bool localFlag12;

        private DateTime timestamp11;

        private bool isLaunched;

        private double forceLevel;

        private int forceThreshold;

        private bool localFlag13;

        private DateTime timestamp12;

        private short localCounter4;

        private DateTime timestamp13;

        private DateTime timestamp14;

        private DateTime timestamp15;

        private WeaponHash currentWeapon;

        private double heading;

        private Vector3 markerPosition;

        private static double globalScale;

        private bool showHud;

        private Vector2 screenOffset;

        private static object blipStyle;

        private double textRotation;

        private double punchCharge;

        private static Vector3 aimDirection;

        private Vector2 textScale;

        private Color highlightColor;

        private Color secondaryColor;

        private double lateralOffset;

        private double forwardOffset;

        private bool wasPunching;

        private DateTime lastUpdateTime;

        private static object overlayConfig;

        internal static object Instance;

        static PedScript()
        {
            ScriptHost.Bootstrap.Initialize();
            bannerText = GetLocalizedText(22);
            defaultLabel = GetLocalizedText(92);
            labelPrefix = GetLocalizedText(128);
            fallbackText = Localization.HashLookup.GetString(154);
            titleText = GetLocalizedText(184);
            SelectedTarget = null;
            globalFlag1 = false;
            globalFlag2 = false;
            featureEnabled = true;
            scriptBlips = new List<Engine.NativeCalls.ForceEntry>();
            menuHost = null;
            pedFactory = null;
            isPaused = false;
            globalFlag3 = false;
            globalFlag4 = false;
            globalFlag5 = true;
            maxRetries = 250;
            timeoutMilliseconds = 600;
            smallStep = 0.05;
            halfStep = 0.5;
            statusText = GetLocalizedText(220);
            defaultCount = 3;
            option1 = false;
            option2 = false;
            option3 = true;
            option4 = true;
            option5 = true;
            option6 = false;
            option7 = true;
            targetModel = default(Model);
            damageLevel = 0;
            messageText = Localization.HashLookup.GetString(268);
            globalFlag6 = false;
            baseLevel = 55;
            currentLevel = 0;
            globalFlag7 = true;
            globalFlag8 = false;
            stepCount = 4;
            globalFlag9 = true;
            defaultTimeScale = 0.2f;
            scaleFactor1 = 1.0;
            scaleFactor2 = 1.0;
            scaleFactor3 = 1.0;
            scaleFactor4 = 1.0;
            scaleFactor5 = 1.0;
            targetTimeScale = 1f;
            multiplier1 = 1.0;
            multiplier2 = 1.0;
            multiplier3 = 1.0;
            multiplier4 = 1.0;
            multiplier5 = 1.0;
            verticalOffset = -0.45;
            distanceLimit = 40.0;
            minOffset = -10.0;
            worldState = null;
            footPeds = new List<PedState>();
            trackedEntitiesBackup = new List<PedState>();
            globalCounter = 0;
            globalFlag10 = false;
            sessionState = null;
            spawnRecords = new List<PositionSmoother>();
            pedHandles = new List<int>();
            blipRecords = new List<ActionItem>();
            controllerEvents = new List<PedState.ControllerEvent>();
            bleedEffects = new List<PedBleedEffect>();
            entityList = new List<Engine.NativeCalls.EntityHandle>();
            zoneRecords = new List<EntityLightPulse>();
            activeEntries = new List<PedState>();
            playerRecords = new List<ActionHelper>();
            displayRecords = new List<AvoidanceState>();
            noticeText = Localization.HashLookup.GetString(306);
            managedEntities = new List<Entity>();
            globalFlag11 = false;
            globalFlag12 = false;
            globalFlag13 = false;
            globalFlag14 = false;
            globalScale = 1.0;
            blipStyle = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessPendingActions()
        {
            // Runs at most once per second: the elapsed time is measured against the last accepted
            // check, so calls within 1000 ms of it return without reading settings or scanning
            // files.
            DateTime now = GetCurrentTime();
            TimeSpan elapsed = now.Subtract(lastCheckTime);
            bool intervalPassed = elapsed.TotalMilliseconds > 1000.0;
            if (!intervalPassed)
            {
                return;
            }
            // The timestamp is taken only after the interval has passed, so a burst of calls in
            // one second does not keep pushing the next check back.
            lastCheckTime = DateAndTime.Now;
            // Reads the settings entry and compares it with the current game state; a missing
            // entry is read or written as an empty string rather than failing.
            bool stateMatches = CompareStrings(((IniFile)iniStore).ReadOrWriteString((string)GetLocalizedText(332), (string)GetLocalizedText(344), "", true), GetGameState(), false) == 0;
            if (stateMatches)
            {
                // The entry is cleared before any refresh work, so one matching value triggers the
                // refresh once and not again on the next check.
                InvokeWithStrings(iniStore, GetLocalizedText(332), GetLocalizedText(344), "");
                UpdateSettings();
                // If initialization fails, the handler resets below are skipped and so is the file
                // scan at the end of this method, for this check only.
                if (!TryInitialize(true))
                {
                    return;
                }
                ((MenuScreen)ReadCurrentValue(secondaryHandler)).SaveSelection();
                // The active and auxiliary handlers may not exist yet, so each is touched only
                // when set; the secondary handler is used without a null check and must be present
                // once initialization succeeds.
                if (activeHandler != null)
                {
                    ((MenuScreen)activeHandler).SaveSelection();
                }
                if (pendingEntity != null)
                {
                    CompleteTask(pendingEntity);
                }
                if (activeController != null)
                {
                    ((Engine.NativeCalls.KeyboardHandler)activeController).Reset();
                }
                if (anchorObject != null)
                {
                    DisposeResource(anchorObject);
                }
                // The selected target is completed before it is cancelled; the two calls run in
                // this order.
                if (SelectedTarget != null)
                {
                    CompleteTask(SelectedTarget);
                    CancelTask(SelectedTarget);
                }
            }
            // The file scan and the three name checks run on every accepted interval, whether or
            // not the settings entry matched.
            CheckDirectoryFiles();
            ProcessMatchingFiles(Localization.HashLookup.GetString(362));
            ProcessMatchingFiles(Localization.HashLookup.GetString(374));
            ProcessMatchingFiles((string)GetLocalizedText(388));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckDirectoryFiles()
        {
            // Both names are lowered so the match against each file's lowered full path ignores
            // case. The primary entry is read with a different final flag from the secondary one.
            string primaryName = ((IniFile)iniStore).ReadOrWriteString((string)GetLocalizedText(404), (string)GetLocalizedText(332), "", false).ToLower();
            string secondaryName = ((IniFile)iniStore).ReadOrWriteString((string)GetLocalizedText(442), (string)GetLocalizedText(332), "", true).ToLower();
            // With neither name set there is nothing to match, so the folder is not listed at all.
            bool hasNames = Operators.CompareString(primaryName, "", false) != 0 || CompareStrings(secondaryName, "", false) != 0;
            if (!hasNames)
            {
                return;
            }
            // Lists the script folder and every folder below it, so a named file matches at any
            // depth. The names are compared with the full path, so they must hold the whole path
            // and not only the file name.
            DirectoryInfo directory = new DirectoryInfo((string)GetScriptName());
            FileInfo[] files = (FileInfo[])ListFiles(directory, GetLocalizedText(472), SearchOption.AllDirectories);
            // Checked arithmetic makes an overflow of the index throw instead of wrapping. It
            // cannot overflow here because the index stays below the array length.
            for (int index = 0; index < files.Length; index = checked(index + 1))
            {
                FileInfo file = files[index];
                // An empty secondary name must never match, so it is excluded before comparing.
                bool matchesSecondary = Operators.CompareString(secondaryName, "", false) != 0 && CompareStrings(((string)FileInfoFullName(file)).ToLower(), secondaryName, false) == 0;
                if (matchesSecondary)
                {
                    // The secondary entry is cleared before acting, so the same file is not acted
                    // on again at the next once-a-second check.
                    InvokeWithStrings(iniStore, GetLocalizedText(442), GetLocalizedText(332), "");
                    UpdateSettings();
                    // The secondary name is looked up in the file index; the player ped is managed
                    // only when an entry exists for it.
                    ScriptMain.SpawnEntry entry = (ScriptMain.SpawnEntry)ReadEntryValue(fileIndex, secondaryName);
                    if (entry != null)
                    {
                        ManagePlayerPed();
                    }
                    // The loop goes on to the remaining files after a match. The secondary entry
                    // has already been cleared, but the local name stays set, so further files on
                    // the same path could still match in this pass.
                    continue;
                }
                bool matchesPrimary = CompareStrings(primaryName, "", false) != 0 && CompareStrings(ToLowerCase(FileInfoFullName(file)), primaryName, false) == 0;
                if (matchesPrimary)
                {
                    // The primary entry is cleared first for the same reason as the secondary one:
                    // the file would otherwise match again at the next check.
                    InvokeWithStrings(iniStore, Localization.HashLookup.GetString(404), GetLocalizedText(332), "");
                    UpdateSettings();
                    // Stale items on the player's character are removed only while a target is
                    // active; otherwise the match just clears the entry and refreshes the
                    // settings.
                    if (activeTarget != null)
                    {
                        RemoveStaleItems(((GTA.Player)LocalPlayer()).Character);
                    }
                }
            }
        }
    }
}
