// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class KeyboardHandler
        {
            // TODO(part1)
            internal bool HandleIdle() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal bool HandleKeyUp(System.Windows.Forms.KeyEventArgs p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal bool IsPressed() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal bool IsReady() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal double GetHoldTime() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void AttachHandler(IniFiles.IniFile p0, Engine.NativeCalls.ActionBinding p1) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void ClearHandler() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void CommitChanges() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void Process() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void Reset() { throw new System.NotImplementedException(); }
        }
    }
}
