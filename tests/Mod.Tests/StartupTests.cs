using System.IO;
using Engine;
using Localization;
using SpawnMod;
using Xunit;

namespace Mod.Tests
{
    // The script's start-up as the host runs it (ScriptTestBase), through a second of ticks.
    public class StartupTests : ScriptTestBase
    {
        public StartupTests() : base(60) { }

        [Fact]
        public void AfterASecondOfTicksTheSettingsAreWrittenTheDefinitionsLoadedAndThePowersKeyRegistered()
        {
            Directory.CreateDirectory(definitions);
            File.WriteAllText(Path.Combine(definitions, HashLookup.GetString(472)), "[Spawn]\r\nModel=a_m_y_test\r\n");

            Start();

            // Nothing but the list of scripts: no exception in the constructor or in a tick.
            Assert.Equal("scripts: Combat.PedScript", output.ToString().Trim());
            string settings = File.ReadAllText(HashLookup.GetString(502));
            Assert.Contains("[" + HashLookup.GetString(554) + "]", settings);
            Assert.Contains("[" + HashLookup.GetString(596) + "]", settings);
            Assert.Contains("[" + NativeCalls.GetSectionName() + "]", settings);
            var index = (ScriptMain)Field("fileIndex");
            Assert.Equal(Path.Combine(definitions, HashLookup.GetString(472)), Assert.Single(index.Entries).FilePath);
            // The key that gives the player powers, in the mod's own settings.
            string own = File.ReadAllText(NativeCalls.dtp);
            Assert.Contains("[" + HashLookup.GetString(732) + "]", own);
            Assert.Contains(HashLookup.GetString(764) + "=", own);
        }
    }
}
