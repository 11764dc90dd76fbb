using GTA; 
using GTA.Math; 
using GTA.Native; 
using System; 
using System.Collections; 
using System.Collections.Generic; 
using System.Drawing; 
using System.Linq; 
using System.Management; 
using System.Reflection; 
using System.Runtime.CompilerServices; 
using System.Windows.Forms; 
using Trainer; 
using SpawnMod; 
using App; 
using IniFiles; 
using Microsoft.VisualBasic.CompilerServices; 

namespace Combat
{
    public partial class PedScript : Script
    {
        /// <summary>
        /// Every helper takes and returns object and casts inside. A wrong runtime type throws
        /// InvalidCastException here rather than at the call site. A null passes the cast and then
        /// throws NullReferenceException on member access. NoInlining keeps each helper as its own
        /// stack frame in traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FileInfoFullName(object entry) { return ((System.IO.FileSystemInfo)entry).FullName; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadEntryValue(object main, object name) { return ((ScriptMain)main).FindEntryByName((string)name); }
        /// <summary>
        /// ToLower uses the current culture. Under a Turkish culture "I" lowers to a dotless i, so
        /// comparing lowered text with a fixed lowercase literal can fail on such systems.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToLowerCase(object text) { return ((string)text).ToLower(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LocalPlayer() { return Game.Player; }
        /// <summary>
        /// C# string concatenation treats a null operand as empty. ConcatTwo(null, "a") gives "a",
        /// and two nulls give "" rather than throwing. Only a non-string argument fails, at the
        /// cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatTwo(object first, object second) { return (string)first + (string)second; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetProfile() { ScriptHost.Bootstrap.ResetProfile(); }
        /// <summary>
        /// Each call adds another subscription. Registering the same handler twice runs it twice
        /// per key press.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddKeyDownHandler(object script, object handler) { ((Script)script).KeyDown += (KeyEventHandler)handler; }
        /// <summary>
        /// Each call adds another Tick subscription. Duplicates run once each per tick.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddTickHandler(object script, object handler) { ((Script)script).Tick += (EventHandler)handler; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Drawing.Color WhiteColor() { return System.Drawing.Color.White; }
        /// <summary>
        /// Interval is in milliseconds between Tick events; 0 ticks every frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetInterval(object script, int interval) { ((Script)script).Interval = interval; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReleaseResources() { Engine.NativeCalls.ReleaseResources(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteText(object writer, object text) { ((System.IO.StreamWriter)writer).Write((string)text); }
        /// <summary>
        /// Close flushes buffered text and disposes the writer. Any later WriteText on it throws
        /// ObjectDisposedException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseWriter(object writer) { ((System.IO.StreamWriter)writer).Close(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShutdownSession(object actions) { ((MediaPlayer.Actions)actions).DrawOverlay(); }
        /// <summary>
        /// NoInlining matters most here. GetCurrentMethod reports the frame it runs in, so it
        /// returns this helper's own MethodBase and never the caller's. If the JIT inlined it, the
        /// result would describe whatever method absorbed the body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CurrentMethodInfo() { return System.Reflection.MethodBase.GetCurrentMethod(); }
        /// <summary>
        /// Trim strips Unicode white space from both ends only; inner spaces stay. "  a b " becomes
        /// "a b".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimText(object text) { return ((string)text).Trim(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToCharArray(object text) { return Conversions.ToCharArrayRankOne((string)text); }
        /// <summary>
        /// Same culture-sensitive lowering as ToLowerCase; the two return identical results for the
        /// same input.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToLowerAsText(object text) { return ((string)text).ToLower(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object NotifyUser(object message, bool blinking) { return GTA.UI.Notify((string)message, blinking); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TimeSpan CurrentDayTime() { return GTA.World.CurrentDayTime; }
        /// <summary>
        /// Math.Abs(int.MinValue) throws OverflowException, because +2147483648 does not fit in an
        /// int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int AbsoluteInt(int value) { return System.Math.Abs(value); }
        /// <summary>
        /// If either argument is NaN, Math.Min returns NaN. A NaN gauge value therefore passes
        /// through unclamped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double SmallerValue(double first, double second) { return System.Math.Min(first, second); }
        /// <summary>
        /// Math.Max also returns NaN when either argument is NaN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double LargerValue(double first, double second) { return System.Math.Max(first, second); }
        /// <summary>
        /// Math.Round defaults to banker's rounding: 2.5 gives 2, 3.5 gives 4, and -2.5 gives -2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double RoundValue(double value) { return System.Math.Round(value); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object PlayerCharacter(object player) { return ((GTA.Player)player).Character; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCount(object item) { return Engine.NativeCalls.GetCount(item); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyLevel(int level) { Engine.NativeCalls.ApplyLevel(level); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 EntityPosition(object entity) { return ((GTA.Entity)entity).Position; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckState(object item) { return Engine.NativeCalls.CheckState(item); }
        /// <summary>
        /// After Delete, the entity's handle no longer refers to a live object, so later calls on
        /// it should not be relied on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteEntity(object entity) { ((GTA.Entity)entity).Delete(); }
        /// <summary>
        /// Sets the VB error state. Pair each call with ClearProjectError once the exception is
        /// handled, or the error stays recorded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProjectError(object error) { ProjectData.SetProjectError((System.Exception)error); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearProjectError() { ProjectData.ClearProjectError(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double ReadGauge() { return Engine.NativeCalls.ReadGauge(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteGauge(double value) { Engine.NativeCalls.WriteGauge(value); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double ReadRatio() { return Engine.NativeCalls.ReadRatio(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteRatio(double value) { Engine.NativeCalls.WriteRatio(value); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag(bool value) { Engine.NativeCalls.SetFlag(value); }
        /// <summary>
        /// VB formats booleans as "True" and "False", capitalised, which ToBool reads back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object BoolToText(bool value) { return Conversions.ToString(value); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object IntToText(int value) { return Conversions.ToString(value); }
        /// <summary>
        /// Null parts count as empty here too: ConcatThree("a", null, "c") gives "ac".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThree(object first, object second, object third) { return (string)first + (string)second + (string)third; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Drawing.Color RedColor() { return System.Drawing.Color.Red; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetMenu() { Engine.NativeCalls.ResetMenu(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AttachHandler(object handler, object iniFile, object binding) { ((Engine.NativeCalls.KeyboardHandler)handler).AttachHandler((IniFile)iniFile, (Engine.NativeCalls.ActionBinding)binding); }
        /// <summary>
        /// The implicit string conversion is required because Function.Call takes InputArgument
        /// values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToInputArgument(object text) { return (InputArgument)(string)text; }
        /// <summary>
        /// The arguments must be an actual InputArgument[]. An object[] holding InputArgument
        /// values fails the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallNative(Hash hash, object arguments) { Function.Call(hash, (GTA.Native.InputArgument[])arguments); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GameplayCameraPosition() { return GameplayCamera.Position; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object NearbyPeds(Vector3 position, float radius) { return World.GetNearbyPeds(position, radius); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AreEqual(object first, object second) { return Engine.NativeCalls.AreEqual(first, second); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static WeaponHash WeaponHashOf(object weapon) { return ((GTA.Weapon)weapon).Hash; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CurrentBlipOf(object entity) { return ((GTA.Entity)entity).CurrentBlip; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static BlipSprite BlipSpriteOf(object blip) { return ((GTA.Blip)blip).Sprite; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object WeaponsOf(object ped) { return ((GTA.Ped)ped).Weapons; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveBlip(object blip) { ((GTA.Blip)blip).Remove(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetEgo(object item) { Engine.NativeCalls.ResetEgo(item); }
        /// <summary>
        /// Each component must be 0..255, or FromArgb throws ArgumentException. Alpha 0 is fully
        /// transparent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Drawing.Color ColorFromArgb(int alpha, int red, int green, int blue) { return System.Drawing.Color.FromArgb(alpha, red, green, blue); }
        /// <summary>
        /// VB boolean conversion accepts "True"/"False" text in any case and numbers, where any
        /// non-zero value is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ToBool(object value) { return Conversions.ToBoolean(value); }
        /// <summary>
        /// VB conversion parses numeric strings and rounds fractions half to even. "2.5" gives 2
        /// and "3.5" gives 4. Text that is not a number throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ToInt(object value) { return Conversions.ToInteger(value); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double ToDouble(object value) { return Conversions.ToDouble(value); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsActive() { return Engine.NativeCalls.IsActive(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BeginEffect(object item) { Engine.NativeCalls.BeginEffect(item); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EndEffect(object item) { Engine.NativeCalls.EndEffect(item); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearHandler(object handler) { ((Engine.NativeCalls.KeyboardHandler)handler).ClearHandler(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsKeyPressed(Keys key) { return Engine.NativeCalls.IsKeyPressed(key); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsRunning(object menu) { return ((MenuScreen)menu).IsRecentInput(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HasPendingInput(object group) { return ((MediaPlayer.OptionGroup)group).CheckPending(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsReady(object handler) { return ((Engine.NativeCalls.KeyboardHandler)handler).IsReady(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadCurrent(object menu) { return ((MenuScreen)menu).GetSelectedItem(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HasSession(object actions) { return ((MediaPlayer.Actions)actions).HasSession(); }
        /// <summary>
        /// The casts to List&lt;T&gt; are exact. A list of another element type throws, even if its
        /// items match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int EntryCount(object list) { return ((List<DrunkAnimator>)list).Count; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveEntry(object animator) { ((DrunkAnimator)animator).remove(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearEntries(object list) { ((List<DrunkAnimator>)list).Clear(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FindItem(object menu, object name) { return ((MenuScreen)menu).FindItem((string)name); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyName(object registry, object name) { ((Engine.NativeCalls.NameRegistry)registry).ApplyName((string)name); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CommitChanges(object handler) { ((Engine.NativeCalls.KeyboardHandler)handler).CommitChanges(); }
        /// <summary>
        /// StartsWith(string) compares using the current culture, not ordinally. Every string
        /// starts with the empty prefix, so "" always returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StartsWithText(object text, object prefix) { return ((string)text).StartsWith((string)prefix); }
        /// <summary>
        /// An empty oldValue throws ArgumentException. A null newValue deletes each match, so
        /// "a-b-c" with "-" and null gives "abc".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReplaceText(object text, object oldValue, object newValue) { return ((string)text).Replace((string)oldValue, (string)newValue); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsKeyDown(object group, Keys key) { return ((MediaPlayer.OptionGroup)group).HandleKey(key); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ProcessEntry(object parts) { ((MediaPlayer.Actions.BodyParts)parts).ToggleFlashing(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeCore() { Engine.NativeCalls.InitializeCore(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGameState2() { return Engine.NativeCalls.GetGameState(); }
        /// <summary>
        /// Same VB rules as ToInt: "7" gives 7, "2.5" gives 2, and a value beyond the int range
        /// throws OverflowException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ParseInt(object text) { return Conversions.ToInteger((string)text); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StartCore() { Engine.NativeCalls.StartCore(); }
        /// <summary>
        /// Values outside -32768..32767 throw OverflowException instead of wrapping. 40000 fails;
        /// 2.5 rounds to 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static short ToShortValue(object value) { return Conversions.ToShort(value); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float ToFloat(object value) { return Conversions.ToSingle(value); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MenuScreen.menuResult MenuChoiceFor(object menu, Keys key) { return ((MenuScreen)menu).ise(key); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHandler(object overlay, object iniFile, object binding) { ((Engine.NativeCalls.OverlayHandler)overlay).SetHandler((IniFile)iniFile, (Engine.NativeCalls.ActionBinding)binding); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ProcessCurrent(object overlay) { ((Engine.NativeCalls.OverlayHandler)overlay).ProcessCurrent(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunFirst(object actor) { ((ActorData)actor).ResetSlowPose(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunSecond(object actor) { ((ActorData)actor).ResetIdlePose(); }
        /// <summary>
        /// RelativeFront is a local-space axis. Used as an offset with OffsetInWorld, scaled by 5,
        /// it gives the world point 5 units ahead of the entity whatever its heading.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 RelativeFrontVector() { return Vector3.RelativeFront; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 OffsetInWorld(object entity, Vector3 offset) { return ((GTA.Entity)entity).GetOffsetInWorldCoords(offset); }
        /// <summary>
        /// Scales every component: (1, 2, 0) times 2 gives (2, 4, 0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 ScaleVector(Vector3 vector, float factor) { return vector * factor; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BuildItem(object state) { ((PedState)state).EnablePathing(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LookupKey(object main, Keys key) { return ((ScriptMain)main).FindEntryByKey(key); }
        /// <summary>
        /// True holds the entity in place until the same helper is called with false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFreeze(object entity, bool frozen) { ((GTA.Entity)entity).FreezePosition = frozen; }
        /// <summary>
        /// NotObject is logical on booleans and bitwise on integers. True gives False, but 5 gives
        /// -6, not 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvertValue(object value) { return Operators.NotObject(value); }
        /// <summary>
        /// WorldUp is (0, 0, 1), so adding it scaled by 2 raises a point 2 units on Z.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 WorldUpVector() { return Vector3.WorldUp; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 AddVectors(Vector3 first, Vector3 second) { return first + second; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CountItems(object list) { return ((List<PedState>)list).Count; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ResolveFirst(object squad, object ped) { return ((MediaPlayer.Squad)squad).TrackVehicle((GTA.Ped)ped); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ResolveSecond(object squad, object ped) { return ((MediaPlayer.Squad)squad).TrackObject((GTA.Ped)ped); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddEntity(object state, object entity) { ((PedState)state).TrackEntity((GTA.Entity)entity); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ResolveThird(object squad, object ped) { return ((MediaPlayer.Squad)squad).TrackPed((GTA.Ped)ped); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddRecord(object iniFile, object section, object key, bool flag) { ((IniFile)iniFile).WriteBool((string)section, (string)key, flag); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HandleKeyUp(object handler, object args) { return ((Engine.NativeCalls.KeyboardHandler)handler).HandleKeyUp((KeyEventArgs)args); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HandleIdle(object handler) { return ((Engine.NativeCalls.KeyboardHandler)handler).HandleIdle(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HandleKeyDown(object overlay, object args) { return ((Engine.NativeCalls.OverlayHandler)overlay).HandleKeyDown((KeyEventArgs)args); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BindHandler(object binding, object iniFile) { ((Engine.NativeCalls.ActionBinding)binding).Load((IniFile)iniFile); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Keys KeyCodeOf(object args) { return ((KeyEventArgs)args).KeyCode; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetKeyState(object keyMap, Keys key) { ((Engine.NativeCalls.KeyMap)keyMap).SetKeyState(key); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Model ModelOf(object entity) { return ((GTA.Entity)entity).Model; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsHumanPed(object ped) { return ((GTA.Ped)ped).IsHuman; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static InputArgument ToPedInputArgument(object ped) { return (InputArgument)(GTA.Ped)ped; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 CameraDirection() { return GameplayCamera.Direction; }
        /// <summary>
        /// NextDouble returns values in [0, 1), never 1. Multiply by n and floor to get 0..n-1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double NextRandom(object random) { return ((Random)random).NextDouble(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TaskOf(object ped) { return ((GTA.Ped)ped).Task; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UseMobilePhoneTask(object tasks) { ((Tasks)tasks).UseMobilePhone(); }
        /// <summary>
        /// Heading is in degrees.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHeading(object entity, float heading) { ((GTA.Entity)entity).Heading = heading; }
        /// <summary>
        /// WorldDown is (0, 0, -1), the opposite of WorldUp.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 WorldDownVector() { return Vector3.WorldDown; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StartGwt(object machine) { ((Engine.NativeCalls.StateMachine)machine).Start(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsGwsActive(object machine) { return ((Engine.NativeCalls.StateMachine)machine).IsActive(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CountBones(object list) { return ((List<Bone>)list).Count; }
        /// <summary>
        /// Call MoveNextItem before the first CurrentItem. An array enumerator throws
        /// InvalidOperationException when Current is read before MoveNext or after it has returned
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnumeratorOf(object array) { return ((Array)array).GetEnumerator(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CurrentItem(object enumerator) { return ((IEnumerator)enumerator).Current; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MoveNextItem(object enumerator) { return ((IEnumerator)enumerator).MoveNext(); }
        /// <summary>
        /// Dispose once iteration ends; the cast throws if the enumerator does not implement
        /// IDisposable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeItem(object disposable) { ((IDisposable)disposable).Dispose(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int HandleOf(object entity) { return ((GTA.Entity)entity).Handle; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsHeld(object parts, int first, int second, int third) { return ((MediaPlayer.Actions.BodyParts)parts).TryRegisterHit(first, second, third); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PauseMenu() { Engine.NativeCalls.PauseMenu(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMaxHealth(object ped, int health) { ((GTA.Ped)ped).MaxHealth = health; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHealth(object entity, int health) { ((GTA.Entity)entity).Health = health; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsAlive(object entity) { return ((GTA.Entity)entity).IsAlive; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int MaxHealthOf(object ped) { return ((GTA.Ped)ped).MaxHealth; }
        /// <summary>
        /// Clears every task at once rather than letting the current one wind down.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearAllTasks(object tasks) { ((Tasks)tasks).ClearAllImmediately(); }
        /// <summary>
        /// True makes the ped ignore ambient events so its assigned tasks are not overridden.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBlockPermanentEvents(object ped, bool block) { ((GTA.Ped)ped).BlockPermanentEvents = block; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RefreshState(object item) { Engine.NativeCalls.RefreshState(item); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RefreshOverlay(object item) { Engine.NativeCalls.RefreshOverlay(item); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LongToText(long value) { return Conversions.ToString(value); }
        /// <summary>
        /// Null parts count as empty here too, so ConcatFour("x", null, null, "y") gives "xy".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatFour(object first, object second, object third, object fourth) { return (string)first + (string)second + (string)third + (string)fourth; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBwValue(object entry) { return ((Engine.NativeCalls.KeyMap.KeyMapEntry)entry).GetValue(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HasPendingOverlay(object overlay) { return ((Engine.NativeCalls.OverlayHandler)overlay).IsOpen(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FinishItem(object state) { ((PedState)state).ResetTasks(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveItem(object state) { ((PedState)state).remove(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRotation(object entity, Vector3 rotation) { ((GTA.Entity)entity).Rotation = rotation; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CountSlots(object list) { return ((List<ActionHelper>)list).Count; }
    }
}
