// Members that src uses on App.MediaPlayer.Actions but that no file of it declared (notes: gaps.md, part B).
// A "TODO(app)" member has a placeholder body or is a plain field nothing sets yet; an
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

namespace App
{
    partial class MediaPlayer
    {
        partial class Actions
        {
            // TODO(app) placeholder; used at Combat/PedScript.10.cs:248
            internal bool HasSession() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.6.cs:25 and 2 more
            internal object GetStatusText() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.6.cs:25 and 6 more
            internal void ShowSubtitleFor(object p0, int p1) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.6.cs:26 and 10 more
            internal void WaitMilliseconds(int p0) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.6.cs:29 and 1 more
            internal void ApplyOptions(bool p0, bool p1) { throw new System.NotImplementedException(); }

            // Same helper as Combat.PedScript.PedState.ActivityState.GetLocalizedString (Combat/PedScript.46.cs:117); called at App/MediaPlayer.6.cs:34 and 237 more.
            internal object GetLocalizedString(int key)
            {
                return Localization.HashLookup.kgy(key);
            }

            // Same helper as Combat.PedScript.TrimText (Combat/PedScript.10.cs:91); called at App/MediaPlayer.6.cs:35 and 4 more.
            internal object TrimText(object text) { return ((string)text).Trim(); }

            // TODO(app) placeholder; used at App/MediaPlayer.6.cs:84 and 1 more
            internal void ResetEntries() { throw new System.NotImplementedException(); }

            // Same helper as Trainer.MenuScreen.ShowSubtitle (Trainer/MenuScreen.cs:1797); called at App/MediaPlayer.6.cs:91 and 1 more.
            internal void ShowSubtitle(object text)
            {
                UI.ShowSubtitle((string)text);
            }

            // TODO(app) placeholder; used at App/MediaPlayer.6.cs:102
            internal string BuildFullMessage() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.6.cs:103 and 8 more
            internal string ShuffleCharacters(string p0) { throw new System.NotImplementedException(); }

            // Same helper as Combat.PedScript.IntToText (Combat/PedScript.10.cs:166); called at App/MediaPlayer.6.cs:105 and 9 more.
            internal object IntToText(int value) { return Conversions.ToString(value); }

            // TODO(app) placeholder; used at App/MediaPlayer.6.cs:100
            internal void WriteLog(string p0, object p1, bool p2) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.6.cs:113
            internal void SaveState() { throw new System.NotImplementedException(); }

            // Same helper as Combat.PedScript.ConcatTwo (Combat/PedScript.10.cs:46); called at App/MediaPlayer.6.cs:119 and 17 more.
            internal object ConcatTwo(object first, object second) { return (string)first + (string)second; }

            // TODO(app) placeholder; used at App/MediaPlayer.6.cs:119 and 6 more
            internal object ResolveName(object p0) { throw new System.NotImplementedException(); }

            // Same helper as Trainer.MenuScreen.ToLowerText (Trainer/MenuScreen.cs:1767); called at App/MediaPlayer.6.cs:119 and 5 more.
            internal object ToLowerText(object text) => ((string)text).ToLower();

            // Same helper as Combat.PedScript.ConcatThree (Combat/PedScript.10.cs:171); called at App/MediaPlayer.6.cs:160 and 25 more.
            internal object ConcatThree(object first, object second, object third) { return (string)first + (string)second + (string)third; }

            // Same helper as Combat.PedScript.PedTracker.RecordError (Combat/PedScript.12.cs:152); called at App/MediaPlayer.6.cs:180 and 1 more.
            internal void RecordError(object error)
            {
                ProjectData.SetProjectError((Exception)error);
            }

            // Same helper as Combat.PedScript.PedTracker.EntityHelpers.ClearError (Combat/PedScript.13.cs:95); called at App/MediaPlayer.6.cs:181.
            internal void ClearError()
            {
                ProjectData.ClearProjectError();
            }

            // Same helper as Combat.PedScript.PedState.DashTracker.GetNow (Combat/PedScript.71.cs:267); called at App/MediaPlayer.6.cs:218 and 2 more.
            internal DateTime GetNow()
            {
                return Microsoft.VisualBasic.DateAndTime.Now;
            }

            // Same helper as Combat.PedScript.AvoidanceState.CallNative (Combat/PedScript.75.cs:23); called at App/MediaPlayer.6.cs:220 and 1 more.
            internal void CallNative(Hash hash, object arguments) {
                // The arguments object must be an InputArgument array, typically built from
                // ToPedArgument and ToNativeInt results; a plain object array fails the cast.
                Function.Call(hash, (InputArgument[])arguments);
            }

