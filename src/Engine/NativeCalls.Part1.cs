using System.IO;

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
    }
}
