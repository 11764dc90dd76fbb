using System;
using System.IO;
using System.Windows.Forms;
using GTA;
using SpawnMod;
using Xunit;

namespace Mod.Tests
{
    // Spawn definitions: one settings file each, loaded from a folder (SpawnMod.ScriptMain).
    public class SpawnDefinitionTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "spawn-" + Guid.NewGuid().ToString("N"));

        public SpawnDefinitionTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { if (Directory.Exists(dir)) Directory.Delete(dir, true); }

        string Definition(string name, string body)
        {
            string file = Path.Combine(dir, name);
            File.WriteAllText(file, "[Spawn]\r\n" + body);
            return file;
        }

        [Fact]
        public void DefinitionsInAFolderLoadAndAreFoundByNameAndByKey()
        {
            string hipster = Definition("hipster.ini", "Name=Hip\r\nModel=a_m_y_hipster_01\r\nKey=NumPad1\r\n");
            Definition("business.ini", "Model=a_m_m_business_01\r\nKey=NumPad2\r\n");
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "");

            var main = new ScriptMain();
            main.LoadEntriesFromFolder(dir, "*.ini", SearchOption.TopDirectoryOnly);

            Assert.Equal(2, main.Entries.Count);
            // The callers look a definition up by its full path in lower case.
            ScriptMain.SpawnEntry byName = main.FindEntryByName(hipster.ToLower());
            Assert.Equal("Hip", byName.Source);
            Assert.Equal("hipster", byName.Prefix);
            Assert.Equal("business", main.FindEntryByKey(Keys.NumPad2).Source);
            Assert.Same(byName, main.FindEntryByKey(Keys.NumPad1));
            Assert.Null(main.FindEntryByKey(Keys.NumPad3));
            Assert.Null(main.FindEntryByName(Path.Combine(dir, "notes.txt")));

            // A folder that is not there holds no definitions (the start-up goes on).
            main.LoadEntriesFromFolder(Path.Combine(dir, "none"), "*.ini", SearchOption.TopDirectoryOnly);
            Assert.Empty(main.Entries);
        }

        [Fact]
        public void TryApplyModelRefusesABadOrMissingModel()
        {
            World.Reset();
            Definition("ped.ini", "Model=a_m_y_hipster_01\r\n");
            Definition("car.ini", "Name=Car\r\nModel=adder\r\n");
            Definition("none.ini", "Name=None\r\n");
            var main = new ScriptMain();
            main.LoadEntriesFromFolder(dir, "*.ini", SearchOption.TopDirectoryOnly);

            Assert.True(ScriptMain.SpawnEntry.TryApplyModel(main.FindEntryByName(Path.Combine(dir, "ped.ini")), " 1", null));
            Assert.Empty(GTA.StandIn.Frame.Notifications);
            Assert.False(ScriptMain.SpawnEntry.TryApplyModel(main.FindEntryByName(Path.Combine(dir, "car.ini")), " 1", null));
            Assert.False(ScriptMain.SpawnEntry.TryApplyModel(main.FindEntryByName(Path.Combine(dir, "none.ini")), " 1", null));
            Assert.Equal(new[] { " 1Car", " 1None" }, GTA.StandIn.Frame.Notifications);
        }
    }
}
