namespace Engine
{
    internal static partial class NativeCalls
    {
        // Active from the first Start on; Start may be called again at any time (the caller
        // starts it on every tick once the game has loaded).
        internal partial class StateMachine
        {
            private bool active;

            internal StateMachine()
            {
            }

            internal void Start()
            {
                active = true;
            }

            internal bool IsActive()
            {
                return active;
            }
        }
    }
}
