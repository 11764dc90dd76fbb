namespace Engine
{
    internal static partial class NativeCalls
    {
        // The kind of road node the game looks for (GET_CLOSEST_VEHICLE_NODE): 1 is any dry path.
        internal enum StreetType
        {
            Any = 1,
        }
    }
}
