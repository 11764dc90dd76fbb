// Stand-in for the game's script API (not the real one): Game, UI, Script.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using GTA.Native;
using GTA.StandIn;

namespace GTA
{
    public static class Game
    {
        static readonly Player player = new Player();
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static Player Player => player;
        public static float TimeScale { get; set; } = 1f;
        /// <summary>Milliseconds of real time since the stand-in started (the game timer).</summary>
        public static int GameTime => (int)clock.ElapsedMilliseconds;
        /// <summary>Seconds of the last frame stepped (1/60 until a frame is stepped).</summary>
        public static float LastFrameTime { get; internal set; } = 1f / 60f;
        public static float FPS => 1f / LastFrameTime;
        public static int FrameCount => World.FrameCount;

        public static bool IsKeyPressed(Keys key) => Keyboard.IsDown(key);

        /// <summary>Control index → default keyboard key, for the control natives (IS_CONTROL_PRESSED ...).
        /// The game's standard indices and default PC bindings for the controls the mod uses; extend as needed.</summary>
        public static readonly Dictionary<int, Keys> ControlKeys = new Dictionary<int, Keys>
        {
            [19] = Keys.LMenu,        // INPUT_CHARACTER_WHEEL (left Alt)
            [20] = Keys.Z,            // INPUT_MULTIPLAYER_INFO
            [21] = Keys.LShiftKey,    // INPUT_SPRINT
            [22] = Keys.Space,        // INPUT_JUMP
            [23] = Keys.F,            // INPUT_ENTER
            [32] = Keys.W,            // INPUT_MOVE_UP_ONLY
            [33] = Keys.S,            // INPUT_MOVE_DOWN_ONLY
            [34] = Keys.A,            // INPUT_MOVE_LEFT_ONLY
            [35] = Keys.D,            // INPUT_MOVE_RIGHT_ONLY
            [37] = Keys.Tab,          // INPUT_SELECT_WEAPON
            [38] = Keys.E,            // INPUT_PICKUP
            [44] = Keys.Q,            // INPUT_COVER
            [45] = Keys.R,            // INPUT_RELOAD
            [46] = Keys.E,            // INPUT_TALK
            [51] = Keys.E,            // INPUT_CONTEXT
            [75] = Keys.F,            // INPUT_VEH_EXIT
            [80] = Keys.R,            // INPUT_VEH_CIN_CAM
            [81] = Keys.OemPeriod,    // INPUT_VEH_NEXT_RADIO
            [82] = Keys.Oemcomma,     // INPUT_VEH_PREV_RADIO
            [85] = Keys.Q,            // INPUT_VEH_RADIO_WHEEL
            [140] = Keys.R,           // INPUT_MELEE_ATTACK_LIGHT
            [144] = Keys.F,           // INPUT_PARACHUTE_DEPLOY
            [145] = Keys.F,           // INPUT_PARACHUTE_DETACH
            [157] = Keys.D1,          // INPUT_SELECT_WEAPON_UNARMED
            [158] = Keys.D2,          // INPUT_SELECT_WEAPON_MELEE
            [159] = Keys.D6,          // INPUT_SELECT_WEAPON_HANDGUN
            [160] = Keys.D3,          // INPUT_SELECT_WEAPON_SHOTGUN
            [161] = Keys.D7,          // INPUT_SELECT_WEAPON_SMG
            [162] = Keys.D8,          // INPUT_SELECT_WEAPON_AUTO_RIFLE
            [163] = Keys.D9,          // INPUT_SELECT_WEAPON_SNIPER
            [164] = Keys.D4,          // INPUT_SELECT_WEAPON_HEAVY
            [165] = Keys.D5,          // INPUT_SELECT_WEAPON_SPECIAL
            [172] = Keys.Up,          // INPUT_CELLPHONE_UP
            [173] = Keys.Down,        // INPUT_CELLPHONE_DOWN
            [174] = Keys.Left,        // INPUT_CELLPHONE_LEFT
            [175] = Keys.Right,       // INPUT_CELLPHONE_RIGHT
            [187] = Keys.Down,        // INPUT_FRONTEND_DOWN
            [188] = Keys.Up,          // INPUT_FRONTEND_UP
            [189] = Keys.Left,        // INPUT_FRONTEND_LEFT
            [190] = Keys.Right,       // INPUT_FRONTEND_RIGHT
            [199] = Keys.P,           // INPUT_FRONTEND_PAUSE
            [244] = Keys.M,           // INPUT_INTERACTION_MENU
        };

        // Convenience over the control natives (pad 0 = the keyboard/mouse pad here).
        public static bool IsControlPressed(int pad, int control) => Function.Call<bool>(Hash.IS_CONTROL_PRESSED, pad, control);
        public static bool IsControlJustPressed(int pad, int control) => Function.Call<bool>(Hash.IS_CONTROL_JUST_PRESSED, pad, control);
        public static bool IsControlJustReleased(int pad, int control) => Function.Call<bool>(Hash.IS_CONTROL_JUST_RELEASED, pad, control);
        public static float GetControlNormal(int pad, int control) => Function.Call<float>(Hash.GET_CONTROL_NORMAL, pad, control);

        /// <summary>The next answer queued by the host (UserInput), else "".</summary>
        public static string GetUserInput(int maxLength) => GetUserInput("", maxLength);
        /// <summary>The next answer queued by the host (UserInput), else the default text.</summary>
        public static string GetUserInput(string defaultText, int maxLength)
        {
            string s = UserInput.Answers.Count > 0 ? UserInput.Answers.Dequeue() : defaultText ?? "";
            return maxLength > 0 && s.Length > maxLength ? s.Substring(0, maxLength) : s;
        }
    }

    /// <summary>In this API version UI is a static class (not a namespace).</summary>
    public static class UI
    {
        static int nextNotification = 1;

        public static int Notify(string message) => Notify(message, false);
        public static int Notify(string message, bool blinking)
        {
            Frame.Notifications.Add(message);
            return nextNotification++;
        }

        public static void ShowSubtitle(string message) => ShowSubtitle(message, 2500);
        public static void ShowSubtitle(string message, int duration)
        {
            Frame.Subtitle = message;
            Frame.SubtitleUntil = Game.GameTime + duration;
        }

        /// <summary>An image file drawn this frame (screen units 1280x720), recorded in Frame.Shapes.</summary>
        public static void DrawTexture(string filename, int index, int level, int time, System.Drawing.Point pos, System.Drawing.PointF center,
            System.Drawing.Size size, float rotation, System.Drawing.Color color, float aspectRatio) =>
            Frame.Shapes.Add($"texture '{filename}' at {pos.X},{pos.Y} size {size.Width}x{size.Height}");
    }

    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        /// <summary>Milliseconds between ticks (0 = every frame).</summary>
        public int Interval { get; set; }

        /// <summary>Lets that much real time pass (the mod measures time with DateTime.Now).</summary>
        public static void Wait(int ms) { if (ms > 0) Thread.Sleep(ms); }
        public static void Yield() { }

        public string Name => GetType().FullName;

        // For the host.
        public void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);
        public void RaiseKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);
        public void RaiseKeyUp(KeyEventArgs e) => KeyUp?.Invoke(this, e);
        /// <summary>Stand-in: game time of the last tick raised by the host (-1 = never).</summary>
        public int LastTickTime { get; set; } = -1;
    }
}
