namespace Engine
{
    internal static partial class NativeCalls
    {
        // Game control indices for the gamepad, like controls; None (-1) is no control.
        internal enum controllerControls
        {
            None = -1,
        }
    }
}
