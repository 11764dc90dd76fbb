namespace Engine
{
    internal static partial class NativeCalls
    {
        // The game's animation flags (TASK_PLAY_ANIM), combined as bits; several names stand for
        // the same bit.
        [System.Flags]
        internal enum animFlags
        {
            normal = 0,
            Loop = 1,
            looping = 1,
            repeat = 1,
            // Holds the last frame.
            unk2_air = 2,
            NotInterruptable = 8,
            UpperBody = 16,
            UpperBodyOnly = 16,
            upper_body = 16,
            upperbody = 16,
            // The rest of the body stays under the player's control (and may turn).
            Secondary = 32,
            secondary = 32,
            AllowRotation = 32,
            upperBodySecondary = 48,
            upperBody_secondary = 48,
            upperbody_secondary = 48,
            upperBodyAllowRotation = 48,
            upper_body_control = 48,
            CancelableWithMovement = 128,
        }
    }
}
