// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class OverlayHandler
        {
            // TODO(part1)
            internal bool HandleKeyDown(System.Windows.Forms.KeyEventArgs p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal bool HasPendingOverlay() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal bool IsOpen() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void ProcessCurrent() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void Release() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void SetHandler(IniFiles.IniFile p0, Engine.NativeCalls.ActionBinding p1) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void Update() { throw new System.NotImplementedException(); }
        }
    }
}
