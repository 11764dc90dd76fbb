using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Combat;
using Engine;
using GTA;
using GTA.StandIn;
using IniFiles;
using Localization;
using SpawnMod;
using Xunit;

namespace Mod.Tests
{
    // The player's powers by key and by file command, the enabled state and the session reset, with
    // the script started as the runner starts it (ScriptTestBase).
    public class PowersTests : ScriptTestBase
    {
        // Start ticks past the script's start-up (200 ms) and the first once-a-second check.
        public PowersTests() : base(70)
        {
            Directory.CreateDirectory(definitions);
        }

        static int Powered(PedScript script) => ((IList)Field(script, "activeTasks")).Count;

        string Definition(string name)
        {
            string path = Path.Combine(definitions, name);
            File.WriteAllText(path, "[Spawn]\r\nModel=a_m_y_skater_01\r\n");
            return path;
        }

        static IniFile Commands() => new IniFile(HashLookup.GetString(502), "");

        // The activation module is not activated, so the key that gives the powers opens its panel
        // instead, at the first press and at the second alike: the player never gets the powers.
        [Fact]
        public void CtrlAndThePowersKeyStopAtTheActivationPanelAtEachPress()
        {
            PedScript script = Start();
            for (int press = 0; press < 2; press++)
            {
                PressPowersKey();
                host.Tick(2);
                Assert.Equal(0, Powered(script));
                Assert.Equal(200, Game.Player.Character.MaxHealth);
                Assert.Contains(Frame.Rects, r => r.Width == 0.8f && r.Height == 0.8f);
            }
            Assert.Equal("scripts: Combat.PedScript", output.ToString().Trim());
        }

        // A command naming an existing definition is cleared once and then stops at the activation
        // panel like the key; one naming a missing file stays as it is and does nothing; the remove
        // command is cleared and has no powers to take.
        [Fact]
        public void FileCommandsAreClearedOnlyForAnExistingFileAndStopAtTheActivationPanel()
        {
            string existing = Definition(HashLookup.GetString(472));
            PedScript script = Start();
            string missing = Path.Combine(definitions, "missing" + HashLookup.GetString(472));
            IniFile commands = Commands();
            commands.WriteValue(HashLookup.GetString(442), HashLookup.GetString(332), missing);
            host.Tick(70);
            Assert.Equal(missing, commands.ReadValue(HashLookup.GetString(442), HashLookup.GetString(332), ""));
            Assert.Empty(Frame.Rects);

            commands.WriteValue(HashLookup.GetString(442), HashLookup.GetString(332), existing);
            host.Tick(70);
            Assert.Equal("", commands.ReadValue(HashLookup.GetString(442), HashLookup.GetString(332), "x"));
            Assert.Contains(Frame.Rects, r => r.Width == 0.8f && r.Height == 0.8f);
            Assert.Equal(0, Powered(script));

            commands.WriteValue(HashLookup.GetString(404), HashLookup.GetString(332), existing);
            host.Tick(70);
            Assert.Equal("", commands.ReadValue(HashLookup.GetString(404), HashLookup.GetString(332), "x"));
            Assert.Equal(0, Powered(script));
            Assert.Equal(200, Game.Player.Character.MaxHealth);
        }

        // Taken by the remove command, the powers can be given again. (They are given behind the
        // activation check, as PowerJobsTests gives them.)
        [Fact]
        public void PowersTakenByTheRemoveCommandAreGivenAgain()
        {
            string existing = Definition(HashLookup.GetString(472));
            PedScript script = Start();
            Ped player = Game.Player.Character;
            void Give() => typeof(PedScript).GetMethod("UpdatePedBehavior", Any).Invoke(script, new object[] { null, player, true });
            Give();
            Assert.Equal(300, player.MaxHealth);

            Commands().WriteValue(HashLookup.GetString(404), HashLookup.GetString(332), existing);
            host.Tick(70);
            Assert.Equal(0, Powered(script));
            Assert.Equal(200, player.MaxHealth);

            Give();
            Assert.Equal(1, Powered(script));
            Assert.Equal(300, player.MaxHealth);
        }

        // Past the tick's enabled gate a wanted level of 1 is raised to 2. The toggle key writes the
        // state where start-up reads it, so a start after switching off stays off and its tick stops
        // at the gate. (A stored "True" reads as off here too: the file's bool reader accepts only
        // hidden spellings.)
        [Fact]
        public void TheToggledStateIsReadAtTheNextStartAndADisabledOneStopsTheTick()
        {
            Commands().WriteValue(HashLookup.GetString(596), HashLookup.GetString(578), "F6");
            Game.Player.WantedLevel = 1;
            Start();
            Assert.Equal(2, Game.Player.WantedLevel);
            host.Hold(Keys.F6);
            host.Release(Keys.F6);
            Assert.Equal("False", new IniFile(NativeCalls.dtp).ReadValue(HashLookup.GetString(1346), HashLookup.GetString(4922), ""));

            Game.Player.WantedLevel = 1;
            PedScript script = Start();
            Assert.False((bool)Field(script, "isEnabled"));
            Assert.Equal(1, Game.Player.WantedLevel);
        }

        // The game state token written back into the commands file asks for a reset: it is cleared,
        // the definitions are read again, the menus close and the main one opens again. Any other
        // value stays.
        [Fact]
        public void TheSessionTokenResetsTheMenusAndReadsTheDefinitionsAgain()
        {
            PedScript script = Start();
            IniFile commands = Commands();
            string section = HashLookup.GetString(332), key = HashLookup.GetString(344);
            commands.WriteValue(section, key, "other");
            Trainer.MenuScreen menu = (Trainer.MenuScreen)Field(script, "activeHandler");
            menu.RefreshSelection();
            host.Tick(70);
            Assert.Equal("other", commands.ReadValue(section, key, ""));
            Assert.True(menu.ShouldRefresh);

            string added = Definition(HashLookup.GetString(472));
            commands.WriteValue(section, key, (string)NativeCalls.GetState());
            host.Tick(70);
            Assert.Equal("", commands.ReadValue(section, key, "x"));
            Assert.False(menu.ShouldRefresh);
            Assert.True(((Trainer.MenuScreen)PedScript.SelectedTarget).ShouldRefresh);
            Assert.Equal(added, ((ScriptMain)Field(script, "fileIndex")).Entries.Single().FilePath);
        }
    }
}
