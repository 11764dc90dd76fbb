using System;
using System.Linq;
using IniFiles;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Trainer;

namespace App
{
    public partial class MediaPlayer
    {
        public partial class Actions
        {
            public void ProcessEntries(bool inputOnly = false)
            {
                try
                {
                    // IsActive works as a one-shot gate: it is cleared before any other work, so
                    // repeated calls return here until something sets it to true again. TryProcess
                    // does that before each call.
                    if (!IsActive)
                    {
                        return;
                    }

                    // All run flags are reset at the start, so values left from an earlier run
                    // never carry over, even when this run exits early.
                    IsActive = false;
                    HasTimeout = false;
                    AllowInput = false;
                    IsComplete = false;
                    IsActive2 = false;
                    LoadKeyBindings();
                    HandleInput(inputOnly);
                    // In input-only mode the method stops after bindings and input, and IsActive
                    // stays false. A later call does nothing unless the gate is set again.
                    if (inputOnly)
                    {
                        return;
                    }

                    string path = (string)Path;
                    bool proceed = true;
                    // An exact match is the only path that sets IsActive back to true before
                    // returning, so the next call runs again without TryProcess.
                    if (Operators.CompareString(path, (string)GetLocalizedString(65198), false) == 0)
                    {
                        StatusCode = -2.0;
                        IsCompleted = false;
                        IsBusy = false;
                        IsActive = true;
                        IsReady2 = false;
                        return;
                    }

                    // Only this branch clears proceed. Its entry writes the settings file and ends
                    // here, skipping the status update and the header output.
                    if (path.StartsWith((string)GetLocalizedString(62974)))
                    {
                        StatusCode = 0.0;
                        proceed = false;
                        if (ContainsText(path, GetLocalizedString(39362)))
                        {
                            string[] parts = (string[])SplitText(path, new char[] { ';' });
                            // The entry must split into exactly three parts; with any other count
                            // nothing is written, and the run still ends here.
                            if (parts.Count() == 3)
                            {
                                IniFile settings = new IniFile(ReadCachedName(), "");
                                ForwardEfPair(settings, ToText(jju()), GetTextSafe(), parts[2]);
                                ForwardEfFlag(settings, GetDescription2(), GetTextSafe(), true);

                                object section = ToText(jjv());
                                string key = GetTextSafe();
                                string[] stamp = new string[5];
                                stamp[0] = (string)IntToText(((Random)GetRagdollService()).Next());
                                int millisecond = DateAndTime.Now.Millisecond;
                                // Checked addition, so an overflow throws and lands in the outer
                                // catch rather than wrapping.
                                stamp[1] = (string)IntToText(checked(millisecond + GetNow().Year));
                                stamp[2] = (string)IntToText(GetNow().Month);
                                stamp[3] = Conversions.ToString(DateAndTime.Now.Minute);
                                stamp[4] = (string)IntToText(GetNow().Hour);
                                // The stamp is five values joined in a fixed order: random value,
                                // millisecond plus year, month, minute, hour.
                                settings.WriteValue((string)section, key, (string)ConcatArray(stamp));

                                // The caption is written only when the stored value is empty, so
                                // an existing value is never overwritten.
                                if (CompareStrings(settings.ReadOrWriteString((string)ToText(LoadValue()), GetTextSafe(), "", true), "", false) == 0)
                                {
                                    ForwardEfPair(settings, ToText(LoadValue()), GetTextSafe(), Caption);
                                }
                            }
                        }
                    }
                    else if (path.StartsWith((string)GetLocalizedString(64068)))
                    {
                        StatusCode = -1.0;
                        if (path.Contains((string)GetLocalizedString(39362)))
                        {
                            string[] parts = (string[])SplitText(path, new char[] { ';' });
                            if (parts.Count() > 1)
                            {
                                // A level of -1 turns the -1 status back into 0, which makes
                                // TryProcess treat the run as not ready.
                                Level = ToInteger(parts[1]);
                                if (Level == -1)
                                {
                                    StatusCode = 0.0;
                                }
                            }
                        }
                    }
                    else if (StartsWithText(path, GetLocalizedString(64080)))
                    {
                        StatusCode = -1.0;
                        string[] parts = (string[])SplitText(path, new char[] { ';' });
                        if (parts.Count() > 1)
                        {
                            // Conversions.ToInteger throws on non-numeric text, and that exception
                            // goes to the outer catch, skipping the notification below.
                            Level = Conversions.ToInteger(parts[1]);
                            if (Level == -1)
                            {
                                StatusCode = 0.0;
                            }
                        }

                        Engine.NativeCalls.ebn(GetLocalizedString(64090), (string)Caption, false, (string)GetLocalizedString(16620), true, 0.3, 0, 80, (string)GetLocalizedString(16628), 0);
                    }
                    else
                    {
                        // Any other prefix is reported as unknown. The run still continues, since
                        // proceed stays true.
                        StatusCode = -2.0;
                        Engine.NativeCalls.edx(ConcatThree(Caption, GetLocalizedString(2440), path), true, true, false, "", 0);
                        Engine.NativeCalls.ebn(string.Concat(Localization.HashLookup.kgy(62684), path), (string)Caption, false, (string)GetLocalizedString(16620), true, 0.3, 0, 80, (string)GetLocalizedString(16628), 0);
                    }

                    if (!proceed)
                    {
                        return;
                    }

                    UpdateStatus();
                    // UpdateStatus can set IsComplete. In that case no header or menu output
                    // follows.
                    if (IsComplete)
                    {
                        return;
                    }

                    jjo(ReadHeaderSafe(), null, false);
                    jjs();

                    if (StartsWithText(ConfigSource, ToText(Operators.ConcatenateObject(GetDisplayName(), GetLocalizedString(39362)))))
                    {
                        string name = "";
                        string value = "";
                        SplitPair((string)ConfigSource, ref name, ref value);
                        try
                        {
                            // Only the boolean parse is guarded here. The conversion below throws
                            // to the outer catch if the value is not numeric.
                            HasTimeout = Conversions.ToDouble(value) > 0.0;
                        }
                        catch (Exception ex)
                        {
                            RecordError(ex);
                            ProjectData.ClearProjectError();
                        }

                        Retries = Conversions.ToInteger(value);
                    }
                    else if (StartsWithText(ConfigSource, ToText(ConcatObjects(GetTitle2(), GetLocalizedString(39362)))))
                    {
                        string name = "";
                        string value = "";
                        SplitPair((string)ConfigSource, ref name, ref value);
                        Engine.NativeCalls.ebn(value, (string)Caption, false, (string)GetLocalizedString(16620), true, 0.3, 0, 80, (string)GetLocalizedString(16628), 0);
                    }

                    if (!IsEnabled)
                    {
                        jjo((string)ConcatThree(GetHeaderText(), GetLocalizedString(65218), Details), null, false);
                    }
                    else
                    {
                        jjo((string)ConcatThree(GetHeaderText(), GetLocalizedString(65270), Details), null, false);
                    }

                    jjs();
                    try
                    {
                        // A parse failure leaves IsActive2 false, since it was reset at the start.
                        IsActive2 = ParseInt(ConfigSource) > 0;
                    }
                    catch (Exception ex)
                    {
                        RecordError(ex);
                        ProjectData.ClearProjectError();
                    }

                    ApplyReplacement();
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    Engine.NativeCalls.edx(string.Concat((string)Caption, (string)GetLocalizedString(64136), ex.Message), true, true, false, "", 0);
                    Engine.NativeCalls.ebn(ConcatTwo(GetLocalizedString(64192), GetErrorMessage(ex)), (string)Caption, false, Localization.HashLookup.kgy(16620), true, 0.3, 0, 80, (string)GetLocalizedString(16628), 0);
                    ClearError();
                }
            }

