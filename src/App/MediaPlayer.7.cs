using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using GTA;
using App;
using Engine;
using IniFiles;
using Localization;

namespace App {
    public partial class MediaPlayer {

        public partial class Actions {

            public void ProcessCommand()
            {
                ShowSubtitleFor(GetLocalizedString(66916), 50000);
                string input = (string)GetUserInput(100);
                ShowSubtitle("");
                // An empty or missing reply ends the command here with a notification, so nothing
                // is reset, loaded or sent when the player gives no text.
                bool hasInput = GetTextLength(input) > 0;
                if (!hasInput)
                {
                    NativeCalls.ShowNotification(GetLocalizedString(67534), HashLookup.GetString(67116), false, (string)GetLocalizedString(16620), true, 0.3d, 0, 80, (string)GetLocalizedString(16628), 0);
                    return;
                }

                // Reset and load run before the media name is read, so the message below carries
                // the details of the freshly loaded media rather than stale ones.
                ResetState(false, false);
                LoadMedia();
                string mediaName = GetMediaName();
                // The message is built by plain concatenation in this fixed order, ending with the
                // player's text; reordering the pieces changes what the receiver sees.
                SendMessage(BuildLabel() + ShuffleCharacters((string)Identity) + HashLookup.GetString(64380) + (string)Details + (string)GetLocalizedString(59788) + mediaName + (string)GetLocalizedString(66976) + input, null, true);
                // State is refreshed after sending, so the notification branch below reads
                // ConfigSource as it stands after the message went out.
                RefreshState();

                // Comparisons are ordinal and case-sensitive (the false argument), so a source
                // differing only in case falls through to the final branch.
                if (Operators.CompareString((string)ConfigSource, (string)GetLocalizedString(62974), false) == 0)
                {
                    NativeCalls.ShowNotification(HashLookup.GetString(66994), (string)GetLocalizedString(67116), false, (string)GetLocalizedString(16620), true, 0.3d, 0, 80, (string)GetLocalizedString(16628), 0);
                    // Only this source writes to the settings file; the other branches just
                    // notify.
                    IniFile iniFile = new IniFile(ReadCachedName(), "");
                    ForwardEfFlag(iniFile, GetDescription2(), GetTextSafe(), false);
                }
                else if (CompareStrings(ConfigSource, GetLocalizedString(67156), false) == 0)
                {
                    NativeCalls.ShowNotification(GetLocalizedString(67164), (string)GetLocalizedString(67116), false, (string)GetLocalizedString(16620), true, 0.3d, 0, 80, HashLookup.GetString(16628), 0);
                }
                else if (CompareStrings(ConfigSource, HashLookup.GetString(67198), false) == 0)
                {
                    NativeCalls.ShowNotification(GetLocalizedString(67206), HashLookup.GetString(67116), false, HashLookup.GetString(16620), true, 0.3d, 0, 80, (string)GetLocalizedString(16628), 0);
                }
                else if (Operators.CompareString((string)ConfigSource, (string)GetLocalizedString(67298), false) == 0)
                {
                    NativeCalls.ShowNotification(GetLocalizedString(67316), (string)GetLocalizedString(67116), false, (string)GetLocalizedString(16620), true, 0.3d, 0, 80, (string)GetLocalizedString(16628), 0);
                }
                else if (CompareStrings(ConfigSource, GetLocalizedString(67448), false) == 0)
                {
                    NativeCalls.ShowNotification(GetLocalizedString(67462), (string)GetLocalizedString(67116), false, (string)GetLocalizedString(16620), true, 0.3d, 0, 80, (string)GetLocalizedString(16628), 0);
                }
                else if (CompareStrings(ConfigSource, HashLookup.GetString(64080), false) == 0)
                {
                    NativeCalls.ShowNotification(GetLocalizedString(67516), HashLookup.GetString(67116), false, (string)GetLocalizedString(16620), true, 0.3d, 0, 80, (string)GetLocalizedString(16628), 0);
                }
                else
                {
                    // Any unmatched source is reported by appending its raw value to a prefix
                    // text, which keeps unknown values visible to the player.
                    NativeCalls.ShowNotification(ConcatTwo(GetLocalizedString(62684), ConfigSource), HashLookup.GetString(67116), false, HashLookup.GetString(16620), true, 0.3d, 0, 80, (string)GetLocalizedString(16628), 0);
                }
            }

