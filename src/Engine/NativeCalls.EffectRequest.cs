// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class EffectRequest
        {
            // TODO(part1)
            internal bool IsHeavy { get; set; }
            // TODO(part1)
            internal bool fsu { get; set; }
            // TODO(part1)
            internal double Power { get; set; }
            // TODO(part1)
            internal int Charge { get; set; }
            // TODO(part1)
            internal int ftb { get; set; }
            // TODO(part1)
            internal object fta { get; set; }
            // TODO(part1)
            internal EffectRequest(GTA.Entity p0, GTA.Math.Vector3 p1, short p2, GTA.Bone p3, string p4) { throw new System.NotImplementedException(); }
        }
    }
}
