// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class CameraRig
        {
            // TODO(part1) still a placeholder: only PedScript.RunCameraRig names this type, and
            // nothing calls that helper or makes a rig, so no use says what a rig holds or does.
            internal void Update() { throw new System.NotImplementedException(); }
        }
    }
}
