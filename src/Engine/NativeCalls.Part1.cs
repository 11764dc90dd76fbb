using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

namespace Engine
{
    // The mod's own helper layer over the game's natives and the script host.
    internal static partial class NativeCalls
    {
        // A settings file that every IniFile built without an explicit path shares; empty means
        // each builds its own path.
        internal static string dtp = "";

        // The folder the mod's assembly was loaded from (the host's scripts folder), with a
        // trailing separator.
        internal static string eas()
        {
            return Path.GetDirectoryName(typeof(NativeCalls).Assembly.Location) + Path.DirectorySeparatorChar;
        }

        // The mod's own name, which its files carry as a prefix.
        internal static string eds()
        {
            return typeof(NativeCalls).Assembly.GetName().Name;
        }

        // A key of the keyboard held down now.
        internal static bool ebe(Keys key)
        {
            return Game.IsKeyPressed(key);
        }

        // A game control held down now (pad 0, the player's controls).
        internal static bool egp(controls control)
        {
            return Function.Call<bool>(Hash.IS_CONTROL_PRESSED, 0, (int)control);
        }

        // A game control pressed since the last frame. A control switched off for this frame (eha)
        // still counts unless enabledOnly is set: the menus switch off the controls they read
        // themselves, so the game does not act on them as well.
        internal static bool egu(controls control, bool enabledOnly)
        {
            if (enabledOnly)
            {
                return Function.Call<bool>(Hash.IS_CONTROL_JUST_PRESSED, 0, (int)control);
            }
            return Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 0, (int)control);
        }

        // True while the player uses a gamepad: the keyboard raises key events of its own, a pad
        // only moves the game's controls, which the menus then read.
        internal static bool egw()
        {
            return !Function.Call<bool>(Hash._GET_LAST_INPUT_METHOD, 2);
        }

        // Shows or hides the minimap.
        internal static void egy(bool visible)
        {
            Function.Call(Hash.DISPLAY_RADAR, visible);
        }

        // Switches a game control on or off for this frame.
        internal static void eha(controls control, bool enabled)
        {
            if (enabled)
            {
                Function.Call(Hash.ENABLE_CONTROL_ACTION, 0, (int)control, true);
            }
            else
            {
                Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, (int)control, true);
            }
        }

        // Draws an image file for this frame. Position, size and centre are in screen units (0 to 1),
        // the host draws in units of a 1280x720 screen.
        internal static void ejc(object fileName, Vector2 position, Vector2 size, double rotation, Color color, short time, short index, short level, double aspectRatio, Vector2 center)
        {
            UI.DrawTexture((string)fileName, index, level, time,
                new Point((int)System.Math.Round(position.X * ScreenWidth), (int)System.Math.Round(position.Y * ScreenHeight)),
                new PointF(center.X, center.Y),
                new Size((int)System.Math.Round(size.X * ScreenWidth), (int)System.Math.Round(size.Y * ScreenHeight)),
                (float)rotation, color, (float)aspectRatio);
        }

        private const double ScreenWidth = 1280d;
        private const double ScreenHeight = 720d;
    }
}
