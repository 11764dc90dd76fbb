namespace Engine
{
    internal static partial class NativeCalls
    {
        // The game's ped component slots (SET_PED_COMPONENT_VARIATION); the settings use -1 for
        // none.
        internal enum pedDrawableID
        {
            Torso = 3,
        }
    }
}
