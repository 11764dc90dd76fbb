// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class Thruster
        {
            // TODO(part4)
            internal void Stop(bool p0, int p1) { throw new System.NotImplementedException(); }
        }
    }
}
