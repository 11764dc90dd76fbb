// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class EntityHandle
        {
            // TODO(part1)
            internal void Release() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void Reset() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void huj() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal object Entity { get; set; }
            // TODO(part1)
            internal object Instance { get; set; }
            // TODO(part1)
            internal object Value { get; set; }
            // TODO(part1)
            internal object htt { get; set; }
            // TODO(part1)
            internal object Target { get; set; }
            // TODO(part1)
            internal Engine.NativeCalls.EntityHandle.TStatus Status { get; set; }
            // TODO(part1)
            internal EntityHandle(object p0, Engine.NativeCalls.EntityHandle.TEntType p1, GTA.Math.Vector3 p2, GTA.Math.Vector3 p3, bool p4, int p5, GTA.Vehicle p6, GTA.VehicleSeat p7) { throw new System.NotImplementedException(); }
            internal enum TEntType
            {
                Peds,
                Props,
                Vehicles,
            }
            internal enum TStatus
            {
                Success,
            }
        }
    }
}
