using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Engine;
using GTA;
using GTA.StandIn;
using IniFiles;
using Localization;
using Xunit;

namespace Mod.Tests
{
    // Spawning characters as the host runs the script (ScriptTestBase): the crowd ped, the defined
    // characters by key and by file command, and the squad registry. The activation check stays in
    // force: its server refuses, the module stays locked, and a spawn through CreatePedRecord
    // starts its round (the panel) at once instead.
    public class SpawnTests : ScriptTestBase
    {
        readonly string first;

        public SpawnTests()
        {
            Frame.Notifications.Clear();
            Directory.CreateDirectory(definitions);
            first = Definition("", "[Spawn]\r\nName=First\r\nModel=a_m_y_hipster_01\r\nKey=NumPad1\r\n");
            Definition("b", "[Spawn]\r\nName=Second\r\nModel=a_m_m_business_01\r\nKey=NumPad2\r\n");
        }

        // A definition file: its name ends in the pattern the script loads them by.
        string Definition(string name, string text)
        {
            string file = Path.Combine(definitions, name + HashLookup.GetString(472));
            File.WriteAllText(file, text);
            return file;
        }

        // A file command: the settings entry of the command names a file.
        static void Command(int command, string file)
        {
            new IniFile(HashLookup.GetString(502)).WriteValue(HashLookup.GetString(486) + HashLookup.GetString(command), HashLookup.GetString(332), file);
        }

        static string CommandValue(int command)
        {
            return new IniFile(HashLookup.GetString(502)).ReadOrWriteString(HashLookup.GetString(486) + HashLookup.GetString(command), HashLookup.GetString(332), "", false);
        }

        static bool ActivationPanel => Frame.Rects.Any(r => r.Width == 0.8f && r.Height == 0.8f);

        [Fact]
        public void CtrlNumPad0HeldSpawnsACrowdPedOfANearbyMaleModelInFrontOfThePlayer()
        {
            World.CreatePed(new Model("a_f_y_hipster_01"), new GTA.Math.Vector3(2f, 0f, 0f));
            World.CreatePed(new Model("a_m_m_business_01"), new GTA.Math.Vector3(4f, 0f, 0f));
            Start();
            Ctrl(Keys.NumPad0);

            Ped crowd = World.GetAllPeds().Last();
            Assert.Equal(4, World.GetAllPeds().Length);
            Assert.Equal(new Model("a_m_m_business_01"), crowd.Model);
            Assert.InRange(crowd.Position.DistanceTo(Game.Player.Character.Position + GameplayCamera.Direction * 5f), 0f, 2f);
            Assert.Contains(crowd.TaskName, new[] { "WanderAround", "UseMobilePhone" });
        }

        [Fact]
        public void CtrlWithADefinitionsKeySpawnsItThroughTheActivationCheckWhichStopsIt()
        {
            Start();
            // No definition has this key: nothing happens.
            Ctrl(Keys.NumPad3);
            Assert.False(ActivationPanel);

            Ctrl(Keys.NumPad2);
            Assert.True(ActivationPanel);
            Assert.Single(World.GetAllPeds());
        }

        [Fact]
        public void EachFileCommandNamesItsVariantThenTheActivationCheckStopsTheSpawn()
        {
            Start();
            Command(362, first);
            Command(374, first.ToUpper());
            Command(388, first);
            host.Tick(70);

            // Ally beside the player, hostile ahead, stationary on the road: each shows its notice
            // with the definition's name, then asks the activation, which starts its round.
            foreach (int notice in new[] { 16436, 16462, 16490 })
            {
                Assert.Contains(HashLookup.GetString(notice) + "First", Frame.Notifications);
            }
            Assert.True(ActivationPanel);
            Assert.Single(World.GetAllPeds());
            Assert.Equal("", CommandValue(362));
            Assert.Equal("", CommandValue(374));
            Assert.Equal("", CommandValue(388));
        }

        [Fact]
        public void AFileCommandNamingNoFileStaysAndOneNamingNoDefinitionIsClearedWithoutASpawn()
        {
            string other = Path.Combine(NativeCalls.GetScriptName(), "other", HashLookup.GetString(472));
            Directory.CreateDirectory(Path.GetDirectoryName(other));
            File.WriteAllText(other, "");
            Start();
            Command(362, Path.Combine(definitions, "c" + HashLookup.GetString(472)));
            Command(374, other);
            host.Tick(70);

            Assert.Equal(Path.Combine(definitions, "c" + HashLookup.GetString(472)).ToLower(), CommandValue(362).ToLower());
            Assert.Equal("", CommandValue(374));
            Assert.Empty(Frame.Notifications.Where(n => n.EndsWith("First") || n.EndsWith("Second")));
            Assert.False(ActivationPanel);
        }

        // Switched off (the state start-up reads), a file command shows its notice and then the
        // disabled banner; the activation is not asked.
        [Fact]
        public void WhileTheModIsOffAFileCommandShowsTheDisabledBannerInsteadOfAskingTheActivation()
        {
            new IniFile(NativeCalls.dtp).WriteValue(HashLookup.GetString(1346), HashLookup.GetString(4922), "False");
            Start();
            Command(388, first);
            host.Tick(70);

            Assert.Contains(HashLookup.GetString(16490) + "First", Frame.Notifications);
            Assert.Contains(Frame.Notifications, n => n.EndsWith(HashLookup.GetString(16520)));
            Assert.False(ActivationPanel);
            Assert.Equal("", CommandValue(388));
        }

        [Fact]
        public void TheSquadDeletesTheFilesOfAnEarlierSessionAndReadsTheIdsOtherScriptsShare()
        {
            string folder = NativeCalls.GetScriptName();
            Directory.CreateDirectory(folder);
            foreach (int file in new[] { 70152, 70166, 70182 })
            {
                File.WriteAllText(folder + HashLookup.GetString(file), "1;");
            }
            File.WriteAllText(folder + HashLookup.GetString(70200), "7;8;x;");
            Start();
            host.Tick(200);

            foreach (int file in new[] { 70152, 70166, 70182 })
            {
                Assert.False(File.Exists(folder + HashLookup.GetString(file)));
            }
            var squad = (App.MediaPlayer.Squad)Field("pedFactory");
            Assert.Equal(new List<int> { 7, 8 }, squad.blacklistIds);
        }
    }
}
