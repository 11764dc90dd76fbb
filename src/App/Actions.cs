// The activation check's transport: LoadEntry starts a request to the activation server's
// address through the WebClient wrappers (SetProxy, StartDownloadString, ...), and ParseEntry
// keeps the answer in ConfigSource. The address is a hidden text unless the mod's settings name
// one (ReadServerAddress). Several texts here are hidden texts of their own number, or come from
// the safe readers (ReadPathSafe and the like), which give "" on a failure.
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

namespace App
{
    partial class MediaPlayer
    {
        partial class Actions
        {
            // Starts locked and not activated (StatusCode -2, as an unknown answer leaves it), with
            // no identity and no answer, so a start-up that fails before a check keeps the gate
            // shut. The first ProcessEntries runs its check (IsActive), and until an answer gives
            // the interval a round of the panel is due every minute of play (Level).
            public Actions()
            {
                ScriptHost.Bootstrap.kjx();
                Identity = "";
                ConfigSource = "";
                Path = "";
                mediaSource = "";
                Caption = "";
                Details = "";
                Replacement = "";
                InputState = "";
                Items = new List<Trainer.MenuScreen>();
                IsActive = true;
                IsLocked = true;
                StatusCode = -2.0;
                Level = 1;
            }

            // A locked module shows its panel when a gated action asks for it.
            internal bool HasSession() { return IsLocked; }

            internal object GetStatusText() { return GetLocalizedString(69410); }

            internal void ShowSubtitleFor(object p0, int p1) { UI.ShowSubtitle((string)p0, p1); }

            internal void WaitMilliseconds(int p0) { Script.Wait(p0); }

            internal void ApplyOptions(bool p0, bool p1) { ResetState(p0, p1); }

            // The mod's text with the number key; HashLookup keeps them hidden.
            internal object GetLocalizedString(int key)
            {
                return Localization.HashLookup.kgy(key);
            }

            internal object TrimText(object text) { return ((string)text).Trim(); }

            // The entries depend on IsEnabled (which server answers): a changed IsEnabled forgets
            // the last answer.
            internal void ResetEntries() { ResetState(false, false); }

            internal void ShowSubtitle(object text)
            {
                UI.ShowSubtitle((string)text);
            }

            internal string BuildFullMessage() { return BuildLabel2(); }

            // The identity as it goes into an address.
            internal string ShuffleCharacters(string p0) { return Uri.EscapeDataString(p0 ?? ""); }

            internal object IntToText(int value) { return Conversions.ToString(value); }

            internal void WriteLog(string p0, object p1, bool p2) { LoadEntry(p0, p1, p2); }

            internal void SaveState() { ParseEntry(); }

            internal object ConcatTwo(object first, object second) { return (string)first + (string)second; }

