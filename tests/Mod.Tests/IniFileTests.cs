using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GTA.Math;
using IniFiles;
using Xunit;

namespace Mod.Tests
{
    // IniFile reads and writes through the Kernel32 replacement (stubs/native) on a real file.
    public class IniFileTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "inifile-" + Guid.NewGuid().ToString("N"));
        readonly string file;

        public IniFileTests() { file = Path.Combine(dir, "settings.ini"); Directory.CreateDirectory(dir); }

        public void Dispose() { if (Directory.Exists(dir)) Directory.Delete(dir, true); }

        [Fact]
        public void ConstructorCreatesTheFileAndItsFolder()
        {
            new IniFile(file);
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void MissingKeysGiveTheDefaultAndWriteIt()
        {
            var ini = new IniFile(file);
            Assert.Equal("abc", ini.ReadOrWriteString("s", "text", "abc"));
            Assert.Equal(Keys.F7, ini.ReadOrWriteKeys("s", "key", Keys.F7));
            Assert.Equal(12, ini.ReadOrWriteInt32("s", "int", 12));
            Assert.Equal(2.5, ini.ReadOrWriteDouble("s", "double", 2.5));
            Assert.True(ini.ReadOrWriteBool("s", "bool", true));
            Assert.Equal(Color.FromArgb(1, 2, 3, 4), ini.ReadOrWriteColor("s", "color", Color.FromArgb(1, 2, 3, 4)));
            Assert.Equal(new Vector3(1, 2, 3), ini.ReadOrWriteVector3("s", "pos", new Vector3(1, 2, 3)));

            string text = File.ReadAllText(file);
            Assert.Contains("text=abc", text);
            Assert.Contains("key=F7", text);
            Assert.Contains("int=12", text);
            Assert.Contains("color=1;2;3;4", text);
        }

        [Fact]
        public void StoredValuesOfEachKindReadBack()
        {
            File.WriteAllText(file, "[s]\r\ntext = hello\r\nkey=NumPad5\r\nint=-7\r\ndouble=0.25\r\ncolor=255;10;20;30\r\npos=4.5;-1;0\r\n");
            var ini = new IniFile(file);
            Assert.Equal("hello", ini.ReadOrWriteString("S", "TEXT", "x"));
            Assert.Equal(Keys.NumPad5, ini.ReadOrWriteKeys("s", "key", Keys.F7));
            Assert.Equal(-7, ini.ReadOrWriteInt32("s", "int", 12));
            Assert.Equal(0.25, ini.ReadOrWriteDouble("s", "double", 2.5));
            Assert.Equal(Color.FromArgb(255, 10, 20, 30), ini.ReadOrWriteColor("s", "color", Color.Black));
            Assert.Equal(new Vector3(4.5f, -1f, 0f), ini.ReadOrWriteVector3("s", "pos", Vector3.Zero));
        }

        [Fact]
        public void BadValuesKeepTheDefault()
        {
            File.WriteAllText(file, "[s]\nkey=NoSuchKey\nint=x\ncolor=1;2\npos=1;2\n");
            var ini = new IniFile(file);
            Assert.Equal(Keys.F7, ini.ReadOrWriteKeys("s", "key", Keys.F7));
            Assert.Equal(12, ini.ReadOrWriteInt32("s", "int", 12));
            Assert.Equal(Color.Red, ini.ReadOrWriteColor("s", "color", Color.Red));
            Assert.Equal(new Vector3(9, 9, 9), ini.ReadOrWriteVector3("s", "pos", new Vector3(9, 9, 9)));
        }

        [Fact]
        public void WithoutWriteIfMissingAMissingKeyIsNotWritten()
        {
            var ini = new IniFile(file);
            Assert.Equal("d", ini.ReadOrWriteString("s", "k", "d", false));
            Assert.False(ini.ReadOrWriteBool("s", "b", true, false));
            Assert.DoesNotContain("k=", File.ReadAllText(file));
        }

        [Fact]
        public void WritesReplaceTheValueInPlace()
        {
            var ini = new IniFile(file);
            ini.WriteValue("a", "k", "1");
            ini.WriteValue("b", "k", "2");
            ini.WriteValue("a", "k", "3");
            ini.WriteBool("a", "flag", true);
            Assert.Equal("3", ini.ReadValue("a", "k", "none"));
            Assert.Equal("2", ini.ReadValue("b", "k", "none"));
            Assert.Equal("True", ini.ReadValue("a", "flag", "none"));
            Assert.Equal("none", ini.ReadValue("c", "k", "none"));
        }
    }
}
