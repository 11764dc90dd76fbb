// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class PedAssigner
        {
            // TODO(part1)
            internal bool IsFinished(GTA.Ped p0, double p1) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal bool IsPlaying(GTA.Ped p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal bool PlayRange(GTA.Ped p0, double p1, double p2, double p3, double p4) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal bool fzp(GTA.Ped p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal bool fzq(GTA.Ped p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void Stop(GTA.Ped p0, double p1) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void fzs(GTA.Ped p0, double p1) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void fzu(GTA.Ped p0, double p1) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void remove(bool p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal double BlendSpeed { get; set; }
            // TODO(part1)
            internal PedAssigner(GTA.Ped p0, string p1, string p2, Engine.NativeCalls.animFlags p3, double p4, double p5, string p6, double p7, double p8) { throw new System.NotImplementedException(); }
        }
    }
}
