using System;
using System.IO;
using App;
using Engine;
using GTA;
using GTA.Native;
using IniFiles;
using Localization;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SpawnMod;

namespace Combat
{
    public partial class PedScript : Script
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessMatchingFiles(string command)
        {
            // The first lookup passes false and only tests whether the key holds a non-empty
            // value. The second lookup below passes true. The key is the localized prefix plus the
            // lowercased command.
            bool hasTarget = Operators.CompareString(((IniFile)iniStore).ReadOrWriteString((string)ConcatTwo(GetLocalizedText(486), ToLowerCase(command)), HashLookup.GetString(332), "", false), "", false) != 0;
            if (!hasTarget)
            {
                return;
            }

            // The target is lowercased here and the file paths are lowercased below, so matching
            // ignores case on both sides.
            string targetName = ((IniFile)iniStore).ReadOrWriteString(string.Concat((string)GetLocalizedText(486), (string)ToLowerCase(command)), HashLookup.GetString(332), "", true).ToLower();
            DirectoryInfo folder = new DirectoryInfo(NativeCalls.GetDataFolder());
            // The search includes subfolders, so a file with the same name in any nested folder
            // can match.
            FileInfo[] files = (FileInfo[])ListFiles(folder, GetLocalizedText(472), SearchOption.AllDirectories);

            for (int i = 0; i < files.Length; i++)
            {
                FileInfo file = files[i];
                // Only the full path is compared, so the setting must hold an absolute path.
                bool isMatch = CompareStrings(ToLowerCase(FileInfoFullName(file)), targetName, false) == 0;
                if (!isMatch)
                {
                    continue;
                }

                ((IniFile)iniStore).WriteValue(string.Concat((string)GetLocalizedText(486), (string)ToLowerCase(command)), (string)GetLocalizedText(332), "");
                UpdateSettings();

                ScriptMain.SpawnEntry entry = ((ScriptMain)fileIndex).FindEntryByName(targetName);
                if (entry == null)
                {
                    continue;
                }

                // Lowercasing inside the loop has the same result on every pass.
                command = (string)ToLowerCase(command);
                // A command that matches none of the three names does nothing after the reset.
                if (Operators.CompareString(command, HashLookup.GetString(374), false) == 0)
                {
                    ShowZoneLeave(entry);
                }
                else if (CompareStrings(command, HashLookup.GetString(362), false) == 0)
                {
                    ShowZoneEnter(entry);
                }
                else if (CompareStrings(command, GetLocalizedText(388), false) == 0)
                {
                    ShowZoneStay(entry);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool WriteStatusLog()
        {
            if (!isActive)
            {
                return true;
            }

            DateTime now = GetCurrentTime();
            TimeSpan elapsed = now.Subtract(lastActionTime);
            // Calls that come within 200 ms of lastActionTime return false so the caller can
            // retry. Once setup has finished, every later call returns true.
            if (elapsed.TotalMilliseconds < 200d)
            {
                return false;
            }

            // The flag is cleared before any setup work, so the setup runs only once even if a
            // later step throws.
            isActive = false;
            ReleaseResources();
            now = GetCurrentTime();
            // The seed is the current millisecond, so there are only 1000 possible random
            // sequences.
            randomSource = new Random(now.Millisecond);

            iniStore = new IniFile(HashLookup.GetString(502), "");
            menuKey = ((IniFile)iniStore).ReadOrWriteKeys(HashLookup.GetString(554), (string)GetLocalizedText(578), menuKey, true);
            toggleKey = ((IniFile)iniStore).ReadOrWriteKeys((string)GetLocalizedText(596), (string)GetLocalizedText(578), toggleKey, true);

            // The file name and its contents both come from GetGameState, so each game state gets
            // its own status file.
            StreamWriter writer = new StreamWriter(string.Concat((string)GetLocalizedText(632), (string)GetGameState(), (string)GetLocalizedText(656)));
            WriteText(writer, GetGameState());
            CloseWriter(writer);
            // The writer is disposed even though CloseWriter was already called on it.
            writer.Dispose();

            InvokeWithStrings(iniStore, NativeCalls.GetSectionName(), HashLookup.GetString(674), defaultLabel);

            fileIndex = new ScriptMain();
            ((ScriptMain)fileIndex).LoadEntriesFromFolder((string)ConcatTwo(GetScriptName(), GetLocalizedText(716)), (string)GetLocalizedText(472), SearchOption.TopDirectoryOnly);

            overlayConfig = new MediaPlayer.Actions();
            ((MediaPlayer.Actions)overlayConfig).Caption = bannerText;
            ((MediaPlayer.Actions)overlayConfig).Level2 = 200;
            ((MediaPlayer.Actions)overlayConfig).Details = fallbackText;
            ShutdownSession(overlayConfig);

            NativeCalls.Refresh();
            // This must run before the key registration below. It creates alertSound, which
            // Register receives as its settings file.
            ProcessNearbyPeds();

            currentEntity = new NativeCalls.KeyMap(HashLookup.GetString(732));
            promptResult = ((NativeCalls.KeyMap)currentEntity).Register((string)GetLocalizedText(764), NativeCalls.controls.INPUT_MULTIPLAYER_INFO, NativeCalls.controllerControls.None, (IniFile)alertSound, "", false, false);

            if (NativeCalls.ForceReset || isPaused4 || isEnabled2)
            {
                UpdateSettings();
            }

            bool nameMatches = Operators.CompareString((string)TrimText(ToLowerCase(CurrentMethodInfo().ToString())), (string)TrimText(ToLowerAsText(new string((char[])ToCharArray(GetLocalizedText(808))))), false) == 0;
            if (nameMatches)
            {
                NotifyUser(string.Concat((string)bannerText, (string)GetLocalizedText(846)), false);
            }

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static short CalculateTimeOfDayLevel()
        {
            // The level is recomputed at most once per second. A level of zero counts as "not yet
            // computed" and forces a fresh sample.
            bool isDue = currentLevel == 0 || DateAndTime.Now.Subtract(lastSampleTime).TotalMilliseconds > 1000d;
            if (isDue)
            {
                lastSampleTime = DateAndTime.Now;

                TimeSpan dayTime = CurrentDayTime();
                // Daylight falls off linearly from noon. For example, 1 - |9 - 12| / 12 = 0.75,
                // and the floor is 0.1.
                double daylight = Math.Max(0.1, 1d - AbsoluteInt(checked(dayTime.Hours - 12)) / 12d);

                int hour = Function.Call<int>((Hash)6218213562023429539UL);
                // Both ranges are inclusive. Whenever the native call returns one of these hours,
                // daylight is forced to zero, whatever dayTime says.
                if ((hour >= 3 && hour <= 7) || (hour >= 9 && hour <= 13))
                {
                    daylight = 0d;
                }

                // Any daylight under 0.5 becomes zero, so the 0.1 floor above never survives. Only
                // day-time hours 6 to 18 keep a nonzero value.
                if (daylight < 0.5)
                {
                    daylight = 0d;
                }

                // The clamp keeps the level between 55 and 255, and never below baseLevel. At noon
                // daylight is 1, so 55 + 205 = 260, which is cut to 255. At hour 6 daylight is
                // 0.5, giving 157.5 before rounding. The checked cast cannot overflow because of
                // this clamp.
                currentLevel = checked((short)RoundValue(LargerValue(55d, SmallerValue(255d, Math.Max((double)baseLevel, 55d + 205d * daylight)))));
            }

            return currentLevel;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessNearbyPeds()
        {
            alertSound = new IniFile("", (string)GetScriptName());
            IniFile settings = (IniFile)alertSound;

            settings.ReadOrWriteString((string)GetLocalizedText(1000), (string)GetLocalizedText(732), (string)GetLocalizedText(1012), true);
            NativeCalls.SetGauge(settings.ReadOrWriteDouble((string)GetLocalizedText(1198), HashLookup.GetString(1234), ReadGauge(), true));
            WriteRatio(settings.ReadOrWriteDouble((string)GetLocalizedText(1256), (string)GetLocalizedText(1234), ReadRatio(), true));
            NativeCalls.SetEnabled(Operators.CompareString(settings.ReadOrWriteString((string)GetLocalizedText(1290), (string)GetLocalizedText(1234), (string)GetLocalizedText(1334), true), HashLookup.GetString(1340), false) == 0);
            // The mod's on/off state, where ToggleEnabled writes it (on when missing).
            isEnabled = settings.ReadOrWriteBool((string)GetLocalizedText(1346), (string)GetLocalizedText(4922), true, true);
            ApplySettings();

            // Only characters within 100 units of the gameplay camera are checked.
            Ped[] peds = (Ped[])NearbyPeds(GameplayCameraPosition(), 100f);
            for (int i = 0; i < peds.Length; i++)
            {
                Ped ped = peds[i];
                // Exceptions are caught per character, so one failing character does not stop the
                // rest of the loop.
                try
                {
                    if (!NativeCalls.IsPedValid(ped))
                    {
                        continue;
                    }

                    if (AreEqual(ped, PlayerCharacter(Game.Player)))
                    {
                        continue;
                    }

                    bool hasRailgun = (int)WeaponHashOf(ped.Weapons.Current) == (int)WeaponHash.Railgun;
                    if (!hasRailgun)
                    {
                        continue;
                    }

                    if (!NativeCalls.BlipExists(CurrentBlipOf(ped)))
                    {
                        continue;
                    }

                    // A character is re-armed only if it holds a railgun and its blip uses sprite
                    // 150. Every other character is left untouched.
                    if ((int)BlipSpriteOf(CurrentBlipOf(ped)) != 150)
                    {
                        continue;
                    }

                    ((WeaponCollection)WeaponsOf(ped)).RemoveAll();
                    ((WeaponCollection)WeaponsOf(ped)).Give(WeaponHash.AssaultRifle, 1000, true, true);
                    // Removing the blip means the same character no longer passes the blip checks
                    // on a later pass.
                    RemoveBlip(((Entity)ped).CurrentBlip);
                    ResetEgo(ped);
                }
                catch (Exception ex)
                {
                    SetProjectError(ex);
                    ClearProjectError();
                }
            }

            // The interval is set after the loop, whether or not any character was changed.
            SetInterval(this, slotIndex);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawOverlayText()
        {
            GTA.Font font = GTA.Font.ChaletLondon;
            double scale = 0.3;
            System.Drawing.Color highlight = System.Drawing.Color.FromArgb(255, 255, 200, 50);

            hudOverlay = new NativeCalls.NameRegistry();
            NativeCalls.NameRegistry overlay = (NativeCalls.NameRegistry)hudOverlay;
            // Lines are spaced 30 apart. The first and fourth lines use the highlight color, and
            // the rest use the default color.
            overlay.LineHeight = 30;
            overlay.AddLine((string)GetLocalizedText(7212), font, scale, highlight);
            overlay.AddLine(HashLookup.GetString(7230), GTA.Font.ChaletLondon, 0.3, default(System.Drawing.Color));
            overlay.AddLine((string)GetLocalizedText(7300), GTA.Font.ChaletLondon, 0.3, default(System.Drawing.Color));
            overlay.AddLine((string)GetLocalizedText(7366), font, scale, highlight);
            overlay.AddLine((string)GetLocalizedText(7406), GTA.Font.ChaletLondon, 0.3, default(System.Drawing.Color));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowHelpText()
        {
            // The flag is cleared right after the check, so the help sequence plays only once.
            if (!keepRunning)
            {
                return;
            }

            keepRunning = false;

            BeginEffect(GetLocalizedText(7464));
            EndEffect(GetLocalizedText(7492));
            NativeCalls.StartEffect(GetLocalizedText(7526));
            EndEffect(GetLocalizedText(7556));
            EndEffect(GetLocalizedText(7594));
            EndEffect(GetLocalizedText(7616));
            NativeCalls.StartEffect(HashLookup.GetString(7644));
            EndEffect(HashLookup.GetString(7676));
            EndEffect(GetLocalizedText(7710));
            EndEffect(GetLocalizedText(7744));
            NativeCalls.StartEffect(GetLocalizedText(7556));
            EndEffect(GetLocalizedText(7526));
            NativeCalls.StartEffect(GetLocalizedText(7616));
            EndEffect(GetLocalizedText(7644));
            EndEffect(HashLookup.GetString(7772));
            EndEffect(GetLocalizedText(7812));
            NativeCalls.StartEffect(GetLocalizedText(7864));
            EndEffect(HashLookup.GetString(7904));
            EndEffect(GetLocalizedText(7928));
            EndEffect(HashLookup.GetString(7710));
            NativeCalls.StartEffect(GetLocalizedText(7676));
            EndEffect(GetLocalizedText(7812));
            NativeCalls.StartEffect(GetLocalizedText(7556));
            NativeCalls.StartEffect(GetLocalizedText(7526));
            EndEffect(GetLocalizedText(7772));
            EndEffect(HashLookup.GetString(7744));
            EndEffect(HashLookup.GetString(7864));
            EndEffect(GetLocalizedText(7904));
            EndEffect(GetLocalizedText(7928));
            EndEffect(GetLocalizedText(7710));
            EndEffect(HashLookup.GetString(7616));
            NativeCalls.StartEffect(GetLocalizedText(7772));
            EndEffect(GetLocalizedText(7812));
            EndEffect(GetLocalizedText(7772));
            EndEffect(HashLookup.GetString(7812));
            NativeCalls.StartEffect(HashLookup.GetString(7644));
            EndEffect(HashLookup.GetString(7616));
            EndEffect(HashLookup.GetString(7644));
            EndEffect(GetLocalizedText(7616));
            EndEffect(GetLocalizedText(7812));
            EndEffect(HashLookup.GetString(7772));
            NativeCalls.StartEffect(HashLookup.GetString(7594));
            ShowHelpSequence();
        }
    }
}
