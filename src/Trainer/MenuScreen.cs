using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Engine;
using IniFiles;
using Localization;

namespace Trainer
{
    public partial class MenuScreen
    {
        /// <summary>
        /// Result kinds a menu item can report; every new MenuItem starts as selectItem.
        /// </summary>
        public enum menuResult
        {
            navigate,
            selectItem,
            none,
            valuesInc,
            valuesDec
        }

        /// <summary>
        /// One menu entry. Position and Size are rewritten on every draw, so they only hold the
        /// layout from the last frame that drew this entry.
        /// </summary>
        public class MenuItem
        {
            public object Id;
            public object Label;
            public object Value;
            public List<string> Options;
            public menuResult Result;

            public object Data;
            public byte Alpha;
            public Color BaseColor;
            public Color TextColor;
            public Color HighlightColor;
            public bool IsDisabled;
            public bool IsVisible;
            public object Tag;
            public bool IsMarked;

            public Vector2 Position;
            public Vector2 Size;

            /// <summary>
            /// New entries start hidden (IsVisible false), enabled and unmarked, with a black base
            /// colour drawn at alpha 150.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public MenuItem(string id, string label)
            {
                Prepare();

                Label = label;
                Options = new List<string>();

                Alpha = 150;
                HighlightColor = TertiaryColor;

                BaseColor = DefaultColor();
                TextColor = SecondaryColor;

                Position = default(Vector2);

                Id = id;

                Result = menuResult.selectItem;

                IsMarked = false;

                IsVisible = false;

                Size = default(Vector2);

                Tag = null;

                IsDisabled = false;
            }

            /// <summary>
            /// Shallow copy: Options, Data and Tag stay shared with the original, so changing the
            /// copy's Options list also changes the original's.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public object Clone()
            {
                return MemberwiseClone();
            }