            // Same helper as Combat.PedScript.AvoidanceState.GetPlayer (Combat/PedScript.75.cs:41); called at App/MediaPlayer.6.cs:233 and 14 more.
            internal object GetPlayer() {
                return Game.Player;
            }

            // Same helper as Combat.PedScript.AvoidanceState.GetPlayerCharacter (Combat/PedScript.75.cs:53); called at App/MediaPlayer.6.cs:233 and 14 more.
            internal object GetPlayerCharacter(object player) => ((Player)player).Character;

            // Same helper as Combat.PedScript.PedState.MakeColor (Combat/PedScript.43.cs:111); called at App/MediaPlayer.6.cs:251 and 3 more.
            internal Color MakeColor(int alpha, int red, int green, int blue)
            {
                // Each component must lie between 0 and 255, or Color.FromArgb throws
                // ArgumentException. The alpha value comes first, before red, green and blue.
                return Color.FromArgb(alpha, red, green, blue);
            }

            // TODO(app) placeholder; used at App/MediaPlayer.6.cs:251 and 4 more
            internal void DrawBox(double p0, double p1, double p2, double p3, System.Drawing.Color p4) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.6.cs:256
            internal object GetSectionName() { throw new System.NotImplementedException(); }

            // Same helper as App.MediaPlayer.OptionGroup.ToText (App/MediaPlayer.14.cs:257); called at App/MediaPlayer.6.cs:256 and 10 more.
            internal object ToText(object value)
            {
                return Conversions.ToString(value);
            }

            // Same helper as Combat.PedScript.PedState.GetWhiteColor (Combat/PedScript.44.cs:30); called at App/MediaPlayer.6.cs:256 and 28 more.
            internal Color GetWhiteColor()
            {
                return Color.White;
            }

            // TODO(app) placeholder; used at App/MediaPlayer.6.cs:285 and 14 more
            internal string GetHeaderText() { throw new System.NotImplementedException(); }

            // Same helper as Combat.PedScript.PedState.TaskBase.IsKeyPressed (Combat/PedScript.52.cs:475); called at App/MediaPlayer.3.cs:52 and 15 more.
            internal bool IsKeyPressed(Keys key)
            {
                return global::Engine.NativeCalls.IsKeyPressed(key);
            }

            // TODO(app) placeholder; used at App/MediaPlayer.3.cs:56 and 2 more
            internal bool Evaluate(string p0) { throw new System.NotImplementedException(); }

            // Same helper as Combat.PedScript.AvoidanceState.ToBool (Combat/PedScript.75.cs:313); called at App/MediaPlayer.3.cs:71 and 3 more.
            internal static bool ToBool(object value) {
                return Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(value);
            }

            // TODO(app) placeholder; used at App/MediaPlayer.3.cs:101 and 3 more
            internal object CurrentProcess() { throw new System.NotImplementedException(); }

            // Same helper as Combat.PedScript.PedState.BlastEffectRoutine.DetachEntity (Combat/PedScript.64.cs:219); called at App/MediaPlayer.3.cs:137.
            internal static void DetachEntity(object entity)
            {
                ((Entity)entity).Detach();
            }

            // Same helper as Combat.PedScript.PedState.ClearPedTasks (Combat/PedScript.44.cs:121); called at App/MediaPlayer.3.cs:138 and 1 more.
            internal void ClearPedTasks(object tasks) => ((Tasks)tasks).ClearAllImmediately();

            // Same helper as Combat.PedScript.PedState.AttachmentController.GetPedTask (Combat/PedScript.58.cs:324); called at App/MediaPlayer.3.cs:138.
            internal static object GetPedTask(object ped)
            {
                return ((Ped)ped).Task;
            }

            // Same helper as Combat.PedScript.PedState.ActivityState.SetEntityFrozen (Combat/PedScript.46.cs:291); called at App/MediaPlayer.3.cs:139 and 1 more.
            internal void SetEntityFrozen(object entity, bool value)
            {
                ((Entity)entity).FreezePosition = value;
            }

            // Same helper as App.MediaPlayer.Actions.BodyParts.AttachmentController.PedToArgument (App/MediaPlayer.12.cs:191); called at App/MediaPlayer.3.cs:143 and 1 more.
            internal object PedToArgument(object ped)
            {
                // The ped is cast to GTA.Ped first, so passing any other entity type
                // throws before the conversion to an argument.
                return (GTA.Native.InputArgument)(GTA.Ped)ped;
            }

