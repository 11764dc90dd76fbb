using System;
using System.Linq;
using System.Runtime.CompilerServices;
using IniFiles;
using Microsoft.VisualBasic.CompilerServices;

namespace App
{
    public partial class MediaPlayer
    {
        public partial class Actions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool TryDispatch()
            {
                this.ResetState(false, false);
                // Identity is trimmed before comparing, so a value made only of whitespace counts
                // as empty. The comparison is ordinal and case-sensitive.
                bool identityEmpty = Operators.CompareString((string)TrimText(this.Identity), "", false) == 0;
                if (identityEmpty)
                {
                    // The second reset runs only when the identity is blank. The check below
                    // re-reads Identity after this reset, so it sees whatever the reset left
                    // behind.
                    this.ResetState(false, true);
                }

                // If the identity is still blank after the reset, the player is prompted. This
                // path always returns false, even when the prompt succeeds, so the caller has to
                // dispatch again on a later call.
                if (CompareStrings(TrimText(this.Identity), "", false) == 0)
                {
                    bool flag2 = ToBool(Engine.NativeCalls.ShowPrompt(this.GetSubtitleText(), this.GetErrorText(), true, this.GetHelpText(), true, 0.3, 0, 80, (string)this.GetLocalizedString(16628), 0));
                    // The identity given is kept where the reset above reads it, so the next
                    // dispatch sends it.
                    if (flag2)
                    {
                        new IniFile(this.ReadCachedName(), "").WriteValue(this.ReadKeySafe(), this.GetTextSafe(), Engine.NativeCalls.PromptAnswer);
                    }
                    // The one-second wait happens only when the prompt reported success and the
                    // address ReadSafely names answers with the acceptance. A cancelled prompt
                    // returns at once.
                    if (flag2 && this.IsAvailable(this.ReadSafely()))
                    {
                        WaitMilliseconds(1000);
                    }
                    return false;
                }

                // With an identity present that its address (BuildTargetLabel) does not answer
                // with the acceptance, nothing is marked ready.
                if (!this.IsAvailable(this.BuildTargetLabel()))
                {
                    return false;
                }

