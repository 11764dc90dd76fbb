using System;
using System.Collections.Generic;
using System.Drawing;
using GTA; using GTA.Math; using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Trainer;

namespace App {
    public partial class MediaPlayer {
        public partial class OptionGroup {

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void AddVectorEntry(string group, string name, ref Vector3 vector, [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue(true)] bool visible) {
                OptionEntry entry = new OptionEntry(this);
                bool isZero = vector == new Vector3(0, 0, 0);
                if (isZero) {
                    vector = new Vector3(0, 0, 0);
                }
                entry.tag = Engine.NativeCalls.Translate(name);
                entry.group = group;
                entry.vector = vector;
                entry.kind = TVarType.vector3Var;
                entry.isVisible = visible;
                Entries.Add(entry);
                LastEntry = entry;
                // Values already stored in the sheet win over the caller's vector. The merged
                // result is written back through the ref, so the caller sees the stored value.
                entry.PullFromSheet();
                vector = entry.vector;
                // Only visible entries get a menu row. Hidden ones stay in Entries with no note,
                // so they can be found and read but never appear in the menu.
                if (visible) {
                    entry.note = ((MenuScreen)configFile).AddOrUpdateItem(group, (string)ConvertValue(name), vector.ToString(), -1, true, null);
                    MenuScreen.MenuItem item = (MenuScreen.MenuItem)entry.note;
                    item.IsVisible = true;
                    item.Data = entry;
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public OptionEntry AddEntry(string group, string name, [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue("")] object value) {
                OptionEntry entry = new OptionEntry(this);
                entry.tag = ConvertValue(name);
                entry.group = group;
                entry.value = CopyValue(value);
                entry.kind = TVarType.toggle;
                Entries.Add(entry);
                LastEntry = entry;
                // value must be non-null because ToString is called on it to make the row text,
                // even though the stored copy comes from CopyValue.
                entry.note = ((MenuScreen)configFile).AddOrUpdateItem(group, (string)ConvertValue(name), value.ToString(), -1, true, null);
                MenuScreen.MenuItem item = (MenuScreen.MenuItem)entry.note;
                // If no row comes back, the entry stays in Entries and is still returned. Only the
                // log records that the group had no row.
                bool hasItem = item != null;
                if (hasItem) {
                    item.IsVisible = true;
                    item.Data = entry;
                }
                else {
                    Engine.NativeCalls.Log(ConcatTwo(GetResourceString(69700), group), true, true, true, "", 0);
                }

                return entry;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetColor(string name, Color color = default(Color)) {
                MenuScreen.MenuItem item = (MenuScreen.MenuItem)GetSheetValue(configFile, Engine.NativeCalls.Translate(name));
                // A default Color means the row keeps its current colour. The item is still added
                // to boundItems either way, so FindBoundItem can find it.
                bool changed = ColorsDiffer(color, new Color());
                if (changed) {
                    item.TextColor = color;
                }
                boundItems.Add(item);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public MenuScreen.MenuItem FindBoundItem(string label) {
                foreach (MenuScreen.MenuItem item in boundItems) {
                    if (CompareStrings(item.Label, label, false) == 0) {
                        return item;
                    }
                }

                return null;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool CheckPending() {
                bool result;
                if (GetSheet() != null) {
                    result = IsSheetReady(GetSheet());
                }
                else {
                    result = false;
                }

                return result;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void ReadValue(ref object value, string group, [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue(true)] bool anyRow) {
                foreach (OptionEntry entry in Entries) {
                    try {
                        bool isToggle = entry.kind == TVarType.toggle;
                        if (!isToggle) {
                            bool matches;
                            if (CompareStrings(entry.group, group, false) == 0) {
                                // With anyRow set, any entry in the group matches. Otherwise the
                                // entry must be the Data of the currently selected row.
                                if (anyRow) {
                                    matches = true;
                                }
                                else {
                                    matches = ((MenuScreen.MenuItem)GetRow(configFile)).Data == (object)entry;
                                }
                            }
                            else {
                                matches = false;
                            }

                            if (matches) {
                                try {
                                    value = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(entry.value);
                                }
                                catch (Exception readError) {
                                    SetError(readError);
                                    Engine.NativeCalls.Log(string.Concat((string)GetResourceString(69746), group, (string)GetResourceString(16822), (string)entry.group), true, true, true, "", 0);
                                    ClearError();
                                }

                                // Returns after the first match even when the read failed, so
                                // later entries in the same group are never tried.
                                return;
                            }
                        }
                    }
                    catch (Exception entryError) {
                        SetError(entryError);
                        Engine.NativeCalls.Log(ConcatFour(GetResourceString(69808), group, GetResourceString(16822), entry.group), true, true, true, "", 0);
                        ProjectData.ClearProjectError();
                    }
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public OptionEntry FindEntry(string group, [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue("")] string key, [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue("")] string text) {
                OptionEntry found = null;
                group = (string)ToLowerText(group);
                key = (string)ToLowerText(key);
                text = (string)ToLowerText(text);
                List<OptionEntry>.Enumerator enumerator = Entries.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        OptionEntry current = enumerator.Current;
                        bool flag;
                        if (Operators.CompareString((string)ToLowerText(current.group), group, false) == 0) {
                            if (CompareStrings(key, "", false) != 0) {
                                flag = Operators.CompareString(((string)current.key).ToLower(), key, false) == 0;
                            }
                            else {
                                flag = true;
                            }

                            bool flag2;
                            if (flag) {
                                if (CompareStrings(text, "", false) != 0) {
                                    flag2 = Operators.CompareString((string)ToLowerText(current.text), text, false) == 0;
                                }
                                else {
                                    flag2 = true;
                                }

                                if (flag2) {
                                    found = current;
                                    // The first match in list order is returned, so later entries
                                    // with the same group, key and text can never be found here.
                                    break;
                                }
                            }
                        }
                    }
                }
                finally {
                    enumerator.Dispose();
                }

                return found;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public object EnsureEntry(string group, object value, [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue("")] string key, [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue("")] string text) {
                OptionEntry entry = FindEntry(group, key, text);
                bool flag = entry != null;
                if (flag) {
                    entry.value = CopyValue(value);
                }

                return entry != null;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public object SetEntryValue(string group, object value, [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue("")] string key, [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue("")] string text) {
                OptionEntry entry = FindEntry(group, key, text);
                bool flag = entry != null;
                if (flag) {
                    Vector3 vector;
                    // A null value stores the zero vector. Any other value must be a boxed
                    // Vector3, or the cast throws.
                    if (value == null) {
                        vector = new Vector3();
                    }
                    else {
                        vector = (Vector3)value;
                    }

                    entry.vector = vector;
                }
                else {
                    // When no entry matches, nothing is changed and the result is false.
                    Engine.NativeCalls.Log(string.Concat((string)GetResourceString(69870), group, Localization.HashLookup.GetString(69916)), true, true, true, "", 0);
                }

                return entry != null;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void ReadVector2Value(ref Vector2 value, string group) {
                List<OptionEntry>.Enumerator enumerator = Entries.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        OptionEntry entry = enumerator.Current;
                        if (CompareStrings(entry.group, group, false) == 0) {
                            bool flag = ((MenuScreen.MenuItem)GetRow(configFile)).Data == (object)entry;
                            if (flag) {
                                value = new Vector2(entry.vector.X, entry.vector.Y);
                                return;
                            }
                        }
                    }
                }
                finally {
                    enumerator.Dispose();
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void ReadVector3Value(ref Vector3 value, string group) {
                List<OptionEntry>.Enumerator enumerator = Entries.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        OptionEntry entry = enumerator.Current;
                        // Operators.CompareString with false is a binary compare, so group must
                        // match exactly, including case, unlike in FindEntry.
                        if (Operators.CompareString((string)entry.group, group, false) == 0) {
                            // The selected row's Data must be this entry. Other entries in the
                            // same group are passed over.
                            bool flag = ((MenuScreen.MenuItem)GetRow(configFile)).Data == (object)entry;
                            if (flag) {
                                value = entry.vector;
                                return;
                            }
                        }
                    }
                }
                finally {
                    enumerator.Dispose();
                }
            }
        }
    }
}
