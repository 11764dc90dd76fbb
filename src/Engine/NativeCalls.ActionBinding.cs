// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class ActionBinding
        {
            // TODO(part1)
            internal bool IsReady() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal bool hcb(int p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal Engine.NativeCalls.ActionBinding.AttackEntry GetBinding(int p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal object GetValue(int p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal object hcc(int p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal Engine.NativeCalls.ActionBinding.AttackEntry hcg() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void Attach(IniFiles.IniFile p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void BindHandler(IniFiles.IniFile p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void Detach(IniFiles.IniFile p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void Reset() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void Save(IniFiles.IniFile p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void Start() { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void hbs(int p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal void hby(Engine.NativeCalls.ActionBinding p0) { throw new System.NotImplementedException(); }
            // TODO(part1)
            internal System.Collections.Generic.IEnumerable<Engine.NativeCalls.ActionBinding.AttackGroup> hag { get; set; }
            // TODO(part1)
            internal System.Drawing.Color hae { get; set; }
            // TODO(part1)
            internal System.Drawing.Color hai { get; set; }
            // TODO(part1)
            internal bool IsSuppressed { get; set; }
            // TODO(part1)
            internal bool gzf { get; set; }
            // TODO(part1)
            internal bool gzq { get; set; }
            // TODO(part1)
            internal double gzj { get; set; }
            // TODO(part1)
            internal double gzu { get; set; }
            // TODO(part1)
            internal double haf { get; set; }
            // TODO(part1)
            internal double hak { get; set; }
            // TODO(part1)
            internal object gza { get; set; }
            // TODO(part1)
            internal object had { get; set; }
            // TODO(part1)
            internal object ham { get; set; }
            // TODO(part1)
            internal ActionBinding(string p0) { throw new System.NotImplementedException(); }
            internal partial class AttackEntry
            {
                // TODO(part1)
                internal GTA.Math.Vector2 hfp { get; set; }
                // TODO(part1)
                internal GTA.Math.Vector2 hfq { get; set; }
                // TODO(part1)
                internal System.Windows.Forms.Keys hfn { get; set; }
                // TODO(part1)
                internal bool IsEnabled { get; set; }
                // TODO(part1)
                internal object hfd { get; set; }
            }
            internal partial class AttackGroup
            {
                // TODO(part1)
                internal System.Collections.Generic.IEnumerable<Engine.NativeCalls.ActionBinding.AttackEntry> hgz { get; set; }
            }
        }
    }
}
