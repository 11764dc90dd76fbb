// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace SpawnMod
{
    internal partial class ScriptMain
    {
        // TODO(part3)
        internal ScriptMain() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal SpawnMod.ScriptMain.SpawnEntry FindEntryByKey(System.Windows.Forms.Keys p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal SpawnMod.ScriptMain.SpawnEntry FindEntryByName(string p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal System.Collections.Generic.List<SpawnMod.ScriptMain.SpawnEntry> Entries { get; set; }
        // TODO(part3)
        internal void LoadEntriesFromFolder(string p0, string p1, System.IO.SearchOption p2) { throw new System.NotImplementedException(); }
        internal partial class SpawnEntry
        {
            // TODO(part3)
            internal object Context { get; set; }
            // TODO(part3)
            internal object Prefix { get; set; }
            // TODO(part3)
            internal object Source { get; set; }
            // TODO(part3)
            internal static object TryApplyModel(SpawnMod.ScriptMain.SpawnEntry p0, object p1, object p2) { throw new System.NotImplementedException(); }
        }
    }
}
