// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class EffectHost
        {
            // TODO(part1)
            internal void Apply(GTA.Entity p0, GTA.Ped p1, bool p2, bool p3) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void AttachToVehicle(GTA.Vehicle p0, object p1, bool p2, bool p3) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void Run() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void hja(GTA.Entity p0, GTA.Ped p1, bool p2, bool p3) { throw new System.NotImplementedException(); }
        }
    }
}
