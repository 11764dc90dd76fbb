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

        // Declarations only below: signatures inferred from the call sites in src (notes: gaps.md,
        // part A); every body is a placeholder and the TODO tag names the owning part.
        // TODO(part1)
        internal static bool ebe(System.Windows.Forms.Keys p0) { throw new System.NotImplementedException(); }
        // TODO(part1)
        internal static bool egp(object p0) { throw new System.NotImplementedException(); }
        // TODO(part1)
        internal static bool egu(object p0, bool p1) { throw new System.NotImplementedException(); }
        // TODO(part1)
        internal static bool egw() { throw new System.NotImplementedException(); }
        // TODO(part1)
        internal static void egy(bool p0) { throw new System.NotImplementedException(); }
        // TODO(part1)
        internal static void eha(object p0, bool p1) { throw new System.NotImplementedException(); }
        // TODO(part1)
        internal static void ejc(object p0, GTA.Math.Vector2 p1, GTA.Math.Vector2 p2, double p3, System.Drawing.Color p4, short p5, short p6, short p7, double p8, GTA.Math.Vector2 p9) { throw new System.NotImplementedException(); }
    }
}
