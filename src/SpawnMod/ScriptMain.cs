using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using GTA;
using IniFiles;

// The spawn definitions: one settings file each, in a folder the script loads at start-up: the
// files whose names end in the pattern the script gives, so that a pattern without a wildcard
// still lets several definitions sit side by side.
//   [Spawn]
//   Name=<shown in notices; the file name without extension when missing>
//   Model=<ped model name or hash>
//   Key=<the key that spawns it with Ctrl, a System.Windows.Forms.Keys name>
// The definition's other sections belong to the character's own settings (Context).
namespace SpawnMod
{
    internal partial class ScriptMain
    {
        internal ScriptMain()
        {
            Entries = new List<SpawnEntry>();
        }

        internal List<SpawnEntry> Entries { get; private set; }

        // Loads every file in the folder whose name ends in the pattern, in place of what was
        // loaded before; a folder that does not exist holds none.
        internal void LoadEntriesFromFolder(string p0, string p1, SearchOption p2)
        {
            Entries.Clear();
            if (!Directory.Exists(p0))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(p0, "*" + p1, p2))
            {
                Entries.Add(new SpawnEntry(file));
            }
        }

        // The definition of that file (full path, any case).
        internal SpawnEntry FindEntryByName(string p0)
        {
            return Entries.Find(entry => string.Equals(entry.FilePath, p0, StringComparison.OrdinalIgnoreCase));
        }

        internal SpawnEntry FindEntryByKey(Keys p0)
        {
            return p0 == Keys.None ? null : Entries.Find(entry => entry.Key == p0);
        }

        internal partial class SpawnEntry
        {
            internal const string Section = "Spawn";

            internal SpawnEntry(string file)
            {
                FilePath = Path.GetFullPath(file);
                Prefix = Path.GetFileNameWithoutExtension(file);
                Context = new IniFile(FilePath);
                Source = Context.ReadOrWriteString(Section, "Name", Prefix, false);
                model = Context.ReadOrWriteString(Section, "Model", "", false).Trim();
                Keys key;
                Key = Enum.TryParse(Context.ReadValue(Section, "Key", ""), out key) ? key : Keys.None;
            }

            readonly string model;
            internal readonly string FilePath;
            internal readonly Keys Key;

            // The definition's settings file.
            internal IniFile Context { get; private set; }
            // What tells one definition from another: its file name without extension.
            internal string Prefix { get; private set; }
            // The name notices show.
            internal string Source { get; private set; }

            // The model the character is created with (by name or hash).
            internal Model PedModel
            {
                get
                {
                    int hash;
                    return int.TryParse(model, out hash) ? new Model(hash) : new Model(model);
                }
            }

            // Loads the definition's ped model; a missing model, or one that is no ped of the
            // game, is refused with a notice (p1: the banner it starts with; p2: the menu the
            // spawn was asked from, left as it is).
            internal static bool TryApplyModel(SpawnEntry p0, object p1, object p2)
            {
                Model ped = p0.PedModel;
                if (p0.model.Length > 0 && ped.IsValid && ped.IsInCdImage && ped.IsPed && ped.Request(1000))
                {
                    return true;
                }
                UI.Notify(Convert.ToString(p1) + p0.Source);
                return false;
            }
        }
    }
}
