namespace Engine
{
    internal static partial class NativeCalls
    {
        // The animation flags under the name one caller spells with a capital A; Normal is
        // animFlags.normal (no flag).
        internal enum AnimFlags
        {
            Normal = 0,
        }
    }
}