            /// <summary>
            /// Each key is read from the settings file, and the current value is written back as
            /// the default when the entry is absent, so missing entries are filled on first load.
            /// </summary>
            void LoadKeyBindings()
            {
                IniFile iniFile = new IniFile(ReadCachedName(), "");
                ForwardKey = iniFile.ReadOrWriteKeys(HashLookup.GetString(67574), GetTextSafe(), ForwardKey, true);
                BackwardKey = iniFile.ReadOrWriteKeys((string)GetLocalizedString(67608), GetTextSafe(), BackwardKey, true);
                DownKey = iniFile.ReadOrWriteKeys(HashLookup.GetString(67630), GetTextSafe(), DownKey, true);
                PauseKey = iniFile.ReadOrWriteKeys((string)GetLocalizedString(67660), GetTextSafe(), PauseKey, true);
                ExtraKey = iniFile.ReadOrWriteKeys((string)GetLocalizedString(67676), GetTextSafe(), ExtraKey, true);
            }

            /// <summary>
            /// The prefix is removed only when the name starts with it and is not exactly it, so a
            /// key whose whole name equals the prefix is shown unchanged rather than as an empty
            /// string.
            /// </summary>
            string FormatMenuKey()
            {
                string str = default(string);
                string s = ForwardKey.ToString().ToUpper();
                if (CompareStrings(s, GetLocalizedString(67700), false) != 0 && StartsWithText(s, GetLocalizedString(67700)))
                {
                    // Replace removes every occurrence of the prefix, not just the leading one, so
                    // a name containing it again further on loses that part too.
                    s = s.Replace((string)GetLocalizedString(67700), "");
                }

                str = s;
                return str;
            }

            string FormatUpKey()
            {
                string str = default(string);
                string s = (string)ToUpperText(BackwardKey.ToString());
                if (CompareStrings(s, HashLookup.GetString(67700), false) != 0 && StartsWithText(s, HashLookup.GetString(67700)))
                {
                    s = (string)ReplaceText(s, GetLocalizedString(67700), "");
                }

                str = s;
                return str;
            }

            string FormatDownKey()
            {
                string str = default(string);
                string s = (string)ToUpperText(DownKey.ToString());
                if (CompareStrings(s, GetLocalizedString(67700), false) != 0 && s.StartsWith((string)GetLocalizedString(67700)))
                {
                    s = (string)ReplaceText(s, GetLocalizedString(67700), "");
                }

                str = s;
                return str;
            }

            string FormatToggleKey()
            {
                string str = default(string);
                string s = (string)ToUpperText(PauseKey.ToString());
                if (CompareStrings(s, HashLookup.GetString(67700), false) != 0 && StartsWithText(s, GetLocalizedString(67700)))
                {
                    s = (string)ReplaceText(s, GetLocalizedString(67700), "");
                }

                str = s;
                return str;
            }

            string FormatExtraKey()
            {
                string str = default(string);
                string s = (string)ToUpperText(ExtraKey.ToString());
                if (CompareStrings(s, GetLocalizedString(67700), false) != 0 && StartsWithText(s, GetLocalizedString(67700)))
                {
                    s = s.Replace(HashLookup.GetString(67700), "");
                }

                str = s;
                return str;
            }

            /// <summary>
            /// On any failure this returns an empty string instead of throwing, so menu building
            /// never stops on a missing text.
            /// </summary>
            string ReadSafely()
            {
                string str = default(string);
                try
                {
                    str = (string)GetLocalizedString(67706);
                }

                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    str = "";
                    ClearError();
                }

                return str;
            }