            /// <summary>
            /// CompareString treats a null Value as empty, so an entry with no value shows only its
            /// label. Value is not separated from the label, so any spacing must already be part of
            /// one of them.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string ToDisplayString()
            {
                if (Operators.CompareString((string)Value, "", false) != 0)
                {
                    return (string)Concatenate(Label, Value);
                }
                return (string)Label;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void Prepare()
            {
                ScriptHost.Bootstrap.kjx();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Color DefaultColor()
            {
                return Color.Black;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object Concatenate(object first, object second)
            {
                return string.Concat((string)first, (string)second);
            }
        }

        /// <summary>
        /// A page of entries. Items is what gets drawn. FilteredItems holds the unfiltered entries
        /// of this page once a filter has been applied.
        /// </summary>
        public class MenuPage
        {
            public object Parent;

            public List<MenuItem> Items;
            public List<MenuItem> FilteredItems;

            public object Title;
            public int SelectedIndex;

            public object SelectedItem;
            public DateTime LastChanged;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public MenuPage(string title)
            {
                Prepare();
                Items = new List<MenuItem>();
                FilteredItems = new List<MenuItem>();

                Title = title;
                SelectedIndex = 0;
                SelectedItem = null;
                LastChanged = GetNow();
            }

            /// <summary>
            /// Ordinal, case-sensitive match on Id. The first match wins, so duplicate ids hide
            /// each other.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public MenuItem FindItem(string id)
            {
                foreach (MenuItem item in Items)
                {
                    if (CompareText(item.Id, id, false) == 0)
                    {
                        return item;
                    }
                }
                return null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void Prepare()
            {
                ScriptHost.Bootstrap.kjx();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static DateTime GetNow()
            {
                return DateAndTime.Now;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int CompareText(object first, object second, bool textCompare)
            {
                return Operators.CompareString((string)first, (string)second, textCompare);
            }
        }

        /// <summary>
        /// Game actions that are turned off while a transition is running and turned back on when
        /// the menu stops refreshing.
        /// </summary>
        private static readonly NativeCalls.controls[] ActionControls = new NativeCalls.controls[]
        {
            NativeCalls.controls.INPUT_COVER,
            NativeCalls.controls.INPUT_TALK,
            NativeCalls.controls.INPUT_PICKUP,
            NativeCalls.controls.INPUT_RELOAD,
            NativeCalls.controls.INPUT_MELEE_ATTACK_LIGHT,
            NativeCalls.controls.INPUT_ENTER,
            NativeCalls.controls.INPUT_VEH_EXIT,
            NativeCalls.controls.INPUT_PARACHUTE_DEPLOY,
            NativeCalls.controls.INPUT_PARACHUTE_DETACH,
            NativeCalls.controls.INPUT_FRONTEND_PAUSE,
            NativeCalls.controls.INPUT_INTERACTION_MENU,
            NativeCalls.controls.INPUT_VEH_PREV_RADIO,
            NativeCalls.controls.INPUT_VEH_NEXT_RADIO,
            NativeCalls.controls.INPUT_VEH_RADIO_WHEEL,
            NativeCalls.controls.INPUT_CONTEXT,
            NativeCalls.controls.INPUT_SELECT_WEAPON,
            NativeCalls.controls.INPUT_SELECT_WEAPON_AUTO_RIFLE,
            NativeCalls.controls.INPUT_SELECT_WEAPON_HANDGUN,
            NativeCalls.controls.INPUT_SELECT_WEAPON_HEAVY,
            NativeCalls.controls.INPUT_SELECT_WEAPON_MELEE,
            NativeCalls.controls.INPUT_SELECT_WEAPON_SHOTGUN,
            NativeCalls.controls.INPUT_SELECT_WEAPON_SMG,
            NativeCalls.controls.INPUT_SELECT_WEAPON_SNIPER,
            NativeCalls.controls.INPUT_SELECT_WEAPON_SPECIAL,
            NativeCalls.controls.INPUT_SELECT_WEAPON_UNARMED
        };

        public string filter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (string)filterText;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => filterText = value;
        }

        public bool ShowHints;
        public bool IsInputLocked;

        public DateTime StartTime;
        public bool IsDirty;

        private static bool scriptFileExists;

        private object filterText;

        public static Color BackgroundColor;
        public static Color ShadowColor;
        public static Color TextColor;

        public static object ScriptPath;
        public static object DefaultValue;

        public static Color OutlineColor;
        public static Color SelectionColor;
        public static Color FrameColor;

        /// <summary>
        /// The file check runs only once each time scriptCheckPending is set, and the result is
        /// cached. A file created or deleted later is not seen until the flag is set again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsScriptFilePresent()
        {
            if (scriptCheckPending)
            {
                scriptCheckPending = false;
                scriptFileExists = FileExists(ScriptPath);
            }
            return scriptFileExists;
        }

        public double ScaleFactor;

        public double LastStep;

        public object MenuName;

        public DateTime LastInputTime;

        public bool IsTransitioning;

        public bool IsInteractive;

        private object statusMessage;

        private DateTime statusTime;

        private static bool scriptCheckPending;

        public bool IsHidden;

        private bool controlsSuppressed;
        public object ActiveContext;

        private object pageIndicator;
        public bool IsEnabled;

        public bool ShouldRefresh;

        private int savedIndex;

        public bool IsVisible;

        public DateTime OpenedAt;

        public int MaxItemCount;

        public List<MenuPage> Pages;

        public double ScreenScale;

        public double FontScale;

        public bool IsConfirming;

        public double OffsetX;
        public double OffsetY;

        public bool IsExpanded;

        public List<string> Lines;

        private bool needsRebuild;

        private double fadeAmount;

        private DateTime lastDrawTime;

        public static Color PrimaryColor;
        public static Color SecondaryColor;
        public static Color TertiaryColor;

        private object lastPage;

        private int lastIndex;

        private object settingsFile;
        private object appliedFilter;

        private List<MenuPage> stashedPages;
        public object currentPage;

        public object PendingPage;

        public List<MenuItem> SearchResults;

        private bool needsRestore;

        /// <summary>
        /// True for 200 ms after any prompt starts. This lets callers ignore key presses that
        /// arrive while the on-screen keyboard closes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsRecentInput()
        {
            TimeSpan timeSpan = GetNow().Subtract(LastInputTime);
            return timeSpan.TotalMilliseconds < 200d;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasMatchingItem()
        {
            foreach (MenuItem item in ((MenuPage)currentPage).Items)
            {
                if (CompareText(item.Id, LookupString(43690), false) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An empty or non-numeric answer, a cancelled prompt, or a value outside the int range all
        /// return defaultValue. Parsing uses the current culture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int PromptForInt(int defaultValue, string message = "", string defaultText = "", int maxLength = 10)
        {
            LastInputTime = GetNow();
            if (CompareText(message, "", false) != 0)
            {
                ShowSubtitle(message);
            }

            string text = (string)PromptUser(defaultText, maxLength);
            if (int.TryParse(text, out int value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// The text is parsed as typed and again after one substring is swapped for another. The
        /// smaller of the two readings wins. When the text as typed does not parse, defaultValue is
        /// returned and the second form is never tried.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double PromptForDouble(double defaultValue, string message = "", string defaultText = "", int maxLength = 10)
        {
            LastInputTime = GetNow();
            if (Operators.CompareString(message, "", false) != 0)
            {
                ShowSubtitle(message);
            }

            string text = (string)PromptUser(defaultText, maxLength);
            if (!double.TryParse(text, out double value))
            {
                return defaultValue;
            }

            if (double.TryParse(text.Replace((string)LookupString(16816), (string)LookupString(42666)), out double alternative) && alternative < value)
            {
                return alternative;
            }
            return value;
        }

        /// <summary>
        /// An empty answer returns defaultValue, so an empty string can never be entered this way.
        /// The hint stays on screen for 5000 ms, longer than the numeric prompts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string PromptForText(string defaultValue, string message = "", string defaultText = "", int maxLength = 100)
        {
            LastInputTime = GetNow();
            if (CompareText(message, "", false) != 0)
            {
                ShowSubtitleTimed(message, 5000);
            }

            string text = (string)PromptUser(defaultText, maxLength);
            if (Operators.CompareString(text, "", false) != 0)
            {
                return text;
            }

            return defaultValue;
        }

        /// <summary>
        /// Runs only while IsInputLocked. A change of page or selection marks the position dirty
        /// and restarts the 200 ms wait after which OnTick writes it to the settings file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TrackSelection()
        {
            if (!IsInputLocked)
            {
                return;
            }
            if (lastPage != currentPage)
            {
                lastPage = currentPage;
                IsDirty = true;
                StartTime = DateAndTime.Now;
            }

            if (lastIndex != ((MenuPage)currentPage).SelectedIndex)
            {
                lastIndex = ((MenuPage)currentPage).SelectedIndex;
                IsDirty = true;
                StartTime = GetNow();
            }
        }

        /// <summary>
        /// Called after the selection has moved up. With one page, an index below 0 wraps to the
        /// last item when IsExpanded is set and clamps to 0 otherwise. With several pages, only
        /// Left (or NumPad4 when IsEnabled) changes the page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PreviousPage(Keys key)
        {
            checked
            {
                int index = Pages.IndexOf((MenuPage)currentPage);
                if (Pages.Count > 1)
                {
                    pageIndicator = ConcatLines(new string[] { (string)LookupString(43852), (string)IntToString(index + 1), (string)LookupString(43870), (string)IntToString(Pages.Count), (string)LookupString(17786) });
                }
                else
                {
                    pageIndicator = "";
                }

                // Any other key that reaches the page logic is treated as an overrun within the
                // current page.
                bool pageKey = key == Keys.Left || (IsEnabled && key == Keys.NumPad4);

                if (CountPages(Pages) == 1)
                {
                    if (((MenuPage)currentPage).SelectedIndex < 0)
                    {
                        if (IsExpanded)
                        {
                            ((MenuPage)currentPage).SelectedIndex = CountItems(((MenuPage)currentPage).Items) - 1;
                        }
                        else
                        {
                            ((MenuPage)currentPage).SelectedIndex = 0;
                        }
                    }
                    return;
                }

                if (pageKey)
                {
                    // Stepping back from the first page wraps to the last page only when
                    // IsExpanded is set. Otherwise it stays on page 0 at item 0.
                    index--;
                    if (index < 0)
                    {
                        if (IsExpanded)
                        {
                            index = Pages.Count - 1;
                            currentPage = Pages[index];
                            ((MenuPage)currentPage).SelectedIndex = CountItems(((MenuPage)currentPage).Items) - 1;
                        }
                        else
                        {
                            index = 0;
                            ((MenuPage)currentPage).SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        currentPage = Pages[index];
                        ((MenuPage)currentPage).SelectedIndex = ((MenuPage)currentPage).Items.Count - 1;
                    }
                }
                else if (IsExpanded)
                {
                    ((MenuPage)currentPage).SelectedIndex = CountItems(((MenuPage)currentPage).Items) - 1;
                }
                else
                {
                    ((MenuPage)currentPage).SelectedIndex = 0;
                }

                // The indicator is rebuilt after the move so it shows the new page number. The one
                // built at the top still shows the old number.
                if (CountPages(Pages) > 1)
                {
                    pageIndicator = ConcatLines(new string[] { (string)LookupString(43852), Conversions.ToString(index + 1), (string)LookupString(43870), Conversions.ToString(CountPages(Pages)), (string)LookupString(17786) });
                }
                else
                {
                    pageIndicator = "";
                }
            }
        }

        /// <summary>
        /// Mirror of PreviousPage for moving down. Right (or NumPad6 when IsEnabled) steps to the
        /// next page and selects its first item. Going past the last page wraps only when
        /// IsExpanded is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NextPage(Keys key)
        {
            checked
            {
                int index = Pages.IndexOf((MenuPage)currentPage);
                if (CountPages(Pages) > 1)
                {
                    pageIndicator = string.Concat(new string[] { (string)LookupString(43852), (string)IntToString(index + 1), (string)LookupString(43870), (string)IntToString(CountPages(Pages)), (string)LookupString(17786) });
                }
                else
                {
                    pageIndicator = "";
                }

                bool pageKey = key == Keys.Right || (IsEnabled && key == Keys.NumPad6);

                if (CountPages(Pages) == 1)
                {
                    if (((MenuPage)currentPage).SelectedIndex > ((MenuPage)currentPage).Items.Count - 1)
                    {
                        if (IsExpanded)
                        {
                            ((MenuPage)currentPage).SelectedIndex = 0;
                        }
                        else
                        {
                            ((MenuPage)currentPage).SelectedIndex = ((MenuPage)currentPage).Items.Count - 1;
                        }
                    }
                    return;
                }

                if (pageKey)
                {
                    index++;
                    if (index > CountPages(Pages) - 1)
                    {
                        if (IsExpanded)
                        {
                            index = 0;
                            currentPage = Pages[index];
                            ((MenuPage)currentPage).SelectedIndex = 0;
                        }
                        else
                        {
                            // Without wrapping, the page stays the last one and the selection
                            // clamps to its last item.
                            index = CountPages(Pages) - 1;
                            ((MenuPage)currentPage).SelectedIndex = CountItems(((MenuPage)currentPage).Items) - 1;
                        }
                    }
                    else
                    {
                        currentPage = Pages[index];
                        ((MenuPage)currentPage).SelectedIndex = 0;
                    }
                }
                else if (IsExpanded)
                {
                    ((MenuPage)currentPage).SelectedIndex = 0;
                }
                else
                {
                    ((MenuPage)currentPage).SelectedIndex = ((MenuPage)currentPage).Items.Count - 1;
                }

                if (CountPages(Pages) > 1)
                {
                    pageIndicator = string.Concat(new string[] { (string)LookupString(43852), (string)IntToString(index + 1), (string)LookupString(43870), (string)IntToString(Pages.Count), (string)LookupString(17786) });
                }
                else
                {
                    pageIndicator = "";
                }
            }
        }

        /// <summary>
        /// Moves the selection past disabled entries, wrapping at both ends. It stops when it gets
        /// back to the starting index, so a page made only of disabled entries does not loop
        /// forever.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SkipDisabled(bool forward)
        {
            MenuPage page = (MenuPage)currentPage;
            // The start index is narrowed to short with overflow checking. An index above 32767
            // throws, and the catch below swallows it.
            short start = checked((short)page.SelectedIndex);
            try
            {
                checked
                {
                    while (page.Items[page.SelectedIndex].IsDisabled)
                    {
                        if (forward)
                        {
                            page.SelectedIndex++;
                            if (page.SelectedIndex > CountItems(page.Items) - 1)
                            {
                                page.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            page.SelectedIndex--;
                            if (page.SelectedIndex < 0)
                            {
                                page.SelectedIndex = CountItems(page.Items) - 1;
                            }
                        }

                        if (page.SelectedIndex == start)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ClearError();
            }
        }

        /// <summary>
        /// Returns null and shows a notice when the page is empty. An out-of-range index is reset
        /// to 0, so this call can move the selection as a side effect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MenuItem GetSelectedItem()
        {
            MenuPage page = (MenuPage)currentPage;
            if (CountItems(page.Items) == 0)
            {
                ShowSubtitle(LookupString(43882));
                return null;
            }

            if (page.SelectedIndex < 0 || page.SelectedIndex > checked(CountItems(page.Items) - 1))
            {
                page.SelectedIndex = 0;
            }

            return page.Items[page.SelectedIndex];
        }

        /// <summary>
        /// Stores the index once and clears ShouldRefresh. RefreshSelection sets the flag again, so
        /// the saved index is only replaced after a refresh has happened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveSelection()
        {
            if (ShouldRefresh)
            {
                ShouldRefresh = false;
                savedIndex = ((MenuPage)currentPage).SelectedIndex;
            }
        }

        /// <summary>
        /// Restores the saved index and moves it off the edge items. With several pages, index 0
        /// becomes 1 (or the last index if there is only one item). Otherwise the last index
        /// becomes the one before it. For example, 5 items at index 4 gives 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshSelection()
        {
            MenuPage page = (MenuPage)currentPage;
            page.SelectedIndex = savedIndex;
            checked
            {
                try
                {
                    bool multiplePages = Pages.Count > 1;
                    if (multiplePages && page.SelectedIndex == 0)
                    {
                        page.SelectedIndex = MinInt(1, page.Items.Count - 1);
                    }
                    else if (page.SelectedIndex == CountItems(page.Items) - 1)
                    {
                        page.SelectedIndex = MaxInt(0, CountItems(page.Items) - 2);
                    }
                }
                catch (Exception ex)
                {
                    // When this fails (for example, because the page has no items), the selection
                    // and the saved index both go back to 0.
                    SetError(ex);
                    savedIndex = 0;
                    page.SelectedIndex = 0;
                    ProjectData.ClearProjectError();
                }
            }

            statusMessage = "";
            // The nudged index may land on a disabled entry, so it is moved forward to an enabled
            // one.
            SkipDisabled(true);
            ShouldRefresh = true;
        }

        /// <summary>
        /// Compares Data by reference, and keeps searching after a match. When several entries hold
        /// the same object, the last one found is selected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectMatchingItem(object data)
        {
            foreach (MenuPage page in Pages)
            {
                foreach (MenuItem item in page.Items)
                {
                    if (item.Data == data)
                    {
                        currentPage = page;
                        ((MenuPage)currentPage).SelectedIndex = page.Items.IndexOf(item);
                    }
                }
            }
        }

        /// <summary>
        /// default(Color) is the empty colour, not black, so an unset colour is replaced with
        /// opaque black before drawing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawRect(double x, double y, double width, double height, Color color)
        {
            if (color == default(Color))
            {
                color = BlackColor();
            }
            CallNative(Hash.DRAW_RECT, new InputArgument[]
            {
                (InputArgument)x, (InputArgument)y, (InputArgument)ToInputArgument(width), (InputArgument)ToInputArgument(height),
                (InputArgument)color.R, (InputArgument)ToInputByte(color.G), (InputArgument)color.B, (InputArgument)ToInputByte(color.A)
            });
        }

        /// <summary>
        /// Runs the same line-splitting as DrawText but only returns how many lines the text would
        /// use, with the width fixed at 80 characters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object FormatText(object text, bool flatten = true)
        {
            List<string> lines = new List<string>();
            string line = "";
            if (flatten)
            {
                text = ReplaceText(text, LookupString(40212), LookupString(22184));
            }
            else
            {
                text = ReplaceText(text, LookupString(40212), LookupString(40250));
            }

            bool pendingBreak = false;
            string source = (string)text;
            for (int index = 0; index < GetTextLength(source); index = checked(index + 1))
            {
                string character = (string)CharToString(GetCharAt(source, index));
                if (CompareText(character, LookupString(40250), false) != 0)
                {
                    line += character;
                }

                // Past the width limit the line is not cut straight away. pendingBreak holds the
                // break until the next break character, so words are not split.
                if (GetTextLength(line) > 80 || CompareText(character, LookupString(40250), false) == 0)
                {
                    if (CompareText(character, LookupString(40250), false) == 0 || CompareText(character, LookupString(22184), false) == 0)
                    {
                        pendingBreak = false;
                        lines.Add(line);
                        line = "";
                    }
                    else
                    {
                        pendingBreak = true;
                    }
                }

                if (pendingBreak && (CompareText(character, LookupString(22184), false) == 0 || CompareText(character, LookupString(40250), false) == 0))
                {
                    pendingBreak = false;
                    lines.Add(line);
                    line = "";
                }
            }

            if (CompareText(line, "", false) != 0)
            {
                if (ContainsText(line, LookupString(43920)))
                {
                    lines.Add((string)LookupString(40314));
                }
                line = line.Replace((string)LookupString(43920), (string)LookupString(43940));
                lines.Add(line);
                line = "";
            }

            return lines.Count;
        }

        /// <summary>
        /// Draws text split into lines, stacked downward. Each line sets the full text state again,
        /// because the game resets text settings after each draw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawText(object text, double x, double y, Color color = default(Color), bool centered = false, bool reserved = true, double scale = 0.3,
            short font = 0, bool flatten = true, short maxLineLength = 80)
        {
            if (ColorsEqual(color, default(Color)))
            {
                color = WhiteColor();
            }

            List<string> lines = new List<string>();
            string line = "";
            if (flatten)
            {
                text = ReplaceText(text, LookupString(40212), LookupString(22184));
            }
            else
            {
                text = ((string)text).Replace((string)LookupString(40212), (string)LookupString(40250));
            }

            bool pendingBreak = false;
            string source = (string)text;
            for (int index = 0; index < GetTextLength(source); index = checked(index + 1))
            {
                string character = Conversions.ToString(GetCharAt(source, index));
                if (CompareText(character, LookupString(40250), false) != 0)
                {
                    line = (string)ConcatText(line, character);
                }

                // maxLineLength counts characters, not screen width, so text drawn at a larger
                // scale can still run wider than the box.
                if (GetTextLength(line) > maxLineLength || Operators.CompareString(character, (string)LookupString(40250), false) == 0)
                {
                    if (CompareText(character, LookupString(40250), false) == 0 || CompareText(character, LookupString(22184), false) == 0)
                    {
                        pendingBreak = false;
                        lines.Add(line);
                        line = "";
                    }
                    else
                    {
                        pendingBreak = true;
                    }
                }

                if (pendingBreak && (Operators.CompareString(character, (string)LookupString(22184), false) == 0 || CompareText(character, LookupString(40250), false) == 0))
                {
                    pendingBreak = false;
                    lines.Add(line);
                    line = "";
                }
            }

            if (CompareText(line, "", false) != 0)
            {
                if (ContainsText(line, LookupString(43920)))
                {
                    lines.Add((string)LookupString(40314));
                    line = (string)ReplaceText(line, LookupString(43920), LookupString(43940));
                }
                lines.Add(line);
                line = "";
            }

            double offset = 0d;
            foreach (string item in lines)
            {
                Function.Call(Hash.SET_TEXT_FONT, (InputArgument)ToShortArgument(font));
                Function.Call(Hash.SET_TEXT_SCALE, (InputArgument)0d, (InputArgument)ToInputArgument(scale));
                CallNative(Hash.SET_TEXT_COLOUR, new InputArgument[] { (InputArgument)ToInputByte(color.R), (InputArgument)ToInputByte(color.G), (InputArgument)ToInputByte(color.B), (InputArgument)ToInputByte(color.A) });
                CallNative(Hash.SET_TEXT_CENTRE, new InputArgument[] { (InputArgument)ToBoolArgument(centered) });
                CallNative(Hash.SET_TEXT_DROPSHADOW, new InputArgument[] { (InputArgument)ToIntArgument(0), (InputArgument)ToIntArgument(0), 0, 0, (InputArgument)ToIntArgument(0) });
                Function.Call(Hash.SET_TEXT_EDGE, (InputArgument)ToIntArgument(0), (InputArgument)ToIntArgument(0), (InputArgument)ToIntArgument(0), 0, (InputArgument)ToIntArgument(0));
                CallNative(Hash._SET_TEXT_ENTRY, new InputArgument[] { (InputArgument)ToStringArgument(LookupString(43948)) });
                CallNative(Hash._ADD_TEXT_COMPONENT_STRING, new InputArgument[] { (InputArgument)ToStringArgument(item) });
                Function.Call(Hash._DRAW_TEXT, (InputArgument)ToInputArgument(x), (InputArgument)ToInputArgument(y + offset));
                // Line spacing grows with the scale. For example, at scale 0.3 each line sits
                // 0.021 below the one before it.
                offset += scale * 0.07;
            }
        }

        /// <summary>
        /// Throws away all pages and starts a single empty page named after the menu. New entries
        /// go to this page. Staged search results are also cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddCurrentPage()
        {
            currentPage = new MenuPage((string)MenuName);
            PendingPage = currentPage;
            ClearPages(Pages);
            Pages.Add((MenuPage)currentPage);
            SearchResults.Clear();
        }

        /// <summary>
        /// Bottom-right hint box that fades in: fadeAmount drops by 0.05 per call from 1 to 0, so
        /// it takes about 20 draws. For example, at fadeAmount 0.5 the text alpha is 128 and the
        /// box alpha is 75.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawFadeNotice()
        {
            double y = 0.84;
            double x = 0.835;
            if (fadeAmount > 0d)
            {
                fadeAmount -= 0.05;
                // Snaps to 0 so rounding drift in the steps of 0.05 cannot leave a faint leftover.
                if (fadeAmount < 0.001)
                {
                    fadeAmount = 0d;
                }
            }

            Color textColor = MakeColor(checked((int)RoundValue(255d * (1d - fadeAmount))), 255, 255, 255);
            DrawRectWrapper(x + 0.094, y + 0.0435, 0.2, 0.1, MakeColor(checked((int)Math.Round(150d * (1d - fadeAmount))), 0, 0, 0));
            DrawText(LookupString(43964), x, y, textColor, false, true, 0.3, 0, true, 80);
            y += 0.04;
            DrawText(LookupString(43986), x, y, textColor, false, true, 0.3, 0, true, 80);
            y += 0.025;
            DrawText(LookupString(44048), x, y, textColor, false, true, 0.3, 0, true, 80);
        }

        /// <summary>
        /// Blocks the phone navigation and radio and camera inputs that the menu reads itself, so
        /// they do not also act in the game.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisableMenuControls()
        {
            SetControl(NativeCalls.controls.INPUT_CELLPHONE_DOWN, false);
            SetControl(NativeCalls.controls.INPUT_CELLPHONE_UP, false);
            SetControl(NativeCalls.controls.INPUT_CELLPHONE_RIGHT, false);
            SetControl(NativeCalls.controls.INPUT_CELLPHONE_LEFT, false);
            SetControl(NativeCalls.controls.INPUT_SPRINT, false);
            SetControl(NativeCalls.controls.INPUT_VEH_NEXT_RADIO, false);
            SetControl(NativeCalls.controls.INPUT_VEH_PREV_RADIO, false);
            SetControl(NativeCalls.controls.INPUT_VEH_RADIO_WHEEL, false);
            SetControl(NativeCalls.controls.INPUT_CHARACTER_WHEEL, false);
            SetControl(NativeCalls.controls.INPUT_VEH_CIN_CAM, false);
        }

        /// <summary>
        /// Creates the settings file object the first time it is needed. Every read and write goes
        /// through this first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsureSettingsFile()
        {
            if (settingsFile == null)
            {
                settingsFile = new IniFile("", "");
            }
        }

        /// <summary>
        /// Rebuilds the pages only when the filter text has changed since the last run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyFilter()
        {
            if (Operators.CompareString((string)appliedFilter, (string)filterText, false) == 0)
            {
                return;
            }

            appliedFilter = filterText;
            List<MenuItem> matches = new List<MenuItem>();
            // The unfiltered pages are captured once. Later filters always start from this first
            // snapshot, not from pages that were already filtered.
            if (CountPages(stashedPages) == 0)
            {
                stashedPages.AddRange(Pages);
            }

            pageIndicator = "";

            foreach (MenuPage page in stashedPages)
            {
                // The first time, each page's entries are saved into FilteredItems. After that,
                // Items is reset from this copy, so filters never stack.
                if (page.FilteredItems.Count == 0)
                {
                    page.FilteredItems.AddRange(page.Items);
                }

                ClearItems(page.Items);
                page.Items.AddRange(page.FilteredItems);

                foreach (MenuItem item in page.Items)
                {
                    // An empty filter matches everything. Entries with IsVisible false always
                    // pass. Marked entries (the header and footer) are always left out so they can
                    // be added again later.
                    bool matchesFilter = CompareText(filterText, "", false) == 0
                                         || !item.IsVisible
                                         || ContainsText(ToLowerText(item.Label), ToLowerText(filterText));
                    if (!matchesFilter || item.IsMarked)
                    {
                        continue;
                    }

                    // Entries whose id matches a staged search result are skipped here.
                    // MergeSearchResults adds those back later.
                    bool isSearchResult = false;
                    foreach (MenuItem result in SearchResults)
                    {
                        if (CompareText(result.Id, item.Id, false) == 0)
                        {
                            isSearchResult = true;
                            break;
                        }
                    }

                    if (!isSearchResult)
                    {
                        matches.Add(item);
                    }
                }
            }

            // Matches are placed into fresh pages by AddOrUpdateItem, which starts a new page when
            // MaxItemCount is reached. The original item objects are reused rather than copied.
            currentPage = new MenuPage((string)MenuName);
            PendingPage = currentPage;
            ClearPages(Pages);
            Pages.Add((MenuPage)currentPage);

            foreach (MenuItem item in matches)
            {
                AddOrUpdateItem("", (string)item.Label, (string)item.Value, -1, item.IsVisible, item).Data = CopyValue(item.Data);
            }

            // Carries the current values of staged results into the matching entries.
            foreach (MenuItem result in SearchResults)
            {
                foreach (MenuItem item in matches)
                {
                    if (CompareText(item.Id, result.Id, false) == 0)
                    {
                        item.Value = result.Value;
                    }
                }
            }

            // Makes the next tick add the header and footer again and merge in the search results.
            needsRebuild = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetActionControls(bool enabled)
        {
            foreach (NativeCalls.controls control in ActionControls)
            {
                SetControl(control, enabled);
            }
        }

        /// <summary>
        /// Per-frame update: saves the position after a pause, draws the menu, reads input, and
        /// keeps controls blocked. Any exception is swallowed so one bad frame does not stop the
        /// script.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTick()
        {
            DateTime now = GetNow();
            TimeSpan elapsed = now.Subtract(lastDrawTime);
            // Controls stay blocked for 500 ms after the last draw, so the key that closed the
            // menu does not also act in the game.
            if (elapsed.TotalMilliseconds < 500d)
            {
                DisableMenuControls();
            }

            try
            {
                if (IsDirty)
                {
                    now = GetNow();
                    elapsed = now.Subtract(StartTime);
                    // Writes the position only once 200 ms have passed since the last change, so
                    // scrolling quickly does not write the file on every step.
                    if (elapsed.TotalMilliseconds > 200d)
                    {
                        IsDirty = false;
                        try
                        {
                            EnsureSettingsFile();
                            ((IniFile)settingsFile).WriteValue((string)LookupString(44092), string.Concat((string)LookupString(44126), (string)MenuName), (string)IntToString(Pages.IndexOf((MenuPage)lastPage)));
                            WriteSetting(settingsFile, LookupString(44140), string.Concat((string)LookupString(44126), (string)MenuName), IntToString(lastIndex));
                        }
                        catch (Exception ex)
                        {
                            SetError(ex);
                            ClearError();
                        }
                    }
                }

                // When the menu is not refreshing, this resets the fade, releases the menu state
                // and the action controls that this object blocked, and then stops drawing.
                if (!ShouldRefresh)
                {
                    fadeAmount = 1d;
                    if (IsConfirming)
                    {
                        IsConfirming = false;
                        SetMenuState(true);
                    }

                    if (controlsSuppressed)
                    {
                        SetActionControls(true);
                        controlsSuppressed = false;
                    }
                    return;
                }

                ApplyFilter();
                double headerOffset = 0d;
                if (CompareText(ScriptPath, "", false) != 0 && CheckScript())
                {
                    // Moves every row down to make room for the banner drawn from ScriptPath.
                    headerOffset = 0.038360000000000005;
                }

                if (needsRebuild)
                {
                    needsRebuild = false;
                    if (CountPages(Pages) > 0)
                    {
                        foreach (MenuPage page in Pages)
                        {
                            // Each page gets a marked header at the top and a marked footer at the
                            // bottom, added only when missing, so rebuilding the pages several
                            // times does not add them twice.
                            if (FindItemIn(page, LookupString(43802)) == null)
                            {
                                MenuItem header = new MenuItem((string)LookupString(43802), (string)LookupString(44182));
                                header.TextColor = PrimaryColor;
                                header.IsMarked = true;
                                page.Items.Insert(0, header);
                            }

                            if (FindItemIn(page, LookupString(43768)) == null)
                            {
                                MenuItem footer = new MenuItem((string)LookupString(43768), (string)LookupString(44192));
                                footer.TextColor = PrimaryColor;
                                footer.IsMarked = true;
                                page.Items.Insert(CountItems(page.Items), footer);
                            }
                        }
                    }

                    // Search results are merged before the filter is loaded, so the filter entry
                    // added by SyncItems exists when the value is written into it.
                    MergeSearchResults();
                    LoadFilter();
                }

                // Restores the saved position once after the entries change. A page index out of
                // range throws and is swallowed, which leaves the current page as it was.
                if (IsInputLocked && needsRestore)
                {
                    needsRestore = false;
                    try
                    {
                        EnsureSettingsFile();
                        int pageIndex = ((IniFile)settingsFile).ReadOrWriteInt32((string)LookupString(44202), (string)ConcatText(LookupString(44238), MenuName), 0, true);
                        int itemIndex = ((IniFile)settingsFile).ReadOrWriteInt32((string)LookupString(44254), string.Concat((string)LookupString(44238), (string)MenuName), 0, true);
                        currentPage = Pages[pageIndex];
                        checked
                        {
                            // Both values are clamped to the page's range. The saved index is one
                            // less than the stored index because RefreshSelection moves it forward
                            // again. For example, a stored 4 gives savedIndex 3 and SelectedIndex
                            // 4.
                            savedIndex = Math.Max(0, MinInt(CountItems(((MenuPage)currentPage).Items) - 1, itemIndex - 1));
                            ((MenuPage)currentPage).SelectedIndex = MaxInt(0, Math.Min(((MenuPage)currentPage).Items.Count - 1, itemIndex));
                        }
                    }
                    catch (Exception ex)
                    {
                        SetError(ex);
                        ProjectData.ClearProjectError();
                    }
                }

                if (NativeCalls.egw())
                {
                    DrawFadeNotice();
                    lastDrawTime = GetNow();
                    DisableMenuControls();
                    // Only one direction is handled per frame, checked in a fixed order, so Down
                    // wins when several are pressed at once.
                    if (NativeCalls.egu(NativeCalls.controls.INPUT_CELLPHONE_DOWN, false))
                    {
                        ise(Keys.Down);
                    }
                    else if (NativeCalls.egu(NativeCalls.controls.INPUT_CELLPHONE_UP, false))
                    {
                        ise(Keys.Up);
                    }
                    else if (NativeCalls.egu(NativeCalls.controls.INPUT_CELLPHONE_RIGHT, false))
                    {
                        ise(Keys.Right);
                    }
                    else if (NativeCalls.egu(NativeCalls.controls.INPUT_CELLPHONE_LEFT, false))
                    {
                        ise(Keys.Left);
                    }
                    else if (NativeCalls.egu(NativeCalls.controls.INPUT_VEH_CIN_CAM, false))
                    {
                        ise(Keys.NumPad0);
                    }
                }
                else
                {
                    fadeAmount = 1d;
                }

                // Blocks action controls while a transition runs. The flag makes sure only a menu
                // that blocked them turns them back on.
                if (IsTransitioning)
                {
                    controlsSuppressed = true;
                    SetActionControls(false);
                }

                if ((IsTransitioning || IsInteractive) && Operators.CompareString((string)statusMessage, "", false) != 0)
                {
                    ShowSubtitleTimed(statusMessage, 100);
                    now = GetNow();
                    elapsed = now.Subtract(statusTime);
                    // The status text is shown again in 100 ms pieces each frame and cleared once
                    // 1000 ms have passed since statusTime.
                    if (elapsed.TotalMilliseconds > 1000d)
                    {
                        statusMessage = "";
                    }
                }

                // IsConfirming records that the menu state was set, so the early-return branch
                // above knows to reset it when the menu stops refreshing.
                SetMenuState(!IsHidden);
                IsConfirming = true;

                MenuPage current = (MenuPage)currentPage;
                now = DateAndTime.Now;
                elapsed = now.Subtract(current.LastChanged);
                if (elapsed.TotalMilliseconds > 100d)
                {
                    current.LastChanged = GetNow();
                }

                double widthScale = 1d;
                int longest = 0;
                foreach (MenuItem item in current.Items)
                {
                    if (GetTextLength(item.Label) > longest)
                    {
                        longest = GetTextLength(item.Label);
                    }
                }

                // The box widens with the longest label beyond 48 characters. For example, a
                // 72-character label gives 1.5 times the width before the screen and font factors
                // are applied.
                widthScale = MaxDouble(1d, longest / 48d) * (ScreenScale * FontScale + 0.1);
                double x = 0.015 + OffsetX;
                double lineHeight = 0.028 * ScreenScale;
                double y = 0.025 + OffsetY;
                double width = ScaleFactor * widthScale;
                double height = 0.027;
                double halfWidth = width * 0.5 - 0.003;
                double halfHeight = height * 0.5 - 0.002;
                double selectedY = y;
                double titleY = y;
                double titleX = x;
                LastStep = width;
                // A titled page pushes the rows down to leave room for the title bar.
                if (CompareText(current.Title, "", false) != 0)
                {
                    y += lineHeight * 1.5 * ScreenScale;
                }

                MenuItem selected = null;
                // The row count is narrowed to short with overflow checking, so a page with more
                // than 32767 entries throws and the frame is dropped.
                short lastItem = checked((short)(CountItems(current.Items) - 1));
                for (short index = 0; index <= lastItem; index = checked((short)(index + 1)))
                {
                    MenuItem item = current.Items[index];
                    bool highlighted = CompareText(item.Id, LookupString(2340), false) == 0
                                       || CompareText(item.Id, LookupString(2250), false) == 0
                                       || CompareText(item.Id, LookupString(2286), false) == 0;
                    // Entries with these ids that are still drawn in plain white are switched to
                    // the primary colour. The change is written back to the item, so it stays
                    // after this frame.
                    if (highlighted && ColorsEqual(item.TextColor, Color.White))
                    {
                        item.TextColor = PrimaryColor;
                    }

                    if (current.SelectedIndex != index)
                    {
                        DrawRectWrapper(x + halfWidth, y + halfHeight + headerOffset, width, height, MakeColor(item.Alpha, item.BaseColor.R, item.BaseColor.G, item.BaseColor.B));
                        item.Size.X = (float)width;
                        item.Size.Y = (float)height;
                        item.Position.X = (float)(x + 0.0025);
                        item.Position.Y = (float)(y + headerOffset);
                        if (!item.IsDisabled)
                        {
                            DrawText(GetDisplayText(item), x + 0.0025, y + headerOffset, item.TextColor, false, true, 0.3 * ScreenScale, 0, true, 80);
                        }
                        else
                        {
                            // Disabled entries are drawn slightly smaller and a little further
                            // left, which sets them apart as section labels.
                            DrawText(GetDisplayText(item), x - 0.0005, y + headerOffset, item.TextColor, false, true, 0.25 * ScreenScale, 0, true, 80);
                        }
                    }
                    else
                    {
                        // The selected row is skipped in this pass and drawn last, so its larger
                        // outline sits on top of the rows next to it.
                        selected = item;
                        selectedY = y;
                    }

                    y += lineHeight;
                }

                // The selected entry's option lines and the shared Lines are drawn below the last
                // row, in smaller text on a half-height dark band.
                if (selected != null && CountLines(selected.Options) > 0)
                {
                    foreach (string option in selected.Options)
                    {
                        DrawRectWrapper(x + halfWidth, y + halfHeight + headerOffset, width, height * 0.7, MakeColor(150, 0, 0, 0));
                        DrawText(option, x, y + headerOffset, Color.White, false, true, 0.21, 0, true, 80);
                        y += lineHeight;
                    }
                }

                if (CountLines(Lines) > 0)
                {
                    foreach (string line in Lines)
                    {
                        DrawRect(x + halfWidth, y + halfHeight + headerOffset, width, height * 0.7, MakeColor(150, 0, 0, 0));
                        DrawText(line, x, y + headerOffset, WhiteColor(), false, true, 0.21, 0, true, 80);
                        y += lineHeight;
                    }
                }

                if (selected != null)
                {
                    // Four rectangles are stacked from largest to smallest to draw the outline,
                    // selection, frame and fill around the chosen row.
                    y = selectedY;
                    DrawRectWrapper(x + halfWidth, y + halfHeight + headerOffset, width + 0.0085, height + 0.017, OutlineColor);
                    DrawRect(x + halfWidth, y + halfHeight + headerOffset, width + 0.005, height + 0.01, SelectionColor);
                    DrawRectWrapper(x + halfWidth, y + halfHeight + headerOffset, width + 0.0025, height + 0.005, FrameColor);
                    DrawRectWrapper(x + halfWidth, y + halfHeight + headerOffset, width, height, MakeColor(200, 255, 255, 255));
                    // GetSelectedItem can reset an out-of-range index, so these calls always refer
                    // to a valid entry while this block runs.
                    DrawText(GetDisplayText(GetSelectedItem()), x, y + headerOffset, GetSelectedItem().HighlightColor, false, true, 0.3 * ScreenScale, 0, true, 80);
                    GetSelectedItem().Position.X = (float)x;
                    GetSelectedItem().Position.Y = (float)(y + headerOffset);
                    GetSelectedItem().Size.X = (float)width;
                    GetSelectedItem().Size.Y = (float)height;
                }

                if (Operators.CompareString((string)ScriptPath, "", false) != 0 && IsScriptFilePresent())
                {
                    NativeCalls.ejc(ScriptPath, new Vector2(-0.004f, 0.0005f), new Vector2(0.303f, 0.137f), 0d, WhiteColor(), (short)100, (short)0, (short)0, 1d, default(Vector2));
                }

                if (ShowHints)
                {
                    // The title bar widens for titles longer than 38 characters. For example, a
                    // 57-character title gives a factor of 1.5.
                    double titleScale = Math.Max(1d, ((string)current.Title).Length / 38d);
                    double outerOffset = width * 1.045 * titleScale * 0.5 - 0.006;
                    double innerOffset = width * 1.015 * titleScale * 0.5 - 0.003;
                    DrawRectWrapper(x + outerOffset, titleY + halfHeight + headerOffset, width * 1.045 * titleScale, height * 1.55, BackgroundColor);
                    DrawRectWrapper(x + innerOffset, titleY + halfHeight + headerOffset, width * 1.015 * titleScale, height * 1.15, ShadowColor);
                    DrawText(ConcatText(current.Title, pageIndicator), titleX - halfWidth * 0.02, titleY - halfHeight * 0.3 + headerOffset, TextColor, false, true, 0.4 * ScreenScale, 0, true, 80);
                }

                // Runs after drawing, so any change made by this frame's input is seen on the next
                // frame.
                TrackSelection();
            }
            catch (Exception ex)
            {
                SetError(ex);
                ClearError();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CountAllItems()
        {
            checked
            {
                int result = 0;
                foreach (MenuPage page in Pages)
                {
                    result += page.Items.Count;
                }

                return result;
            }
        }

        /// <summary>
        /// Does not add to a page. The entry is staged in SearchResults and copied into every page
        /// by MergeSearchResults. Returns null when the target page already has this id. An empty
        /// id skips that check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MenuItem AddItem(string id, string label, string value = "")
        {
            if (CompareText(id, "", false) != 0)
            {
                foreach (MenuItem existing in ((MenuPage)PendingPage).Items)
                {
                    if (CompareText(existing.Id, id, false) == 0)
                    {
                        return null;
                    }
                }
            }

            MenuItem item = new MenuItem(id, label);
            item.Value = value;
            item.IsVisible = false;
            SearchResults.Add(item);
            return item;
        }

        /// <summary>
        /// Copies each staged result to the top of every page that does not already have it,
        /// keeping the staged order. The values are then synced, including on pages that already
        /// held the entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MergeSearchResults()
        {
            int position = 0;
            foreach (MenuPage page in Pages)
            {
                foreach (MenuItem result in SearchResults)
                {
                    if (FindItemIn(page, result.Id) != null)
                    {
                        continue;
                    }

                    MenuItem copy = (MenuItem)CloneItem(result);
                    try
                    {
                        page.Items.Insert(position, copy);
                    }
                    catch (Exception ex)
                    {
                        SetError(ex);
                        page.Items.Add(copy);
                        ClearError();
                    }

                    position = checked(position + 1);
                }

                // The position goes back to 0 so each page gets its copies starting at the top.
                position = 0;
            }

            foreach (MenuItem result in SearchResults)
            {
                foreach (MenuPage page in Pages)
                {
                    if (FindItemIn(page, result.Id) != null)
                    {
                        ((MenuItem)FindItemIn(page, result.Id)).Value = result.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a disabled entry with no id, used as a non-selectable label. Disabled entries are
        /// skipped by SkipDisabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MenuItem CreateItem(string label)
        {
            MenuItem item = AddOrUpdateItem("", label, "", -1, false, null);
            item.IsDisabled = true;
            return item;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveFilter()
        {
            EnsureSettingsFile();
            ((IniFile)settingsFile).WriteValue((string)LookupString(43836), (string)MenuName, filter);
        }

        /// <summary>
        /// Reads the stored filter for this menu, writing an empty one when none exists. The value
        /// is then shown in the filter entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadFilter()
        {
            EnsureSettingsFile();
            filter = ((IniFile)settingsFile).ReadOrWriteString((string)LookupString(43836), (string)MenuName, "", true);
            ApplyFilterValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyFilterValue()
        {
            foreach (MenuPage page in Pages)
            {
                if (page.FindItem((string)LookupString(43836)) != null)
                {
                    ((MenuItem)FindItemIn(page, LookupString(43836))).Value = filter;
                }

                if (page.FindItem((string)LookupString(43712)) != null)
                {
                    page.FindItem((string)LookupString(43712)).Value = filter;
                }
            }
        }

        /// <summary>
        /// Adds the filter entry once. It returns early if the entry already exists on any page or
        /// is already staged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SyncItems()
        {
            if (FindItem((string)LookupString(43712)) != null)
            {
                return;
            }

            MenuItem item = AddItem((string)LookupString(43712), (string)LookupString(44298), filter);
            if (item == null)
            {
                return;
            }

            item.TextColor = PrimaryColor;
            LoadFilter();
            item.Value = filter;
        }

        /// <summary>
        /// Adds an entry to PendingPage, starting a new page once the page's entries plus the
        /// staged results would reach MaxItemCount. The check is an exact equality, so a page that
        /// is already over the limit never splits. Returns null on a duplicate id, but the page
        /// split and the restore flag have already happened by then.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MenuItem AddOrUpdateItem(string id, string label, string value = "", int position = -1, bool visible = true, MenuItem existing = null)
        {
            checked
            {
                // For example, with MaxItemCount 20 and 2 staged results, a page holding 17
                // entries starts a new page before the next one is added.
                if (CountItems(((MenuPage)PendingPage).Items) + 1 + CountItems(SearchResults) == MaxItemCount)
                {
                    PendingPage = new MenuPage((string)MenuName);
                    Pages.Add((MenuPage)PendingPage);
                    if (CountPages(Pages) > 1)
                    {
                        pageIndicator = ConcatThree(LookupString(44318), IntToString(CountPages(Pages)), LookupString(17786));
                    }
                    else
                    {
                        pageIndicator = "";
                    }

                    needsRebuild = true;
                }

                needsRestore = true;
                MenuPage page = (MenuPage)PendingPage;
                page.SelectedItem = null;

                if (Operators.CompareString(id, "", false) != 0)
                {
                    foreach (MenuItem item in page.Items)
                    {
                        if (CompareText(item.Id, id, false) == 0)
                        {
                            return null;
                        }
                    }
                }

                MenuItem entry = existing;
                if (entry == null)
                {
                    entry = new MenuItem(id, label);
                }

                entry.IsVisible = visible;

                // When SelectedIndex is 0, the entry is appended. Otherwise it is inserted at that
                // index, and an index past the end throws.
                if (page.SelectedIndex == 0)
                {
                    page.Items.Add(entry);
                }
                else
                {
                    page.Items.Insert(page.SelectedIndex, entry);
                }

                page.SelectedItem = entry;
                entry.Value = value;
                return (MenuItem)page.SelectedItem;
            }
        }

        /// <summary>
        /// Searches every page in order and returns the first entry with this id, or null when
        /// there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MenuItem FindItem(string id)
        {
            foreach (MenuPage page in Pages)
            {
                foreach (MenuItem item in page.Items)
                {
                    if (CompareText(item.Id, id, false) == 0)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color MakeColor(int alpha, int red, int green, int blue)
        {
            return Color.FromArgb(alpha, red, green, blue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color BlackColor()
        {
            return Color.Black;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FileExists(object path)
        {
            return File.Exists((string)path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime()
        {
            ScriptHost.Bootstrap.kjx();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetNow()
        {
            return DateAndTime.Now;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToLowerText(object text) => ((string)text).ToLower();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ContainsText(object text, object part) => ((string)text).Contains((string)part);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LookupString(int key)
        {
            return HashLookup.kgy(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatText(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentState()
        {
            return NativeCalls.eas();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CompareText(object first, object second, bool textCompare)
        {
            return Operators.CompareString((string)first, (string)second, textCompare);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowSubtitle(object text)
        {
            UI.ShowSubtitle((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ParseInt(object text)
        {
            return Conversions.ToInteger((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object PromptUser(object defaultText, int maxLength)
        {
            return Game.GetUserInput((string)defaultText, maxLength);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowSubtitleTimed(object text, int duration)
        {
            UI.ShowSubtitle((string)text, duration);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static char GetChar(int code)
        {
            return Strings.ChrW(code);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CharToString(char character)
        {
            return character.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOfText(object text, object part) => ((string)text).IndexOf((string)part);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetTextLength(object text) => ((string)text).Length;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SubstringOf(object text, int start, int length) => ((string)text).Substring(start, length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsKeyDown(Keys key)
        {
            return NativeCalls.ebe(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsControlPressed(NativeCalls.controls control)
        {
            return NativeCalls.egp(control);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RefreshSelectionOn(object screen) => ((MenuScreen)screen).RefreshSelection();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object IntToString(int value)
        {
            return value.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatLines(object parts) => string.Concat((string[])parts);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CountPages(object pages) => ((List<MenuPage>)pages).Count;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CountItems(object items) => ((List<MenuItem>)items).Count;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearError()
        {
            ProjectData.ClearProjectError();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int MinInt(int first, int second)
        {
            return Math.Min(first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int MaxInt(int first, int second)
        {
            return Math.Max(first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetError(object exception)
        {
            ProjectData.SetProjectError((Exception)exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToInputArgument(double value)
        {
            return (InputArgument)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToInputByte(byte value)
        {
            return (InputArgument)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallNative(Hash hash, object arguments)
        {
            Function.Call(hash, (InputArgument[])arguments);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReplaceText(object text, object oldValue, object newValue) => ((string)text).Replace((string)oldValue, (string)newValue);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static char GetCharAt(object text, int index) => ((string)text)[index];

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ColorsEqual(Color first, Color second)
        {
            return first == second;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color WhiteColor()
        {
            return Color.White;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToShortArgument(short value)
        {
            return (InputArgument)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToBoolArgument(bool value)
        {
            return (InputArgument)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToIntArgument(int value)
        {
            return (InputArgument)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToStringArgument(object value)
        {
            return (InputArgument)(string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearPages(object pages) => ((List<MenuPage>)pages).Clear();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double RoundValue(double value)
        {
            return Math.Round(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawRectWrapper(double x, double y, double width, double height, Color color)
        {
            DrawRect(x, y, width, height, color);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControl(NativeCalls.controls control, bool enabled)
        {
            NativeCalls.eha(control, enabled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearItems(object items) => ((List<MenuItem>)items).Clear();

        /// <summary>
        /// Boxed value types are copied so the new entry does not share a boxed value with the
        /// source entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CopyValue(object value)
        {
            return RuntimeHelpers.GetObjectValue(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteSetting(object file, object section, object key, object value) => ((IniFile)file).WriteValue((string)section, (string)key, (string)value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckScript()
        {
            return IsScriptFilePresent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FindItemIn(object page, object id) => ((MenuPage)page).FindItem((string)id);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMenuState(bool state)
        {
            NativeCalls.egy(state);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double MaxDouble(double first, double second)
        {
            return Math.Max(first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDisplayText(object item) => ((MenuItem)item).ToDisplayString();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CountLines(object lines) => ((List<string>)lines).Count;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CloneItem(object item) => ((MenuItem)item).Clone();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThree(object first, object second, object third)
        {
            return string.Concat((string)first, (string)second, (string)third);
        }
    }
}
