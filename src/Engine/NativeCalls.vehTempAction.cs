namespace Engine
{
    internal static partial class NativeCalls
    {
        // The game's temporary driving actions (TASK_VEHICLE_TEMP_ACTION).
        internal enum vehTempAction
        {
            accelerate_very_strong = 32,
        }
    }
}