                // IsReady is set before the one-second wait, so anything that runs during the wait
                // already sees the ready state.
                this.IsReady = true;
                GTA.Script.Wait(1000);
                // The settings file is reopened from the cached name on every successful dispatch.
                IniFile iniFile = new IniFile(this.ReadCachedName(), "");
                ForwardEfFlag(iniFile, this.GetDescription2(), this.GetTextSafe(), false);
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string LoadValueOrEmpty()
            {
                // Any failure in the lookup is swallowed, and the method returns an empty string
                // rather than throwing.
                var result = "";
                try
                {
                    result = Localization.HashLookup.GetString(68510);
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    result = "";
                    ClearError();
                }

                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SplitPair(string text, ref string first, ref string second)
            {
                // The split only happens when the text contains the localized marker. Otherwise
                // both outputs receive the whole text.
                if (ContainsText(text, GetLocalizedString(39362)))
                {
                    // Splitting uses ';' even though the gate above tests a different string. For
                    // example, "a;b;c" gives first "a" and second "b", and "c" is dropped.
                    string[] array = text.Split(new[]
                    {
                        ';'
                    });
                    // With no ';' in the text, Split returns one element, so both outputs fall
                    // back to the whole text.
                    if (array.Count<string>() > 1)
                    {
                        first = array[0];
                        second = array[1];
                    }
                    else
                    {
                        first = text;
                        second = text;
                    }
                }
                else
                {
                    first = text;
                    second = text;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string GetTextSafe()
            {
                // This reader and the ones below follow the same rule. Any exception is recorded
                // and then cleared, and the caller gets an empty string, never an exception.
                string result;
                try
                {
                    result = (string)GetLocalizedString(4922);
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    result = "";
                    ClearError();
                }

                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string BuildLabel2()
            {
                string @string;
                try
                {
                    // The enabled flag selects which localized suffix is appended to the header.
                    if (this.IsEnabled)
                    {
                        @string = (string)ConcatTwo(GetHeaderText(), GetLocalizedString(68578));
                    }
                    else
                    {
                        @string = string.Concat(GetHeaderText(), (string)GetLocalizedString(68566));
                    }
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    @string = "";
                    ClearError();
                }

                return @string;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string ReadLabelSafe()
            {
                string result;
                try
                {
                    result = Localization.HashLookup.GetString(68590);
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    result = "";
                    ClearError();
                }

                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string ReadNameSafe()
            {
                string result;
                try
                {
                    result = Localization.HashLookup.GetString(68686);
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    result = "";
                    ProjectData.ClearProjectError();
                }

                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string ReadTitleSafe()
            {
                string result;
                try
                {
                    result = (string)GetLocalizedString(68740);
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    result = "";
                    ClearError();
                }

                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string ReadValueSafe()
            {
                string result;
                try
                {
                    result = (string)GetLocalizedString(68762);
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    result = "";
                    ClearError();
                }

                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string ReadPathSafe()
            {
                string result;
                try
                {
                    result = (string)GetLocalizedString(68826);
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    result = "";
                    ClearError();
                }

                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string ReadKeySafe()
            {
                string result;
                try
                {
                    result = (string)GetLocalizedString(68998);
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    result = "";
                    ClearError();
                }

                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string ReadHeaderSafe()
            {
                string result;
                try
                {
                    result = (string)ConcatTwo(GetHeaderText(), GetLocalizedString(69098));
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    result = "";
                    ClearError();
                }

                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string ReadFooterSafe()
            {
                string result;
                try
                {
                    result = (string)GetLocalizedString(69116);
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    result = "";
                    ClearError();
                }

                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string BuildFullPath()
            {
                // Details is appended after the suffix, so an entry path differs per Details
                // value. A failure yields an empty path, which is then passed on to LoadEntry.
                string result = "";
                try
                {
                    if (this.IsEnabled)
                    {
                        result = (string)ConcatThree(GetHeaderText(), Localization.HashLookup.GetString(69136), this.Details);
                    }
                    else
                    {
                        result = (string)ConcatThree(GetHeaderText(), GetLocalizedString(69172), this.Details);
                    }
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    result = "";
                    ClearError();
                }

                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string ReadTagSafe()
            {
                string @string;
                try
                {
                    @string = (string)GetLocalizedString(69208);
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    @string = "";
                    ClearError();
                }

                return @string;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string ReadCodeSafe()
            {
                string result;
                try
                {
                    result = Localization.HashLookup.GetString(69256);
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    result = "";
                    ClearError();
                }

                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Refresh()
            {
                // The disabled and enabled states read from different entries built from the same
                // header and Details.
                if (!this.IsEnabled)
                {
                    LoadEntry(string.Concat(GetHeaderText(), Localization.HashLookup.GetString(69296), (string)this.Details), null, false);
                }
                else
                {
                    LoadEntry((string)ConcatThree(GetHeaderText(), Localization.HashLookup.GetString(69330), this.Details), null, false);
                }

                // ParseEntry must run after LoadEntry, because ConfigSource is only meaningful
                // once the new entry is parsed.
                this.ParseEntry();
                try
                {
                    // If ConfigSource is not a valid integer, Progress keeps its previous value
                    // rather than being reset.
                    this.Progress = ParseInt(this.ConfigSource);
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    ClearError();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UpdateStatus()
            {
                // IsComplete is cleared before the refresh, so it reads false while the refresh
                // runs, including when the refresh leaves Progress unchanged.
                this.IsComplete = false;
                this.Refresh();
                // Completion requires exactly 1000. For example, a progress of 999 or 1001 leaves
                // IsComplete false.
                this.IsComplete = (this.Progress == 1000);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ApplyReplacement()
            {
                // AllowInput starts false, so it ends true only when the parsed source equals the
                // tag string.
                this.AllowInput = false;
                this.LoadEntry(this.BuildFullPath(), null, false);
                this.ParseEntry();
                // The comparison is ordinal and case-sensitive. An empty tag, from a failed read,
                // matches only an empty source.
                var flag = (Operators.CompareString((string)this.ConfigSource, this.ReadTagSafe(), false) == 0);

                if (flag)
                {
                    this.AllowInput = true;
                    // InputState gets ConfigSource in both branches. Only AllowInput differs
                    // between them.
                    this.InputState = this.ConfigSource;
                }
                else
                {
                    this.InputState = this.ConfigSource;
                }

                // The placeholder is replaced by a localized prefix followed by Replacement,
                // applied to every occurrence in the stored input.
                this.InputState = ((string)this.InputState).Replace(Localization.HashLookup.GetString(69364), (string)ConcatTwo(GetLocalizedString(69392), this.Replacement));
            }
        }
    }
}
