// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal enum animFlags
        {
            AllowRotation,
            CancelableWithMovement,
            Loop,
            NotInterruptable,
            Secondary,
            UpperBody,
            UpperBodyOnly,
            looping,
            normal,
            repeat,
            secondary,
            unk2_air,
            upperBodyAllowRotation,
            upperBodySecondary,
            upperBody_secondary,
            upper_body,
            upper_body_control,
            upperbody,
            upperbody_secondary,
        }
    }
}
