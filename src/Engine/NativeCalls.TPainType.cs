namespace Engine
{
    internal static partial class NativeCalls
    {
        // Kinds of pain sound for a ped; no use fixes its value.
        internal enum TPainType
        {
            pain_long,
        }
    }
}