            /// <summary>
            /// The text depends on IsEnabled at call time; callers must re-read it after toggling.
            /// </summary>
            string GetStatusText2()
            {
                string str = default(string);
                try
                {
                    bool flag = IsEnabled;
                    if (flag)
                    {
                        str = HashLookup.GetString(67706);
                    }
                    else
                    {
                        str = (string)GetLocalizedString(67786);
                    }
                }

                catch (Exception ex)
                {
                    RecordError(ex);
                    str = "";
                    ClearError();
                }

                return str;
            }

            string GetTitleText()
            {
                string str = default(string);
                try
                {
                    bool flag = IsEnabled;
                    string server = ReadServerAddress();
                    // A server address in the mod's settings stands for both.
                    if (server.Length > 0)
                    {
                        str = server;
                    }
                    else if (flag)
                    {
                        str = (string)GetLocalizedString(67914);
                    }
                    else
                    {
                        str = (string)GetLocalizedString(51712);
                    }
                }

                catch (Exception ex)
                {
                    RecordError(ex);
                    str = "";
                    ClearError();
                }

                return str;
            }

            /// <summary>
            /// The label joins the title, which can be empty on failure, with the shuffled
            /// identity.
            /// </summary>
            string BuildTargetLabel()
            {
                string str = default(string);
                str = (string)ConcatTwo(GetTitleText(), ShuffleCharacters((string)Identity));
                return str;
            }

            string GetDescription2()
            {
                string str = default(string);
                try
                {
                    str = (string)GetLocalizedString(68306);
                }

                catch (Exception ex)
                {
                    RecordError(ex);
                    str = "";
                    ProjectData.ClearProjectError();
                }

                return str;
            }

            string GetSubtitleText()
            {
                string str = default(string);
                try
                {
                    str = HashLookup.GetString(68322);
                }

                catch (Exception ex)
                {
                    RecordError(ex);
                    str = "";
                    ProjectData.ClearProjectError();
                }

                return str;
            }

            string GetErrorText()
            {
                string str = default(string);
                try
                {
                    str = HashLookup.GetString(68432);
                }

                catch (Exception ex)
                {
                    RecordError(ex);
                    str = "";
                    ClearError();
                }

                return str;
            }

            string GetHelpText()
            {
                string str = default(string);
                try
                {
                    str = (string)GetLocalizedString(68472);
                }

                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    str = "";
                    ClearError();
                }

                return str;
            }

            string GetPromptText()
            {
                string str = default(string);
                try
                {
                    str = HashLookup.GetString(50982);
                }

                catch (Exception ex)
                {
                    RecordError(ex);
                    str = "";
                    ProjectData.ClearProjectError();
                }

                return str;
            }

            /// <summary>
            /// Returns an empty string if either part fails, never a half-built line.
            /// </summary>
            string GetStatusLine()
            {
                string str = default(string);
                try
                {
                    str = GetHeaderText() + HashLookup.GetString(50796);
                }

                catch (Exception ex)
                {
                    RecordError(ex);
                    str = "";
                    ClearError();
                }

                return str;
            }

            /// <summary>
            /// Returns false when ConfigSource contains the match text, after showing a prompt;
            /// otherwise clears the subtitle and returns true. The status line is sent before the
            /// check in both cases.
            /// </summary>
            public bool TryExecute()
            {
                bool flag = false;
                SendMessage(GetStatusLine(), null, true);
                RefreshState();
                // Contains is a case-sensitive substring test, so a source that merely includes
                // the match text also takes the prompt path.
                bool flag2 = ((string)ConfigSource).Contains(GetMatchText());
                if (flag2)
                {
                    // The subtitle is cleared for 100 ms in both branches, replacing any earlier
                    // long subtitle.
                    GTA.UI.ShowSubtitle("", 100);
                    NativeCalls.ShowNotification(GetPromptText(), (string)Caption, false, (string)GetLocalizedString(16620), true, 0.3d, 0, 80, HashLookup.GetString(16628), 0);
                    flag = false;
                }
                else
                {
                    ShowSubtitleFor("", 100);
                    flag = true;
                }

                return flag;
            }

        }

    }

}