            // Same helper as App.MediaPlayer.Actions.BodyParts.AttachmentController.IntToArgument (App/MediaPlayer.12.cs:265); called at App/MediaPlayer.3.cs:146 and 5 more.
            internal object IntToArgument(int value)
            {
                return (GTA.Native.InputArgument)value;
            }

            // Same helper as App.MediaPlayer.Actions.BodyParts.AttachmentController.StringToArgument (App/MediaPlayer.12.cs:279); called at App/MediaPlayer.3.cs:147 and 3 more.
            internal object StringToArgument(object value)
            {
                return (GTA.Native.InputArgument)(string)value;
            }

            // TODO(app) placeholder; used at App/MediaPlayer.3.cs:150 and 1 more
            internal void InvokeWithArgs(int p0, object p1, object p2, object p3) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.3.cs:201
            internal void HandleShortcut() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.3.cs:223 and 7 more
            internal object ConcatArray(string[] p0) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.3.cs:281 and 1 more
            internal void DownloadUpdate() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.3.cs:308 and 1 more
            internal bool TryRunEntries() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.8.cs:16 and 2 more
            internal void ResetState(bool p0, bool p1) { throw new System.NotImplementedException(); }

            // Same helper as App.MediaPlayer.Squad.Combatant.IsAvailable (App/PedHooks.dll_C.cs:122); called at App/MediaPlayer.8.cs:36 and 1 more.
            internal bool IsAvailable(object o)
            {
                return Engine.NativeCalls.ecz(o);
            }

            // Same helper as Trainer.MenuScreen.ContainsText (Trainer/MenuScreen.cs:1770); called at App/MediaPlayer.8.cs:84 and 1 more.
            internal static bool ContainsText(object text, object part) => ((string)text).Contains((string)part);

            // TODO(app) placeholder; used at App/MediaPlayer.8.cs:372 and 2 more
            internal void LoadEntry(string p0, object p1, bool p2) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.8.cs:381 and 1 more
            internal void ParseEntry() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.2.cs:160
            internal void SetDisplayState(bool p0, bool p1) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.2.cs:165 and 1 more
            internal void ShowNotification(string p0, object p1, bool p2) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.2.cs:171
            internal void RefreshDisplay() { throw new System.NotImplementedException(); }

            // Same helper as Combat.PedScript.StartsWithText (Combat/PedScript.10.cs:269); called at App/MediaPlayer.2.cs:175 and 7 more.
            internal static bool StartsWithText(object text, object prefix) { return ((string)text).StartsWith((string)prefix); }

            // TODO(app) placeholder; used at App/MediaPlayer.2.cs:265
            internal object FormatNumber(double p0) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.7.cs:38 and 1 more
            internal void SendMessage(string p0, object p1, bool p2) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.7.cs:41 and 1 more
            internal void RefreshState() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.7.cs:378
            internal string GetMatchText() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:70
            internal object jju() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:73
            internal object jjv() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:90 and 1 more
            internal object LoadValue() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:154 and 3 more
            internal void jjo(string p0, object p1, bool p2) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:155 and 2 more
            internal void jjs() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:157 and 1 more
            internal object GetDisplayName() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:176 and 5 more
            internal object ConcatObjects(object p0, object p1) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:176 and 1 more
            internal object GetTitle2() { throw new System.NotImplementedException(); }

            // Same helper as App.MediaPlayer.Actions.BodyParts.GetErrorMessage (App/MediaPlayer+Actions+BodyParts.cs:313); called at App/MediaPlayer.5.cs:211.
            internal static object GetErrorMessage(object exception)
            {
                return ((Exception)exception).Message;
            }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:218
            internal void jjb(bool p0, bool p1) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:225
            internal object LoadFallbackValue() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:230
            internal object GetFooterText() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:231
            internal object GetStatusMessage() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:241 and 3 more
            internal bool jih(string p0) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:241
            internal object GetDescription() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.5.cs:241
            internal object GetHeaderText2() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.4.cs:63 and 1 more
            internal object jhz() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.4.cs:95 and 1 more
            internal System.TimeSpan GetProcessorTime(object p0) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.4.cs:145
            internal void StopCameraShake() { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.4.cs:168
            internal object RoundNumber(double p0) { throw new System.NotImplementedException(); }

            // TODO(app) placeholder; used at App/MediaPlayer.4.cs:205
            internal void jjj() { throw new System.NotImplementedException(); }
        }
    }
}
