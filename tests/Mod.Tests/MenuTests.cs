using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Combat;
using GTA;
using GTA.StandIn;
using IniFiles;
using Localization;
using Xunit;

namespace Mod.Tests
{
    // The mod's menus, hotkeys and HUD as the runner drives them (ScriptTestBase), with F5 as its
    // menu key, F6 as its toggle key and one spawn definition; keys arrive as key events, and the
    // last frame holds what was drawn.
    public class MenuTests : ScriptTestBase
    {
        readonly string definition;

        public MenuTests()
        {
            File.WriteAllText(HashLookup.GetString(502), "[" + HashLookup.GetString(554) + "]\r\n" + HashLookup.GetString(578) + "=F5\r\n["
                + HashLookup.GetString(596) + "]\r\n" + HashLookup.GetString(578) + "=F6\r\n");
            Directory.CreateDirectory(definitions);
            definition = Path.Combine(definitions, "hero" + HashLookup.GetString(472));
            File.WriteAllText(definition, "[Spawn]\r\nName=Hero\r\nModel=a_m_y_hero\r\n");
            Start();
        }

        // A key event, then enough frames for a menu that has just opened to take keys.
        new void Press(Keys key)
        {
            base.Press(key);
            host.Tick(15);
        }

        static string[] Texts() => Frame.Texts.Select(t => t.Text).ToArray();

        string Setting(string section, string key) => new IniFile(definition).ReadValue(section, key, "");

        [Fact]
        public void TheMenuKeyOpensTheMenuWithItsHintsAndClosesIt()
        {
            Assert.Empty(Texts());
            Press(Keys.F5);
            Assert.Contains(HashLookup.GetString(1346), Texts());
            Assert.Contains("Hero", Texts());
            Assert.Contains(HashLookup.GetString(7212), Texts());
            Press(Keys.F5);
            Assert.Empty(Texts());
        }

        [Fact]
        public void ASheetKeepsItsEditsInTheDefinitionAndAnEmptyAnswerKeepsTheName()
        {
            Press(Keys.F5);
            Press(Keys.Down);
            Press(Keys.Return);
            UserInput.Enqueue("Villain");
            Press(Keys.Return);
            Assert.Equal("Villain", Setting("Spawn", "Name"));
            UserInput.Enqueue("");
            Press(Keys.Return);
            Assert.Equal("Villain", Setting("Spawn", "Name"));
            Assert.Contains("Villain", Texts());

            // The grab animation's row opens its choice; the one chosen is kept, and shown.
            Press(Keys.Down);
            Press(Keys.Return);
            Assert.Contains(HashLookup.GetString(2740), Texts());
            Press(Keys.Down);
            Press(Keys.Return);
            string chosen = ((int)App.Grabbing.AttachmentController.GrabController.TGrabAnim.oneHandOnRightSide).ToString();
            Assert.Equal(chosen, Setting(HashLookup.GetString(18108), "GrabAnimation"));
            Assert.Contains(HashLookup.GetString(14438) + chosen, Texts());
        }

        [Fact]
        public void ANumberRowOfTheSheetKeepsItsAnswerInTheDefinitionForTheNextCharacter()
        {
            Press(Keys.F5);
            Press(Keys.Down);
            Press(Keys.Return);
            // The rows after the name's, the grab animation's, the poses' and the attacks' are the
            // character's settings: the damage factor (SpeedA) is the fourth.
            for (int i = 0; i < 10; i++) Press(Keys.Down);
            UserInput.Enqueue("2.5");
            Press(Keys.Return);
            Assert.Equal("2.5", Setting(HashLookup.GetString(18108), "SpeedA"));
            UserInput.Enqueue("");
            Press(Keys.Return);
            UserInput.Enqueue("fast");
            Press(Keys.Return);
            Assert.Equal("2.5", Setting(HashLookup.GetString(18108), "SpeedA"));
            Assert.Contains("SpeedA2.5", Texts());

            // The next character of the definition (the preview of the sheet opened again) reads
            // it.
            Press(Keys.F5);
            Press(Keys.F5);
            Press(Keys.Down);
            Press(Keys.Return);
            object config = Field(Field("activeWrapper"), "Config");
            Assert.Equal(2.5, Field(config, "SpeedA"));
        }

        [Fact]
        public void AFlightPoseRowPosesThePreviewWhichGoesWhenTheMenusClose()
        {
            Press(Keys.F5);
            Press(Keys.Down);
            Press(Keys.Return);
            Ped preview = World.GetAllEntities().OfType<Ped>().Single(p => p.Model == new Model("a_m_y_hero"));
            Assert.True(preview.FreezePosition);
            Press(Keys.Down);
            Press(Keys.Down);
            object state = Field("activeWrapper");
            Assert.Equal("hyper", state.GetType().GetField("FlightState").GetValue(state).ToString());
            Press(Keys.F5);
            Assert.False(preview.Exists());
            Assert.Null(Field("activeWrapper"));
        }

        [Fact]
        public void TheToggleKeyAndTheEnableItemSwitchTheModOnAndOff()
        {
            Press(Keys.F6);
            Assert.False((bool)Field("isEnabled"));
            Press(Keys.F5);
            Press(Keys.Return);
            Assert.True((bool)Field("isEnabled"));
        }

        [Fact]
        public void WhileThePlayerIsPoweredItsBarsShowAndThePreloadRunsOnce()
        {
            host.Tick(10);
            Assert.Empty(Frame.Rects);
            // What ManagePlayerPed does once the activation check lets it.
            typeof(PedScript).GetMethod("UpdatePedBehavior", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(host.Scripts[0], new object[] { null, Game.Player.Character, true });
            host.Tick(110);
            Assert.Equal(new[] { 0.92f, 0.92f, 0.94f, 0.94f }, Frame.Rects.Select(r => (float)Math.Round(r.Y, 2)).ToArray());
            Assert.False((bool)Field("keepRunning"));
        }
    }
}
