using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GTA.Math;
using IniFiles;
using Microsoft.VisualBasic.CompilerServices;

namespace Engine
{
    internal static partial class NativeCalls
    {
        // The attacks of one character and the keys they are bound to: groups of entries, each
        // entry an attack id (hfd) with its key (hfn), whether it may be used (IsEnabled) and
        // where it is drawn (hfp, hfq). The keys and switches are kept in a settings file under
        // the binding's name; the rest (colours, scales, file names) is how it is drawn.
        internal partial class ActionBinding
        {
            private readonly string name;
            private AttackEntry current;
            private DateTime startTime;
            private bool started;
            private int readyDelay;

            internal ActionBinding(string name)
            {
                this.name = name;
                hag = new List<AttackGroup>();
            }

            internal IEnumerable<AttackGroup> hag { get; set; }
            internal Color hae { get; set; }
            internal Color hai { get; set; }
            internal bool IsSuppressed { get; set; }
            internal bool gzf { get; set; }
            internal bool gzq { get; set; }
            internal double gzj { get; set; }
            internal double gzu { get; set; }
            internal double haf { get; set; }
            internal double hak { get; set; }
            internal object gza { get; set; }
            internal object had { get; set; }
            internal object ham { get; set; }

            // Takes over the groups (as copies of their entries) and the look of a template; a
            // missing template changes nothing.
            internal void hby(ActionBinding template)
            {
                if (template == null)
                {
                    return;
                }
                List<AttackGroup> groups = new List<AttackGroup>();
                foreach (AttackGroup group in template.hag)
                {
                    List<AttackEntry> entries = new List<AttackEntry>();
                    foreach (AttackEntry entry in group.hgz)
                    {
                        entries.Add(entry.Copy());
                    }
                    groups.Add(new AttackGroup { hgz = entries });
                }
                hag = groups;
                hae = template.hae;
                hai = template.hai;
                gzf = template.gzf;
                gzq = template.gzq;
                gzj = template.gzj;
                gzu = template.gzu;
                haf = template.haf;
                hak = template.hak;
                gza = template.gza;
                had = template.had;
                ham = template.ham;
            }

            // The time in milliseconds from Start until the binding is ready.
            internal void hbs(int milliseconds)
            {
                readyDelay = milliseconds;
            }

            // Back to not started, with no attack chosen.
            internal void Reset()
            {
                started = false;
                current = null;
            }

            // Starts the binding with its first usable attack chosen.
            internal void Start()
            {
                current = null;
                foreach (AttackEntry entry in Entries())
                {
                    if (entry.IsEnabled)
                    {
                        current = entry;
                        break;
                    }
                }
                started = true;
                startTime = DateTime.Now;
            }

            internal bool IsReady()
            {
                return started && DateTime.Now.Subtract(startTime).TotalMilliseconds >= readyDelay;
            }

            // The chosen attack; without one an entry of no attack (id 0, no key).
            internal AttackEntry hcg()
            {
                if (current == null)
                {
                    return new AttackEntry { hfd = 0 };
                }
                return current;
            }

            // The entry of an attack id, or null when the binding has none.
            internal AttackEntry GetBinding(int attack)
            {
                foreach (AttackEntry entry in Entries())
                {
                    if (Conversions.ToInteger(entry.hfd) == attack)
                    {
                        return entry;
                    }
                }
                return null;
            }

            // The binding has this attack and it may be used.
            internal bool hcb(int attack)
            {
                AttackEntry entry = GetBinding(attack);
                return entry != null && entry.IsEnabled;
            }

            // Reads each entry's key and switch from file (a missing key is written with the
            // current value, as the other settings are); no file reads nothing.
            internal void Load(IniFile file)
            {
                if (file == null)
                {
                    return;
                }
                foreach (AttackEntry entry in Entries())
                {
                    string id = Conversions.ToString(entry.hfd);
                    entry.hfn = file.ReadOrWriteKeys(name, id, entry.hfn, true);
                    bool enabled;
                    if (bool.TryParse(file.ReadOrWriteString(name, id + EnabledSuffix, Conversions.ToString(entry.IsEnabled), true), out enabled))
                    {
                        entry.IsEnabled = enabled;
                    }
                }
            }

            internal void Save(IniFile file)
            {
                foreach (AttackEntry entry in Entries())
                {
                    string id = Conversions.ToString(entry.hfd);
                    file.WriteValue(name, id, entry.hfn.ToString());
                    file.WriteBool(name, id + EnabledSuffix, entry.IsEnabled);
                }
            }

            private const string EnabledSuffix = "Enabled";

            private IEnumerable<AttackEntry> Entries()
            {
                foreach (AttackGroup group in hag)
                {
                    foreach (AttackEntry entry in group.hgz)
                    {
                        yield return entry;
                    }
                }
            }

            internal partial class AttackEntry
            {
                internal Vector2 hfp { get; set; }
                internal Vector2 hfq { get; set; }
                internal Keys hfn { get; set; }
                internal bool IsEnabled { get; set; }
                internal object hfd { get; set; }

                internal AttackEntry Copy()
                {
                    return (AttackEntry)MemberwiseClone();
                }
            }

            internal partial class AttackGroup
            {
                internal IEnumerable<AttackEntry> hgz { get; set; } = new List<AttackEntry>();
            }
        }
    }
}
