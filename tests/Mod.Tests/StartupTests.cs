using System;
using System.IO;
using System.Reflection;
using Combat;
using Engine;
using GTA;
using Localization;
using Runner;
using SpawnMod;
using Xunit;

namespace Mod.Tests
{
    // The script as the host starts it: the runner's Host creates it and raises its ticks, in a
    // fresh folder as the current one. The mod's settings in its own folder go to the shared
    // settings file (NativeCalls.dtp) in that folder too.
    public class StartupTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "startup-" + Guid.NewGuid().ToString("N"));
        readonly string cwd = Environment.CurrentDirectory;

        public StartupTests()
        {
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            NativeCalls.dtp = Path.Combine(dir, "settings.ini");
            World.Reset();
        }

        public void Dispose()
        {
            NativeCalls.dtp = "";
            Environment.CurrentDirectory = cwd;
            World.Reset();
            Directory.Delete(dir, true);
            // The mod's folder beside its assembly: the definitions the test put there, and the
            // settings file of the mod's own definition.
            if (Directory.Exists(NativeCalls.GetScriptName())) Directory.Delete(NativeCalls.GetScriptName(), true);
        }

        [Fact]
        public void AfterASecondOfTicksTheSettingsAreWrittenTheDefinitionsLoadedAndThePowersKeyRegistered()
        {
            string definitions = NativeCalls.GetScriptName() + HashLookup.GetString(716);
            Directory.CreateDirectory(definitions);
            File.WriteAllText(Path.Combine(definitions, HashLookup.GetString(472)), "[Spawn]\r\nModel=a_m_y_test\r\n");

            var output = new StringWriter();
            var host = new Host(output);
            host.Load(typeof(PedScript).Assembly.Location);
            host.Tick(60);

            // Nothing but the list of scripts: no exception in the constructor or in a tick.
            Assert.Equal("scripts: Combat.PedScript", output.ToString().Trim());
            string settings = File.ReadAllText(HashLookup.GetString(502));
            Assert.Contains("[" + HashLookup.GetString(554) + "]", settings);
            Assert.Contains("[" + HashLookup.GetString(596) + "]", settings);
            Assert.Contains("[" + NativeCalls.GetSectionName() + "]", settings);
            var index = (ScriptMain)typeof(PedScript).GetField("fileIndex", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(host.Scripts[0]);
            Assert.Equal(Path.Combine(definitions, HashLookup.GetString(472)), Assert.Single(index.Entries).FilePath);
            // The key that gives the player powers, in the mod's own settings.
            string own = File.ReadAllText(NativeCalls.dtp);
            Assert.Contains("[" + HashLookup.GetString(732) + "]", own);
            Assert.Contains(HashLookup.GetString(764) + "=", own);
        }
    }
}
