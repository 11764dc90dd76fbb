using System;

namespace App
{
	public partial class MediaPlayer
	{
		public partial class OptionGroup
		{
			public enum TVarType
			{
				toggle,
				integerVar,
				doubleVar,
				stringVar,
				vector3Var,
				vector2Var,
				booleanVar,
				keyVar
			}

			public partial class OptionEntry
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static void SetVector3Var(object file, object section, object key, GTA.Math.Vector3 value)
				{
					((IniFiles.IniFile)file).WriteVector3((string)section, (string)key, value);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static void SetBoolVar(object file, object section, object key, bool value)
				{
					((IniFiles.IniFile)file).WriteBool((string)section, (string)key, value);
				}
			}
		}

		public partial class Squad
		{
			private TTeamType teamType;
			private System.Collections.Generic.List<int> pendingHandles;
			private object folderPath;
			private DateTime startTime;
			private bool isPaused;
			private System.Collections.Generic.List<Combatant> entries;
			private System.Collections.Generic.List<int> teamHandles;
			private System.Collections.Generic.List<int> entityHandles;
			private System.Collections.Generic.List<int> pedHandles;
			private System.Collections.Generic.List<int> pedKeys;
			private System.Collections.Generic.List<int> vehicleKeys;
			private System.Collections.Generic.List<int> objectHandles;
			public System.Collections.Generic.List<int> blacklistIds;
			public System.Collections.Generic.List<int> blockedIds;
			public System.Collections.Generic.List<int> excludedIds;
			private bool hasChanged;
			private DateTime lastCheck;
			private DateTime lastSave;
			private bool debugMode;
			internal static object activeInstance;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private Combatant FindEntry(GTA.Ped ped)
			{
				foreach (Combatant entry in entries)
				{
					if (AreEqual(entry.Key, ped))
					{
						return entry;
					}
				}
				return null;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public Combatant TrackPed(GTA.Ped ped)
			{
				// Enters when the handle is not blacklisted or no entry matches the ped yet, so a
				// blacklisted ped without an entry is added again to blacklistIds and teamHandles.
				if (!blacklistIds.Contains(GetEntityHandle(ped)) || FindEntry(ped) == null)
				{
					blacklistIds.Add(GetEntityHandle(ped));
					teamHandles.Add(GetEntityHandle(ped));
					// pedKeys is kept free of duplicates because it is what Refresh writes to the
					// shared file.
					if (!pedKeys.Contains(GetEntityHandle(ped)))
					{
						pedKeys.Add(GetEntityHandle(ped));
					}
					hasChanged = true;
					lastCheck = GetNow();
					entries.Add(new Combatant(this, ped));
					// Looks the new entry up again rather than keeping the constructed instance,
					// so the flag lands on the first entry matching the ped.
					FindEntry(ped).IsHandled = true;
				}
				return FindEntry(ped);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public Combatant TrackVehicle(GTA.Ped ped)
			{
				// Unlike TrackPed, this is gated only on blockedIds, so a second call for the same
				// handle adds nothing.
				if (!blockedIds.Contains(ped.Handle))
				{
					blockedIds.Add(ped.Handle);
					entityHandles.Add(ped.Handle);
					if (!vehicleKeys.Contains(ped.Handle))
					{
						vehicleKeys.Add(GetEntityHandle(ped));
					}
					hasChanged = true;
					lastCheck = GetNow();
					entries.Add(new Combatant(this, ped));
					FindEntry(ped).IsHidden = true;
				}
				return FindEntry(ped);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public Combatant TrackObject(GTA.Ped ped)
			{
				if (!excludedIds.Contains(GetEntityHandle(ped)))
				{
					excludedIds.Add(ped.Handle);
					pedHandles.Add(ped.Handle);
					if (!objectHandles.Contains(GetEntityHandle(ped)))
					{
						objectHandles.Add(ped.Handle);
					}
					hasChanged = true;
					lastCheck = GetNow();
					entries.Add(new Combatant(this, ped));
				}
				return FindEntry(ped);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void Refresh()
			{
				// Clearing is one-shot: the flag is reset before the deletes, and each delete has
				// its own try so one failure does not stop the others.
				bool clearFiles = debugMode;
				if (clearFiles)
				{
					debugMode = false;
					try
					{
						DeleteFile(ConcatStrings(folderPath, ResolveString(70152)));
					}
					catch (Exception ex)
					{
						SetError(ex);
						ClearError();
					}
					try
					{
						DeleteFile(ConcatStrings(folderPath, ResolveString(70166)));
					}
					catch (Exception ex)
					{
						SetError(ex);
						ClearError();
					}
					try
					{
						System.IO.File.Delete((string)ConcatStrings(folderPath, Localization.HashLookup.Get(70182)));
					}
					catch (Exception ex)
					{
						SetError(ex);
						ClearError();
					}
				}
				if (isPaused)
				{
					// For 3000 ms after startTime nothing is read or saved, and the pause ends on
					// the first call after that.
					if (Microsoft.VisualBasic.DateAndTime.Now.Subtract(startTime).TotalMilliseconds < 3000d)
					{
						return;
					}
					isPaused = false;
				}
				// The shared files are reread at most once per 1000 ms.
				if (GetNow().Subtract(lastSave).TotalMilliseconds > 1000d)
				{
					lastSave = Microsoft.VisualBasic.DateAndTime.Now;
					ReadIdFiles();
				}
				// Saves on any change, or every 1000 ms since the last save or track even without
				// one, which also empties the three key lists.
				bool mustSave = hasChanged || GetNow().Subtract(lastCheck).TotalMilliseconds > 1000d;
				if (!mustSave)
				{
					return;
				}
				hasChanged = false;
				lastCheck = GetNow();
				SaveHandles(ref pedKeys, (string)ConcatStrings(folderPath, ResolveString(70152)));
				SaveHandles(ref vehicleKeys, (string)ConcatStrings(folderPath, Localization.HashLookup.Get(70166)));
				SaveHandles(ref objectHandles, (string)ConcatStrings(folderPath, ResolveString(70182)));
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private void SaveHandles(ref System.Collections.Generic.List<int> handles, string path)
			{
				System.IO.StreamWriter writer = null;
				try
				{
					// With no handles no file is opened, so an existing file keeps its old
					// contents.
					bool hasHandles = handles.Count > 0;
					if (hasHandles)
					{
						writer = new System.IO.StreamWriter(path);
						// Walks from the end so RemoveAtIndex can drop each handle right after it
						// is written without shifting the indexes still to visit. The list is
						// empty afterwards, and the file lists the handles in reverse order.
						for (int index = handles.Count - 1; index >= 0; index--)
						{
							WriteText(writer, Microsoft.VisualBasic.CompilerServices.Conversions.ToString(handles[index]) + (string)ResolveString(39362));
							RemoveAtIndex(handles, index);
						}
						// The writer is closed only in the catch block, so this throw after the
						// loop is what routes every successful write through the close and dispose
						// below.
						throw new Exception(Localization.HashLookup.Get(17030));
					}
				}
				catch (Exception ex)
				{
					SetError(ex);
					if (writer != null)
					{
						try
						{
							CloseWriter(writer);
							DisposeWriter(writer);
						}
						catch (Exception closeEx)
						{
							SetError(closeEx);
							Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
						}
					}
					ClearError();
				}
			}
		}
	}
}
