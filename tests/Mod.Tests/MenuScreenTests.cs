using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Engine;
using GTA;
using GTA.StandIn;
using IniFiles;
using Trainer;
using Xunit;

namespace Mod.Tests
{
    // Trainer.MenuScreen as the settings sheets use it: built, opened with RefreshSelection, ticked
    // through OnTick, keys through ise. Its settings file is the shared one (NativeCalls.dtp).
    public class MenuScreenTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid().ToString("N"));
        readonly string file;

        public MenuScreenTests()
        {
            Directory.CreateDirectory(dir);
            file = Path.Combine(dir, "settings.ini");
            NativeCalls.dtp = file;
            World.Reset();
        }

        public void Dispose()
        {
            NativeCalls.dtp = "";
            World.Reset();
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        static MenuScreen Menu(int items, bool noAutoSave = false)
        {
            var menu = new MenuScreen(" 64242", false, noAutoSave);
            for (int i = 0; i < items; i++) menu.AddOrUpdateItem(" 1" + i, " 2" + i);
            return menu;
        }

        static MenuScreen.MenuPage Page(MenuScreen menu) => (MenuScreen.MenuPage)menu.currentPage;

        // One frame with the key held, then one with it released.
        static void Press(MenuScreen menu, Keys key)
        {
            Keyboard.Hold(key);
            menu.OnTick();
            World.StepFrame(1f / 60f);
            Keyboard.Release(key);
            menu.OnTick();
            World.StepFrame(1f / 60f);
        }

        [Fact]
        public void PadKeysMoveTheSelectionTurnThePageAndTheMenuKeepsItsPlace()
        {
            Keyboard.UsingGamepad = true;
            var menu = Menu(25);
            Assert.Equal(2, menu.Pages.Count);
            menu.RefreshSelection();
            menu.OnTick();
            int start = Page(menu).SelectedIndex;

            Press(menu, Keys.Down);
            Press(menu, Keys.Down);
            Assert.Equal(start + 2, Page(menu).SelectedIndex);
            Press(menu, Keys.Up);
            Assert.Equal(start + 1, Page(menu).SelectedIndex);

            Press(menu, Keys.Right);
            Assert.Same(menu.Pages[1], menu.currentPage);
            Assert.Equal(0, Page(menu).SelectedIndex);
            Press(menu, Keys.Down);

            Thread.Sleep(250);
            menu.OnTick();
            var ini = new IniFile(file);
            Assert.Equal("1", ini.ReadValue(" 44092", " 44126 64242", ""));
            Assert.Equal("1", ini.ReadValue(" 44140", " 44126 64242", ""));
        }

        [Fact]
        public void AnOpenedMenuGoesBackToThePlaceInItsSettings()
        {
            File.WriteAllText(file, "[ 44202]\r\n 44238 64242=1\r\n[ 44254]\r\n 44238 64242=3\r\n");
            var menu = Menu(25);
            menu.RefreshSelection();
            menu.OnTick();
            Assert.Same(menu.Pages[1], menu.currentPage);
            Assert.Equal(3, Page(menu).SelectedIndex);

            // Without auto-save the stored place is neither read nor written.
            var plain = Menu(25, noAutoSave: true);
            plain.RefreshSelection();
            plain.OnTick();
            Assert.Same(plain.Pages[0], plain.currentPage);
        }

        [Fact]
        public void KeyboardKeysReachTheMenuOnlyAsKeyEvents()
        {
            // With the keyboard in use, held keys move nothing in OnTick (the key event does it),
            // so a key is not taken twice.
            var menu = Menu(5);
            menu.RefreshSelection();
            menu.OnTick();
            int start = Page(menu).SelectedIndex;
            Press(menu, Keys.Down);
            Assert.Equal(start, Page(menu).SelectedIndex);
            Assert.Equal(MenuScreen.menuResult.navigate, menu.ise(Keys.Down));
            Assert.Equal(start + 1, Page(menu).SelectedIndex);
        }

        [Fact]
        public void KeysAreIgnoredWhileTheMenuIsClosedOrJustOpened()
        {
            var menu = Menu(5);
            Assert.Equal(MenuScreen.menuResult.none, menu.ise(Keys.Down));
            menu.RefreshSelection();
            menu.OpenedAt = DateTime.Now;
            Assert.Equal(MenuScreen.menuResult.none, menu.ise(Keys.Down));
            menu.OpenedAt = DateTime.Now.AddSeconds(-1);
            Assert.Equal(MenuScreen.menuResult.navigate, menu.ise(Keys.Down));
            Assert.Equal(MenuScreen.menuResult.none, menu.ise(Keys.F5));
        }

        [Fact]
        public void SelectionSkipsLabelsAndWrapsOnASinglePage()
        {
            var menu = new MenuScreen(" 64242", false, true);
            menu.AddOrUpdateItem(" 10", " 20");
            menu.CreateItem(" 21");
            menu.AddOrUpdateItem(" 12", " 22");
            menu.RefreshSelection();
            Page(menu).SelectedIndex = 0;

            menu.ise(Keys.Down);
            Assert.Equal(2, Page(menu).SelectedIndex);
            menu.ise(Keys.Down);
            Assert.Equal(0, Page(menu).SelectedIndex);
            menu.ise(Keys.Up);
            Assert.Equal(2, Page(menu).SelectedIndex);
            // One page: Left and Right ask to change the value.
            Assert.Equal(MenuScreen.menuResult.valuesDec, menu.ise(Keys.Left));
            Assert.Equal(MenuScreen.menuResult.valuesInc, menu.ise(Keys.Right));
        }

        [Fact]
        public void EnterReportsTheRowAndNumPad0GoesBackToTheParentMenu()
        {
            var parent = Menu(3);
            var menu = Menu(3);
            menu.ActiveContext = parent;
            menu.RefreshSelection();
            Assert.Equal(MenuScreen.menuResult.selectItem, menu.ise(Keys.Return));
            menu.GetSelectedItem().Result = MenuScreen.menuResult.navigate;
            Assert.Equal(MenuScreen.menuResult.navigate, menu.ise(Keys.Return));

            menu.ise(Keys.NumPad0);
            Assert.False(menu.ShouldRefresh);
            Assert.True(parent.ShouldRefresh);
        }
    }
}
