// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal enum TDecalTypes
        {
            bang_concrete_bang,
            bang_concrete_bang2,
            bang_glass,
            bang_glass2,
            burn4,
            burn5,
            porousPool_blood,
            splatters_blood,
            splatters_blood2,
            splatters_blood_mist,
        }
    }
}
