namespace Engine
{
    internal static partial class NativeCalls
    {
        // The game's decal types (ADD_DECAL).
        internal enum TDecalTypes
        {
            splatters_blood = 1010,
            splatters_blood_mist = 1017,
            splatters_blood2 = 1110,
            burn4 = 4424,
            burn5 = 4425,
            bang_concrete_bang = 5000,
            bang_concrete_bang2 = 5001,
            bang_glass = 5031,
            bang_glass2 = 5032,
            porousPool_blood = 9006,
        }
    }
}