            // The digest of a name that an answer of the server is compared with (hexadecimal MD5
            // of its UTF-8 bytes).
            internal object ResolveName(object p0)
            {
                using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                {
                    return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Conversions.ToString(p0)))).Replace("-", "");
                }
            }

            internal object ToLowerText(object text) => ((string)text).ToLower();

            internal object ConcatThree(object first, object second, object third) { return (string)first + (string)second + (string)third; }

            // Keeps the exception as the project's last error, as a VB Catch does; ClearError
            // clears it.
            internal void RecordError(object error)
            {
                ProjectData.SetProjectError((Exception)error);
            }

            internal void ClearError()
            {
                ProjectData.ClearProjectError();
            }

            internal DateTime GetNow()
            {
                return Microsoft.VisualBasic.DateAndTime.Now;
            }

            internal void CallNative(Hash hash, object arguments) {
                // The arguments object must be an InputArgument array, typically built from
                // ToPedArgument and ToNativeInt results; a plain object array fails the cast.
                Function.Call(hash, (InputArgument[])arguments);
            }

            internal object GetPlayer() {
                return Game.Player;
            }

            internal object GetPlayerCharacter(object player) => ((Player)player).Character;

            internal Color MakeColor(int alpha, int red, int green, int blue)
            {
                // Each component must lie between 0 and 255, or Color.FromArgb throws
                // ArgumentException. The alpha value comes first, before red, green and blue.
                return Color.FromArgb(alpha, red, green, blue);
            }

            // A rectangle centred on (p0, p1), p2 wide and p3 high, in screen units.
            internal void DrawBox(double p0, double p1, double p2, double p3, System.Drawing.Color p4) { Function.Call(Hash.DRAW_RECT, p0, p1, p2, p3, (int)p4.R, (int)p4.G, (int)p4.B, (int)p4.A); }

            internal object GetSectionName() { return ReadPathSafe(); }

            internal object ToText(object value)
            {
                return Conversions.ToString(value);
            }

            internal Color GetWhiteColor()
            {
                return Color.White;
            }

            // The address of the activation server that IsEnabled selects; the request's path
            // follows it.
            internal string GetHeaderText() { return GetTitleText(); }

            // The activation server's address in the mod's settings file (its own section, key
            // ActivationServer), "" when absent: when set, the module's requests go there.
            internal string ReadServerAddress()
            {
                return new IniFile("", Engine.NativeCalls.GetScriptName()).ReadOrWriteString((string)Engine.NativeCalls.GetSectionName(), "ActivationServer", "", false).Trim();
            }

            internal bool IsKeyPressed(Keys key)
            {
                return global::Engine.NativeCalls.IsKeyPressed(key);
            }

            internal bool Evaluate(string p0) { return jih(p0); }

            internal static bool ToBool(object value) {
                return Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(value);
            }

            internal object CurrentProcess() { return System.Diagnostics.Process.GetCurrentProcess(); }

            internal static void DetachEntity(object entity)
            {
                ((Entity)entity).Detach();
            }

            internal void ClearPedTasks(object tasks) => ((Tasks)tasks).ClearAllImmediately();

            internal static object GetPedTask(object ped)
            {
                return ((Ped)ped).Task;
            }

            // Freezes the entity where it is, or lets it move again.
            internal void SetEntityFrozen(object entity, bool value)
            {
                ((Entity)entity).FreezePosition = value;
            }

            internal object PedToArgument(object ped)
            {
                // The ped is cast to GTA.Ped first, so passing any other entity type
                // throws before the conversion to an argument.
                return (GTA.Native.InputArgument)(GTA.Ped)ped;
            }

            internal object IntToArgument(int value)
            {
                return (GTA.Native.InputArgument)value;
            }

            internal object StringToArgument(object value)
            {
                return (GTA.Native.InputArgument)(string)value;
            }

            // A sound from the entity p2 (p0: sound id, p3: its bank).
            internal void InvokeWithArgs(int p0, object p1, object p2, object p3) { Engine.NativeCalls.PlaySoundFromEntity(p0, p1, p2, (string)p3); }

            internal void HandleShortcut() { ProcessCommand(); }

            internal object ConcatArray(string[] p0) { return string.Concat(p0); }

            // Opens the module's page (GetTitle) in the player's browser.
            internal void DownloadUpdate()
            {
                try
                {
                    System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(GetTitle());
                    SetUseShellExecute(startInfo, true);
                    SetCreateNoWindow(startInfo, true);
                    StartProcess2(startInfo);
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    ClearError();
                }
            }

            internal bool TryRunEntries() { return TryExecute(); }

            // Forgets the last answer; with p1 the identity is read again from the settings file
            // (p0 is false at every call).
            internal void ResetState(bool p0, bool p1)
            {
                reply = "";
                ConfigSource = "";
                if (p1)
                {
                    IniFile settings = new IniFile(ReadCachedName(), "");
                    Identity = settings.ReadOrWriteString(ReadKeySafe(), GetTextSafe(), (string)Identity, true);
                }
            }

            // Whether a request to the address o (through LoadEntry, waiting for it) is answered
            // with the acceptance, the answer ProcessCommand takes as accepted.
            internal bool IsAvailable(object o)
            {
                LoadEntry((string)o, null, true);
                ParseEntry();
                return CompareStrings(ConfigSource, GetLocalizedString(62974), false) == 0;
            }

            internal static bool ContainsText(object text, object part) => ((string)text).Contains((string)part);

            // The transport: starts fetching the address p0 through the WebClient wrappers (p1: the
            // proxy, null for none; p2: wait for the answer here). ParseEntry puts the answer in
            // ConfigSource; a failed or refused request answers nothing.
            internal void LoadEntry(string p0, object p1, bool p2)
            {
                reply = null;
                try
                {
                    System.Net.WebClient client = new System.Net.WebClient();
                    SetProxy(client, p1);
                    SetHeaders(client, new System.Net.WebHeaderCollection());
                    AddDownloadStringCompleted(client, new System.Net.DownloadStringCompletedEventHandler(OnReply));
                    StartDownloadString(client, new Uri(p0));
                }
                catch (Exception ex)
                {
                    RecordError(ex);
                    reply = "";
                    ClearError();
                }
                if (p2)
                {
                    WaitForReply();
                }
            }

            // The answer of the last request: null while it is under way.
            private volatile string reply = "";

            private void OnReply(object sender, System.Net.DownloadStringCompletedEventArgs e)
            {
                reply = IsCancelled(e) || GetError(e) != null ? "" : (string)GetDownloadResult(e);
            }

            // Waits up to ten seconds; a request still under way then counts as unanswered.
            private void WaitForReply()
            {
                DateTime end = GetNow().AddSeconds(10d);
                while (reply == null && GetNow() < end)
                {
                    WaitMilliseconds(10);
                }
                if (reply == null)
                {
                    reply = "";
                }
            }

            internal void ParseEntry()
            {
                WaitForReply();
                ConfigSource = reply.Trim();
            }

            internal void SetDisplayState(bool p0, bool p1) { ResetState(p0, p1); }

            internal void ShowNotification(string p0, object p1, bool p2) { LoadEntry(p0, p1, p2); }

            internal void RefreshDisplay() { ParseEntry(); }

            internal static bool StartsWithText(object text, object prefix) { return ((string)text).StartsWith((string)prefix); }

            internal object FormatNumber(double p0) { return Strings.FormatNumber(p0, 2); }

            internal void SendMessage(string p0, object p1, bool p2) { LoadEntry(p0, p1, p2); }

            internal void RefreshState() { ParseEntry(); }

            internal string GetMatchText() { return ReadCodeSafe(); }

            internal object jju() { return ReadLabelSafe(); }

            internal object jjv() { return GetLocalizedString(69430); }

            internal object LoadValue() { return ReadValueSafe(); }

            internal void jjo(string p0, object p1, bool p2) { LoadEntry(p0, p1, p2); }

            internal void jjs() { ParseEntry(); }

            internal object GetDisplayName() { return ReadNameSafe(); }

            internal object ConcatObjects(object p0, object p1) { return Operators.ConcatenateObject(p0, p1); }

            internal object GetTitle2() { return ReadTitleSafe(); }

            internal static object GetErrorMessage(object exception)
            {
                return ((Exception)exception).Message;
            }

            internal void jjb(bool p0, bool p1) { ResetState(p0, p1); }

            internal object LoadFallbackValue() { return LoadValueOrEmpty(); }

            internal object GetFooterText() { return ReadFooterSafe(); }

            internal object GetStatusMessage() { return GetLocalizedString(69450); }

            // Sends p0 and waits: true when an answer came.
            internal bool jih(string p0)
            {
                LoadEntry(p0, null, true);
                ParseEntry();
                return ((string)ConfigSource).Length > 0;
            }

            internal object GetDescription() { return GetHeaderText(); }

            internal object GetHeaderText2() { return GetLocalizedString(69470); }

            internal object jhz() { return GetStatusText(); }

            internal System.TimeSpan GetProcessorTime(object p0) { return ((System.Diagnostics.Process)p0).TotalProcessorTime; }

            internal void StopCameraShake() { GameplayCamera.StopShaking(); }

            internal double RoundNumber(double p0) { return Math.Round(p0); }

            internal void jjj() { ProcessCommand(); }
        }
    }
}
