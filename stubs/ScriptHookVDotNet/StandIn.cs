// Stand-in for the game's script API (not the real one): the stand-in's own state that a host
// (stubs/Runner) or a test drives and reads. Nothing here exists in the real API.
//   Frame    - what was drawn this frame (texts, rects, shapes, help) + subtitle + notification history
//   Log      - world events recorded by natives (explosions, decals, particles, sounds, screen effects)
//   Keyboard - the held keys (Game.IsKeyPressed and the control natives answer from it)
//   UserInput- answers queued for Game.GetUserInput
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GTA.Math;

namespace GTA.StandIn
{
    public sealed class DrawnText
    {
        public float X, Y, Scale;
        public string Text;
        public int Font;
        public Color Color;
        public bool Centered;
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "text ({0:0.000}, {1:0.000}) '{2}'{3}", X, Y, Text, Centered ? " centered" : "");
    }

    public sealed class DrawnRect
    {
        public float X, Y, Width, Height;
        public Color Color;
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "rect ({0:0.000}, {1:0.000}) {2:0.000}x{3:0.000} {4}", X, Y, Width, Height, Frame.Rgb(Color));
    }

    /// <summary>What was drawn in the current frame. The host clears it at each frame start
    /// (Clear); the subtitle, timed help text and the notification history outlive frames.</summary>
    public static class Frame
    {
        public static readonly List<DrawnText> Texts = new List<DrawnText>();
        public static readonly List<DrawnRect> Rects = new List<DrawnRect>();
        /// <summary>Lines, markers, lights, as one-line descriptions.</summary>
        public static readonly List<string> Shapes = new List<string>();
        /// <summary>Help text shown this frame (or still shown, if it was given a duration).</summary>
        public static string HelpText;
        static int helpUntil;

        public static string Subtitle;
        public static int SubtitleUntil;
        /// <summary>The current subtitle, or null once its time is over.</summary>
        public static string CurrentSubtitle => Subtitle != null && Game.GameTime < SubtitleUntil ? Subtitle : null;

        /// <summary>Every notification so far (never cleared by Clear).</summary>
        public static readonly List<string> Notifications = new List<string>();

        public static void SetHelp(string text, int durationMs)
        {
            HelpText = text;
            helpUntil = durationMs > 0 ? Game.GameTime + durationMs : 0;
        }

        public static void Clear()
        {
            Texts.Clear();
            Rects.Clear();
            Shapes.Clear();
            if (helpUntil == 0 || Game.GameTime >= helpUntil) { HelpText = null; helpUntil = 0; }
        }

        public static string Rgb(Color c) => $"rgba({c.R},{c.G},{c.B},{c.A})";

        // text being built by the text natives (_SET_TEXT_ENTRY ... _DRAW_TEXT)
        internal static string PendingKind;
        internal static readonly List<string> PendingParts = new List<string>();
        internal static int TextFont;
        internal static float TextScale = 1f;
        internal static Color TextColor = Color.White;
        internal static bool TextCentered;
        internal static void BeginText(string kind) { PendingKind = kind; PendingParts.Clear(); }
        internal static string TakeText()
        {
            string s = string.Concat(PendingParts);
            PendingParts.Clear();
            PendingKind = null;
            return s;
        }
        internal static void ResetTextStyle() { TextFont = 0; TextScale = 1f; TextColor = Color.White; TextCentered = false; }
    }

    /// <summary>World events that natives recorded; the host prints and clears them as it likes.</summary>
    public static class Log
    {
        public sealed class Explosion
        {
            public Vector3 Position; public int Type; public float Scale; public int GameTime;
            public override string ToString() => $"explosion type {Type} at {Position.ToShortString()} scale {Scale.ToString("0.0", CultureInfo.InvariantCulture)}";
        }

        public static readonly List<Explosion> Explosions = new List<Explosion>();
        /// <summary>Decals, particle effects, sounds, as one-line descriptions.</summary>
        public static readonly List<string> Decals = new List<string>();
        public static readonly List<string> Particles = new List<string>();
        public static readonly List<string> Sounds = new List<string>();
        /// <summary>Screen effects started and not stopped (name → end game time, 0 = looped).</summary>
        public static readonly Dictionary<string, int> ScreenEffects = new Dictionary<string, int>();
        public static bool NightVision;
        public static bool SeeThrough;
        public static int FollowPedCamViewMode = 1;

        public static void ClearEvents() { Explosions.Clear(); Decals.Clear(); Particles.Clear(); Sounds.Clear(); }
    }

    /// <summary>The held keys. Generic modifiers answer for either side and the reverse:
    /// ShiftKey ↔ LShiftKey/RShiftKey, ControlKey ↔ LControlKey/RControlKey, Menu ↔ LMenu/RMenu.</summary>
    public static class Keyboard
    {
        static readonly HashSet<Keys> held = new HashSet<Keys>();
        static readonly HashSet<Keys> wentDown = new HashSet<Keys>();
        static readonly HashSet<Keys> wentUp = new HashSet<Keys>();

        public static IEnumerable<Keys> Held => held.ToArray();

        /// <summary>The game's last input came from a gamepad (_GET_LAST_INPUT_METHOD answers from it);
        /// the held keys then also stand for the pad's buttons through the controls.</summary>
        public static bool UsingGamepad;

        public static void Hold(Keys key) { if (held.Add(key)) wentDown.Add(key); }
        public static void Release(Keys key) { if (held.Remove(key)) wentUp.Add(key); }
        public static void ReleaseAll() { foreach (var k in held.ToArray()) Release(k); }

        static IEnumerable<Keys> Aliases(Keys key)
        {
            yield return key;
            switch (key)
            {
                case Keys.ShiftKey: yield return Keys.LShiftKey; yield return Keys.RShiftKey; break;
                case Keys.ControlKey: yield return Keys.LControlKey; yield return Keys.RControlKey; break;
                case Keys.Menu: yield return Keys.LMenu; yield return Keys.RMenu; break;
                case Keys.LShiftKey: case Keys.RShiftKey: yield return Keys.ShiftKey; break;
                case Keys.LControlKey: case Keys.RControlKey: yield return Keys.ControlKey; break;
                case Keys.LMenu: case Keys.RMenu: yield return Keys.Menu; break;
            }
        }

        public static bool IsDown(Keys key) => Aliases(key).Any(held.Contains);
        /// <summary>Went down since the last frame ended (even if already released again).</summary>
        public static bool WasJustPressed(Keys key) => Aliases(key).Any(wentDown.Contains);
        /// <summary>Went up since the last frame ended.</summary>
        public static bool WasJustReleased(Keys key) => Aliases(key).Any(wentUp.Contains);

        /// <summary>The modifier flags (Keys.Shift/Control/Alt) of the held modifier keys.</summary>
        public static Keys Modifiers =>
            (IsDown(Keys.ShiftKey) ? Keys.Shift : Keys.None) | (IsDown(Keys.ControlKey) ? Keys.Control : Keys.None) | (IsDown(Keys.Menu) ? Keys.Alt : Keys.None);

        /// <summary>Called by World.StepFrame at the end of each frame.</summary>
        public static void EndFrame() { wentDown.Clear(); wentUp.Clear(); }
    }

    /// <summary>Answers for Game.GetUserInput, in order.</summary>
    public static class UserInput
    {
        public static readonly Queue<string> Answers = new Queue<string>();
        public static void Enqueue(string text) => Answers.Enqueue(text);
    }
}
