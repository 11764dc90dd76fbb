// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class KeyMap
        {
            // TODO(part1)
            internal void SetFlag(bool p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void SetKeyState(System.Windows.Forms.Keys p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal object Register(string p0, Engine.NativeCalls.controls p1, Engine.NativeCalls.controllerControls p2, IniFiles.IniFile p3, string p4, bool p5, bool p6) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal KeyMap(string p0) { throw new System.NotImplementedException(); }
            internal partial class KeyMapEntry
            {
                // TODO(part1)
                internal object GetValue() { throw new System.NotImplementedException(); }
            }
        }
    }
}
