// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class ForceEntry
        {
            // TODO(part1)
            internal bool HasImpact { get; set; }
            // TODO(part1)
            internal bool IsFinished { get; set; }
            // TODO(part1)
            internal bool hpp { get; set; }
            // TODO(part1)
            internal bool hpr { get; set; }
            // TODO(part1)
            internal double Decay { get; set; }
            // TODO(part1)
            internal double Range { get; set; }
            // TODO(part1)
            internal double Strength { get; set; }
            // TODO(part1)
            internal double hpd { get; set; }
            // TODO(part1)
            internal double hpm { get; set; }
            // TODO(part1)
            internal double hpn { get; set; }
            // TODO(part1)
            internal ForceEntry(GTA.Entity p0, GTA.Ped p1) { throw new System.NotImplementedException(); }
        }
    }
}
