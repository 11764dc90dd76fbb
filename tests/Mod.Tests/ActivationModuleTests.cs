using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App;
using Engine;
using GTA;
using GTA.StandIn;
using IniFiles;
using Localization;
using StandIn.ActivationServer;
using Xunit;

namespace Mod.Tests
{
    // The activation module as the host runs the script (ScriptTestBase): it stays shut when
    // start-up fails, and its requests go to the server the mod's settings name.
    public class ActivationModuleTests : ScriptTestBase
    {
        public ActivationModuleTests() : base(70) { }

        static bool Panel => Frame.Rects.Any(r => r.Width == 0.8f && r.Height == 0.8f);

        // A folder where the module's settings file " 41668" goes makes start-up throw before the
        // module's first check; the give command still stops at the panel.
        [Fact]
        public void WhenStartUpFailsTheGiveCommandStillStopsAtThePanel()
        {
            Directory.CreateDirectory(dir + HashLookup.kgy(41668));
            Directory.CreateDirectory(definitions);
            string existing = Path.Combine(definitions, HashLookup.GetString(472));
            File.WriteAllText(existing, "[Spawn]\r\nModel=a_m_y_skater_01\r\n");
            var script = Start();
            Assert.Contains("UnauthorizedAccessException", output.ToString());

            // The command is cleared in the frame that gives the powers: there the panel stops it.
            var commands = new IniFile(HashLookup.GetString(502), "");
            commands.WriteValue(HashLookup.GetString(442), HashLookup.GetString(332), existing);
            for (int frame = 0; frame < 90 && commands.ReadValue(HashLookup.GetString(442), HashLookup.GetString(332), "") != ""; frame++) host.Tick(1);

            Assert.True(Panel);
            host.Tick(10);
            Assert.Equal(0, ((IList)Field(script, "activeTasks")).Count);
            Assert.Equal(200, Game.Player.Character.MaxHealth);
        }

        // With the stand-in's address in the mod's settings, the panel's round asks it; an
        // identity typed at the panel's prompt is kept in " 41668", sent at the next press of the
        // key and refused; the powers key still stops at the panel.
        [Fact]
        public void ATypedIdentityIsKeptSentToTheServerOfTheSettingsAndRefused()
        {
            using (var server = new RefusingServer())
            {
                File.WriteAllText(dir + HashLookup.kgy(41668), "[" + HashLookup.kgy(67574) + "]\r\n" + HashLookup.kgy(4922) + "=F5\r\n");
                File.WriteAllText(NativeCalls.dtp, "[" + NativeCalls.GetSectionName() + "]\r\nActivationServer=" + server.Address + "\r\n");
                var actions = (MediaPlayer.Actions)Field(Start(), "overlayConfig");
                PressPowersKey();
                Assert.True(Panel);
                Assert.NotEmpty(server.Requests);

                UserInput.Enqueue("ABCD-1234");
                Press(Keys.F5);
                Assert.Equal("ABCD-1234", new IniFile(HashLookup.kgy(41668)).ReadValue(HashLookup.kgy(68998), HashLookup.kgy(4922), ""));
                Press(Keys.F5);
                Assert.Equal("GET /ABCD-1234 HTTP/1.1", server.Requests.Last());

                PressPowersKey();
                Assert.True(Panel);
                Assert.True(actions.IsLocked);
                Assert.Equal(200, Game.Player.Character.MaxHealth);
            }
        }
    }
}
