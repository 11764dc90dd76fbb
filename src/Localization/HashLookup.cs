using System.Runtime.CompilerServices;

namespace Localization
{
    // The mod keeps its own texts behind numbers. No table or decoder ships here: every member
    // answers with the placeholder for its number, a space followed by the number in decimal
    // (" 64242"), so no trimmed input can equal a hidden text.
    internal static class HashLookup
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string kgy(int id)
        {
            return " " + id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static string Get(int id) { return kgy(id); }

        internal static string GetString(int id) { return kgy(id); }

        internal static string GetText(int id) { return kgy(id); }

        internal static string GetLabel(int id) { return kgy(id); }

        internal static string Lookup(int id) { return kgy(id); }

        internal static string Resolve(int id) { return kgy(id); }
    }
}
