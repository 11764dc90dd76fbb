// Stand-in for the game's script API (not the real one): native handlers the helper layer's part 1
// needs (menus, settings, nested types). See Native.cs for the mechanism.
using GTA.StandIn;

namespace GTA.Native
{
    internal static partial class StandInNatives
    {
        /// <summary>(2): true while the keyboard and mouse were used last, false for a gamepad.</summary>
        [Native(Hash._GET_LAST_INPUT_METHOD)] static object LastInputMethod(InputArgument[] a) => !Keyboard.UsingGamepad;

        // Showing or hiding the minimap has no effect here.
        [Native(Hash.DISPLAY_RADAR)] static object DisplayRadar(InputArgument[] a) => null;
    }
}