            public bool TryProcess()
            {
                jjb(false, false);
                IsActive = true;
                ProcessEntries(false);
                // A status of 0 means the entry was handled without becoming ready; only -1 and -2
                // go on to the subtitle and header.
                if (StatusCode > -1.0)
                {
                    Engine.NativeCalls.ebn(ToText(LoadFallbackValue()), (string)Caption, false, (string)GetLocalizedString(16620), true, 0.3, 0, 80, (string)GetLocalizedString(16628), 0);
                    return false;
                }

                // The subtitle stays on screen for 10000 ms, which is 10 seconds.
                ShowSubtitleFor(Conversions.ToString(GetFooterText()), 10000);
                jjo((string)ToText(ConcatObjects(ConcatObjects(GetHeaderText(), GetStatusMessage()), ShuffleCharacters((string)Identity))), null, true);
                jjs();

                // A display-name entry with a value ends here with success. All other paths below
                // return false.
                if (((string)ConfigSource).StartsWith((string)ToText(Operators.ConcatenateObject(GetDisplayName(), GetLocalizedString(39362)))))
                {
                    string name = "";
                    string value = "";
                    SplitPair((string)ConfigSource, ref name, ref value);
                    jih((string)ToText(Operators.ConcatenateObject(ConcatObjects(Operators.ConcatenateObject(ConcatObjects(Operators.ConcatenateObject(GetDescription(), ShuffleCharacters((string)Identity)), GetLocalizedString(65322)), GetHeaderText2()), Localization.HashLookup.kgy(65328)), value)));
                    return true;
                }

                if (((string)ConfigSource).StartsWith(Conversions.ToString(ConcatObjects(GetTitle2(), GetLocalizedString(39362)))))
                {
                    string name = "";
                    string value = "";
                    SplitPair((string)ConfigSource, ref name, ref value);
                    Engine.NativeCalls.ebn(value, (string)Caption, false, Localization.HashLookup.kgy(16620), true, 0.3, 0, 80, (string)GetLocalizedString(16628), 0);
                }
                else
                {
                    Engine.NativeCalls.ebn(ConfigSource, (string)Caption, false, (string)GetLocalizedString(16620), true, 0.3, 0, 80, (string)GetLocalizedString(16628), 0);
                }

                return false;
            }

            /// <summary>
            /// A failure in one screen is recorded and cleared, so the remaining screens still
            /// open; null entries are skipped.
            /// </summary>
            private void ProcessItems()
            {
                foreach (MenuScreen item in Items)
                {
                    try
                    {
                        if (item != null)
                        {
                            RunScriptMenu(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        RecordError(ex);
                        ClearError();
                    }
                }
            }

            /// <summary>
            /// Returns an empty string instead of throwing when the lookup fails.
            /// </summary>
            private string ReadCachedName()
            {
                string result;
                try
                {
                    result = (string)GetLocalizedString(41668);
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    result = "";
                    ProjectData.ClearProjectError();
                }

                return result;
            }

            /// <summary>
            /// Returns an empty string instead of throwing when the lookup fails.
            /// </summary>
            private string ReadText()
            {
                string result;
                try
                {
                    result = (string)GetLocalizedString(50686);
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    result = "";
                    ProjectData.ClearProjectError();
                }

                return result;
            }

            /// <summary>
            /// Returns an empty string instead of throwing when the lookup fails.
            /// </summary>
            private string ReadOptional()
            {
                string result;
                try
                {
                    result = (string)GetLocalizedString(50722);
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    result = "";
                    ProjectData.ClearProjectError();
                }

                return result;
            }
        }
    }
}
