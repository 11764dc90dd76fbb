// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class StateMachine
        {
            // TODO(part1)
            internal StateMachine() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal bool IsActive() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void Start() { throw new System.NotImplementedException(); }
        }
    }
}
