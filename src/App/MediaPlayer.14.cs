using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GTA.Math;
using IniFiles;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Trainer;

namespace App
{
	public partial class MediaPlayer
	{
		public partial class OptionGroup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool HandleKey(Keys pressedKey)
			{
				// Only a row-selection result is handled here; any other menu result is returned
				// as unhandled (false) so the caller can process the key itself.
				if (SelectMenuResult(configFile, pressedKey) != MenuScreen.menuResult.selectItem)
				{
					return false;
				}
				// The filter row is matched by its Id against a resource string, not by position,
				// so it keeps working however the list is sorted or filtered.
				if (CompareStrings(((MenuScreen.MenuItem)GetRow(configFile)).Id, GetResourceString(43836), false) == 0)
				{
					// The new filter is stored on the screen first, then copied back into the row,
					// so the row shows exactly what the screen keeps; the prompt allows at most
					// 100 characters.
					SetFilter(configFile, ((MenuScreen)configFile).PromptForText("", (string)GetResourceString(43730), (string)((MenuScreen.MenuItem)GetRow(configFile)).Value, 100));
					((MenuScreen.MenuItem)GetRow(configFile)).Value = ((MenuScreen)configFile).filter;
					ClearSheet(configFile);
					return true;
				}
				// This row is handled but does nothing, and it returns true so the key is not
				// passed on.
				if (CompareStrings(((MenuScreen.MenuItem)GetRow(configFile)).Id, GetResourceString(2340), false) == 0)
				{
					return true;
				}
				// A row without an OptionEntry in Data, or a read-only one, is still reported as
				// handled, and nothing gets edited or written.
				OptionEntry entry = (OptionEntry)((MenuScreen.MenuItem)GetRow(configFile)).Data;
				if (entry == null || entry.isReadOnly)
				{
					return true;
				}
				if (entry.kind == TVarType.booleanVar)
				{
					// A boolean is flipped on every selection with no prompt; it assumes value
					// already holds a bool.
					entry.value = !(bool)entry.value;
				}
				else if (entry.kind == TVarType.integerVar)
				{
					entry.value = ((MenuScreen)configFile).PromptForInt(Conversions.ToInteger(entry.value), (string)GetResourceString(69952), (string)ToText(entry.value), 50);
				}
				else if (entry.kind == TVarType.keyVar)
				{
					// After a key is captured, OpenedAt is reset to the current time, apparently
					// so the screen treats the keypress as fresh input and does not act on it
					// again.
					entry.value = Engine.NativeCalls.ebs((Keys)Conversions.ToInteger(entry.value), "", "", false, null);
					((MenuScreen)configFile).OpenedAt = CurrentTime();
				}
				else if (entry.kind == TVarType.doubleVar)
				{
					entry.value = ((MenuScreen)configFile).PromptForDouble(ToNumber(entry.value), Localization.HashLookup.kgy(69952), (string)ToText(entry.value), 50);
				}
				else if (entry.kind == TVarType.stringVar)
				{
					entry.value = ((MenuScreen)configFile).PromptForText((string)ToText(entry.value), (string)GetResourceString(69952), Conversions.ToString(entry.value), 200);
				}
				else if (entry.kind == TVarType.vector2Var)
				{
					// A 2D position is edited one axis after another in separate prompts of up to
					// 10 characters; Z is left as it was.
					entry.vector.X = (float)((MenuScreen)configFile).PromptForDouble(entry.vector.X, (string)GetResourceString(69986), (string)FloatToText(entry.vector.X), 10);
					entry.vector.Y = (float)((MenuScreen)configFile).PromptForDouble(entry.vector.Y, (string)GetResourceString(70024), (string)FloatToText(entry.vector.Y), 10);
				}
				else if (entry.kind == TVarType.vector3Var)
				{
					// Unlike the other axes, X is turned into text with Conversions.ToString and
					// not FloatToText; both call the same conversion for a float.
					entry.vector.X = (float)((MenuScreen)configFile).PromptForDouble(entry.vector.X, (string)GetResourceString(69986), Conversions.ToString(entry.vector.X), 10);
					entry.vector.Y = (float)((MenuScreen)configFile).PromptForDouble(entry.vector.Y, (string)GetResourceString(70024), (string)FloatToText(entry.vector.Y), 10);
					entry.vector.Z = (float)((MenuScreen)configFile).PromptForDouble(entry.vector.Z, (string)GetResourceString(70062), (string)FloatToText(entry.vector.Z), 10);
				}
				// The row text is rebuilt after the edit so the menu shows the new value before it
				// is saved; a 2D position shows only X and Y.
				if (entry.kind == TVarType.vector2Var)
				{
					((MenuScreen.MenuItem)GetRow(configFile)).Value = new Vector2(entry.vector.X, entry.vector.Y).ToString();
				}
				else if (entry.kind == TVarType.vector3Var)
				{
					((MenuScreen.MenuItem)GetRow(configFile)).Value = entry.vector.ToString();
				}
				else
				{
					((MenuScreen)configFile).GetSelectedItem().Value = entry.value.ToString();
				}
				// Each edit is written straight to the settings file; there is no separate confirm
				// step.
				entry.PushToSheet();
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MenuScreen GetSheet()
			{
				return (MenuScreen)configFile;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Save()
			{
				// Writes every entry back to its store, in list order.
				foreach (OptionEntry entry in Entries)
				{
					PushEntry(entry);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetResourceString(int id)
			{
				return Localization.HashLookup.kgy(id);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool HasNoEditor()
			{
				return activeEditor == null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static OptionGroup GetActiveEditor()
			{
				return (OptionGroup)activeEditor;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void InitializeStartup()
			{
				ScriptHost.Bootstrap.kjx();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void PullEntry(object entry)
			{
				((OptionEntry)entry).PullFromSheet();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConcatThree(object first, object second, object third)
			{
				return (string)first + (string)second + (string)third;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConvertValue(object value)
			{
				return Engine.NativeCalls.eta(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object CopyValue(object value)
			{
				return RuntimeHelpers.GetObjectValue(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConcatTwo(object first, object second)
			{
				return (string)first + (string)second;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetSheetValue(object screen, object name)
			{
				return ((MenuScreen)screen).CreateItem((string)name);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool ColorsDiffer(Color first, Color second)
			{
				return first != second;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int CompareStrings(object first, object second, bool textCompare)
			{
				// With textCompare false this is a binary, case-sensitive comparison; Visual Basic
				// treats a null string as equal to an empty one.
				return Operators.CompareString((string)first, (string)second, textCompare);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsSheetReady(object screen)
			{
				return ((MenuScreen)screen).IsRecentInput();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetRow(object screen)
			{
				return ((MenuScreen)screen).GetSelectedItem();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetError(object error)
			{
				ProjectData.SetProjectError((Exception)error);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ClearError()
			{
				ProjectData.ClearProjectError();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConcatFour(object first, object second, object third, object fourth)
			{
				return (string)first + (string)second + (string)third + (string)fourth;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ToLowerText(object value)
			{
				return ((string)value).ToLower();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static MenuScreen.menuResult SelectMenuResult(object screen, Keys pressedKey)
			{
				return ((MenuScreen)screen).ise(pressedKey);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetFilter(object screen, object filterText)
			{
				((MenuScreen)screen).filter = (string)filterText;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ClearSheet(object screen)
			{
				((MenuScreen)screen).SaveFilter();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ToText(object value)
			{
				return Conversions.ToString(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static DateTime CurrentTime()
			{
				return DateAndTime.Now;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static double ToNumber(object value)
			{
				return Conversions.ToDouble(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object FloatToText(float value)
			{
				return Conversions.ToString(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void PushEntry(object entry)
			{
				((OptionEntry)entry).PushToSheet();
			}

			public partial class OptionEntry
			{
				/// <summary>
				/// The OptionGroup this entry belongs to; its Info is the fallback store used when
				/// no file of its own is set.
				/// </summary>
				private object owner;

				public object tag;

				public List<string> labels;

				public object value;

				public Vector3 vector;

				public TVarType kind;

				public object key;

				public object group;

				public object note;

				public bool isReadOnly;

				public bool isVisible;

				/// <summary>
				/// A path to a separate INI file for this entry; when empty, the group's file is
				/// used.
				/// </summary>
				public object text;

				/// <summary>
				/// A lazily created IniFile for text; it is built once and never rebuilt, so
				/// changing text later has no effect.
				/// </summary>
				private object cachedRow;

				internal static object activeEntry;

				[MethodImpl(MethodImplOptions.NoInlining)]
				public OptionEntry(OptionGroup parent)
				{
					// Startup has to run before the resource text lookup below.
					EnsureStartup();
					owner = null;
					labels = new List<string>();
					// By default an entry is an integer with no group name, visible and editable.
					kind = TVarType.integerVar;
					key = ResourceText(4922);
					group = "";
					note = null;
					isReadOnly = false;
					isVisible = true;
					text = "";
					cachedRow = null;
					// The owner is set last; before that point it is null.
					owner = parent;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private IniFile GetStore()
				{
					// The separate file is opened only the first time it is needed and only when
					// text is not empty.
					if (Operators.CompareString((string)text, "", false) != 0 && cachedRow == null)
					{
						cachedRow = new IniFile((string)text, "");
					}
					if (cachedRow == null)
					{
						return (IniFile)((OptionGroup)owner).Info;
					}
					return (IniFile)cachedRow;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public void PullFromSheet()
				{
					if (kind == TVarType.integerVar)
					{
						// Each read passes the current value as the default and true as the last
						// argument, so a missing key probably gets the default written; the
						// current value must therefore already hold the right type.
						value = GetStore().ReadOrWriteInt32((string)group, (string)key, ToIntValue(value), true);
					}
					else if (kind == TVarType.keyVar)
					{
						value = GetStore().ReadOrWriteKeys((string)group, (string)key, (Keys)Conversions.ToInteger(value), true);
					}
					else if (kind == TVarType.doubleVar)
					{
						value = GetStore().ReadOrWriteDouble((string)group, (string)key, ToDoubleValue(value), true);
					}
					else if (kind == TVarType.stringVar)
					{
						value = GetStore().ReadOrWriteString((string)group, (string)key, Conversions.ToString(value), true);
					}
					else if (kind == TVarType.vector3Var)
					{
						vector = GetStore().ReadOrWriteVector3((string)group, (string)key, vector, true);
					}
					else if (kind == TVarType.vector2Var)
					{
						// A 2D position is stored as a full Vector3, so Z goes along with it.
						vector = GetStore().ReadOrWriteVector3((string)group, (string)key, vector, true);
					}
					else if (kind == TVarType.booleanVar)
					{
						value = GetStore().ReadOrWriteBool((string)group, (string)key, ToBoolValue(value), true);
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public void PushToSheet()
				{
					// Integers, decimals, text and keys are all stored as plain text.
					if (kind == TVarType.integerVar || kind == TVarType.doubleVar || kind == TVarType.stringVar || kind == TVarType.keyVar)
					{
						// Keys.None is written as a fixed resource string and not as its number.
						// This cast assumes value is boxed as Keys or as a boxed int underlying
						// it.
						if (kind == TVarType.keyVar && (Keys)value == Keys.None)
						{
							WriteString(GetStore(), group, key, ResourceText(3122));
						}
						else
						{
							GetStore().WriteValue((string)group, (string)key, (string)ToStringValue(value));
						}
					}
					else if (kind == TVarType.vector3Var)
					{
						GetStore().WriteVector3((string)group, (string)key, vector);
					}
					else if (kind == TVarType.vector2Var)
					{
						// A 2D position is written through the same Vector3 format the read side
						// expects.
						SetVector3Var(GetStore(), group, key, vector);
					}
					else if (kind == TVarType.booleanVar)
					{
						SetBoolVar(GetStore(), group, key, ToBoolValue(value));
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void EnsureStartup()
				{
					ScriptHost.Bootstrap.kjx();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static object ResourceText(int id)
				{
					return Localization.HashLookup.kgy(id);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool HasNoActiveEntry()
				{
					return activeEntry == null;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static OptionEntry GetActiveEntry()
				{
					return (OptionEntry)activeEntry;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static int ToIntValue(object value)
				{
					return Conversions.ToInteger(value);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static double ToDoubleValue(object value)
				{
					return Conversions.ToDouble(value);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool ToBoolValue(object value)
				{
					return Conversions.ToBoolean(value);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void WriteString(object store, object section, object name, object content)
				{
					((IniFile)store).WriteValue((string)section, (string)name, (string)content);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static object ToStringValue(object value)
				{
					return Conversions.ToString(value);
				}
			}
		}
	}
}
