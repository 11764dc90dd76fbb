// The menu's constructors and the handling of a navigation key.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Engine;
using Localization;
using IniFiles;

namespace Trainer
{
    partial class MenuScreen
    {
        /// <summary>
        /// The text of a selected row is drawn on a white fill, so the colour new items take for it
        /// must not be the empty colour, which DrawText turns into white.
        /// </summary>
        static MenuScreen()
        {
            TertiaryColor = Color.Black;
        }

        /// <summary>
        /// A closed menu (ShouldRefresh false; RefreshSelection opens it) with one empty page named
        /// after it. blockActions keeps the game's action controls off while it is open;
        /// noAutoSave stops it from keeping its page and selection in the settings file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MenuScreen(string name, bool blockActions, bool noAutoSave)
        {
            InitializeRuntime();
            MenuName = name;
            Pages = new List<MenuPage>();
            stashedPages = new List<MenuPage>();
            SearchResults = new List<MenuItem>();
            Lines = new List<string>();
            filterText = "";
            appliedFilter = "";
            statusMessage = "";
            pageIndicator = "";
            MaxItemCount = 20;
            ScaleFactor = 0.25;
            ScreenScale = 1d;
            FontScale = 0.9;
            ShowHints = true;
            IsEnabled = true;
            IsExpanded = true;
            IsTransitioning = blockActions;
            IsInputLocked = !noAutoSave;
            AddCurrentPage();
        }

        /// <summary>
        /// Handles one navigation key of an open menu. Up and Down move the selection (past
        /// disabled rows, on to the page logic at either end), Left and Right turn the page, or
        /// ask to change the value when there is only one page, Enter reports the selected row's
        /// own result, and NumPad0 closes the menu and opens the one it belongs to
        /// (ActiveContext). With IsEnabled the number pad works as well (8, 2, 4, 6, 5). A
        /// closed menu, a menu opened less than 200 ms ago (OpenedAt) and any other key give
        /// none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal menuResult ise(Keys key)
        {
            if (!ShouldRefresh || GetNow().Subtract(OpenedAt).TotalMilliseconds < 200d)
            {
                return menuResult.none;
            }

            MenuPage page = (MenuPage)currentPage;
            checked
            {
                if (key == Keys.Up || (IsEnabled && key == Keys.NumPad8))
                {
                    page.SelectedIndex--;
                    if (page.SelectedIndex < 0)
                    {
                        PreviousPage(key);
                    }
                    SkipDisabled(false);
                    return menuResult.navigate;
                }

                if (key == Keys.Down || (IsEnabled && key == Keys.NumPad2))
                {
                    page.SelectedIndex++;
                    if (page.SelectedIndex > CountItems(page.Items) - 1)
                    {
                        NextPage(key);
                    }
                    SkipDisabled(true);
                    return menuResult.navigate;
                }
            }

            if (key == Keys.Left || (IsEnabled && key == Keys.NumPad4))
            {
                if (CountPages(Pages) == 1)
                {
                    return menuResult.valuesDec;
                }
                PreviousPage(key);
                SkipDisabled(false);
                return menuResult.navigate;
            }

            if (key == Keys.Right || (IsEnabled && key == Keys.NumPad6))
            {
                if (CountPages(Pages) == 1)
                {
                    return menuResult.valuesInc;
                }
                NextPage(key);
                SkipDisabled(true);
                return menuResult.navigate;
            }

            if (key == Keys.Return || (IsEnabled && key == Keys.NumPad5))
            {
                MenuItem item = GetSelectedItem();
                if (item == null || item.IsDisabled)
                {
                    return menuResult.none;
                }
                return item.Result;
            }

            if (key == Keys.NumPad0)
            {
                SaveSelection();
                if (ActiveContext != null)
                {
                    RefreshSelectionOn(ActiveContext);
                }
                return menuResult.navigate;
            }

            return menuResult.none;
        }
    }
}
