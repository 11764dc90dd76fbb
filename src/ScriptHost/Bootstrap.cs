using System.Runtime.CompilerServices;

namespace ScriptHost
{
    // Start hooks of the text hiding: the callers run them before they touch hidden texts or
    // metadata. There is nothing to unpack, so the hooks are empty.
    internal static class Bootstrap
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void kjx() { }

        internal static void Initialize() { kjx(); }

        internal static void EnsureStarted() { kjx(); }

        internal static void Reset() { }

        internal static void ResetProfile() { }

        internal static void ResetTiming() { }

        internal static void ReleaseResources() { }

        internal static void Reload() { }

        internal static void Flush() { }
    }
}
