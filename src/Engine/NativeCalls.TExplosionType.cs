namespace Engine
{
    internal static partial class NativeCalls
    {
        // The game's explosion types (ADD_EXPLOSION).
        internal enum TExplosionType
        {
            Bike = 10,
            Bullet = 18,
            Tanker = 31,
        }
    }
}
