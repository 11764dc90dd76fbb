// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class NameRegistry
        {
            // TODO(part1)
            internal NameRegistry() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void AddLine(object p0, GTA.Font p1, double p2, System.Drawing.Color p3) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void ApplyName(string p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal int LineHeight { get; set; }
        }
    }
}
