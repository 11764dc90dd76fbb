using System;
using System.Collections.Generic;
using System.IO;
using GTA;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace App
{
	public partial class MediaPlayer
	{
		public partial class Squad
		{
			public partial class Combatant
			{
				private object owner;

				public object Key;

				private System.DateTime lastScanTime;

				private System.DateTime lastCheck;

				public object Value;

				public object previousCandidate;

				private bool allowAll;

				public object anchor;

				public System.Collections.Generic.List<GTA.Entity> nearbyEntities;

				public bool IsHandled;

				public bool IsHidden;

				private System.DateTime lastScanTime2;

				private System.Collections.Generic.List<GTA.Entity> nearbyEntities2;

				public bool isVisible;

				public System.Collections.Generic.List<GTA.Ped> nearbyPeds;

				public double spawnRadius;

				public double minDistance;

				public double baseRange;

				public double rangeScale;

				public bool isEnabled;

				public System.DateTime spawnTime;

				private object cachedState;

				private bool hasCache;

				private static object combatant;

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public object SelectTarget(bool ignorePrevious)
				{
					// The earlier candidate is kept whenever the caller allows it and it is still
					// available. Passing true always falls back to Value, whatever state
					// previousCandidate is in.
					if (!ignorePrevious && IsAvailable(previousCandidate))
					{
						return previousCandidate;
					}
					return Value;
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private void ReadIdFiles()
			{
				StreamReader reader = null;
				try
				{
					// Each of the three blocks has its own outer try, so a missing folder or a
					// failed listing for one list leaves the other two lists still loaded. The
					// first two lists take every file in the settings folder that matches a
					// pattern; the third reads one fixed path.
					DirectoryInfo directory = new DirectoryInfo((string)GetParentDirectory(folderPath));
					FileInfo[] files = (FileInfo[])GetFilesMatching(directory, ResolveString(70200));
					for (int i = 0; i < files.Length; i++)
					{
						try
						{
							reader = new StreamReader((string)GetFullName(files[i]));
							string text = (string)ReadAllText(reader);
							// The reader is closed before the text is parsed, so a parse step that
							// throws never leaves the file handle open.
							CloseReader(reader);
							DisposeReader(reader);
							string[] parts = (string[])SplitText(text, new char[1] { ';' });
							for (int j = 0; j < parts.Length; j++)
							{
								int id;
								// Tokens that do not parse as an int are skipped, so blank entries
								// from a trailing or doubled ';' and stray text cost nothing.
								// Contains keeps the list free of duplicates across files and
								// across repeated calls, since the list is only ever added to
								// here, never cleared.
								if (int.TryParse((string)TrimText(parts[j]), out id) && !blacklistIds.Contains(id))
								{
									blacklistIds.Add(id);
								}
							}
						}
						catch (Exception ex)
						{
							// A failure in one file is recorded and then cleared, and the loop
							// moves on to the next file. IDs already added from earlier files, or
							// from earlier tokens of this one, stay in the list.
							SetError(ex);
							// If the failure came before a reader was created for this file,
							// reader still holds the previous file's reader, which has already
							// been closed; releasing it again is caught inside ReleaseReader.
							ReleaseReader(reader);
							ClearError();
						}
					}
				}
				catch (Exception ex)
				{
					SetError(ex);
					ReleaseReader(reader);
					ClearError();
				}

				// Reset so the catch below cannot release the last reader from the block above.
				reader = null;
				try
				{
					DirectoryInfo directory = new DirectoryInfo((string)GetParentDirectory(folderPath));
					FileInfo[] files = (FileInfo[])GetFilesMatching(directory, ResolveString(70216));
					for (int i = 0; i < files.Length; i++)
					{
						try
						{
							reader = new StreamReader((string)GetFullName(files[i]));
							string text = (string)ReadAllText(reader);
							CloseReader(reader);
							reader.Dispose();
							string[] parts = (string[])SplitText(text, new char[1] { ';' });
							for (int j = 0; j < parts.Length; j++)
							{
								int id;
								if (int.TryParse((string)TrimText(parts[j]), out id) && !blockedIds.Contains(id))
								{
									blockedIds.Add(id);
								}
							}
						}
						catch (Exception ex)
						{
							SetError(ex);
							ReleaseReader(reader);
							ClearError();
						}
					}
				}
				catch (Exception ex)
				{
					SetError(ex);
					ReleaseReader(reader);
					ClearError();
				}

				reader = null;
				try
				{
					// This is a plain concatenation with no path separator added, so the resolved
					// suffix must carry its own separator or extension to form the intended file
					// name. When the file is missing, the constructor throws, the catch records
					// and clears the error, and excludedIds keeps what it held.
					reader = new StreamReader(string.Concat((string)folderPath, ResolveString(70182)));
					string text = reader.ReadToEnd();
					CloseReader(reader);
					reader.Dispose();
					string[] parts = (string[])SplitText(text, new char[1] { ';' });
					for (int j = 0; j < parts.Length; j++)
					{
						int id;
						if (int.TryParse((string)TrimText(parts[j]), out id) && !excludedIds.Contains(id))
						{
							excludedIds.Add(id);
						}
					}
				}
				catch (Exception ex)
				{
					SetError(ex);
					ReleaseReader(reader);
					ClearError();
				}
			}

			/// <summary>
			/// This is a best-effort cleanup for catch blocks. It does nothing on null, and any
			/// error from closing or disposing is recorded and cleared rather than rethrown, so it
			/// can run on a reader that is already closed.
			/// </summary>
			private static void ReleaseReader(StreamReader reader)
			{
				if (reader == null)
				{
					return;
				}
				try
				{
					CloseReader(reader);
					DisposeReader(reader);
				}
				catch (Exception ex)
				{
					SetError(ex);
					ClearError();
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object ResolveString(int o)
			{
				return Localization.HashLookup.kgy(o);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object EnsureDirectory(object o)
			{
				return System.IO.Directory.CreateDirectory((string)o);
			}

			/// <summary>
			/// Resets the VB project error state after SetError; each catch here pairs the two so
			/// no stale error is left behind.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void ClearError()
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetDefaultSource()
			{
				return Engine.NativeCalls.eds();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object ConcatStrings(object o, object s)
			{
				return string.Concat((string)o, (string)s);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static bool FileExists(object o)
			{
				return System.IO.File.Exists((string)o);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void DeleteFile(object o)
			{
				System.IO.File.Delete((string)o);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void SetError(object o)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError((System.Exception)o);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static System.DateTime GetNow()
			{
				return DateAndTime.Now;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static bool IsInstanceMissing()
			{
				return activeInstance == null;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static App.MediaPlayer.Squad GetInstance()
			{
				return (App.MediaPlayer.Squad)activeInstance;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static bool AreEqual(object o, object s)
			{
				return Engine.NativeCalls.eqb(o, s);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static int GetEntityHandle(object o)
			{
				return ((GTA.Entity)o).Handle;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void WriteText(object o, object s)
			{
				((System.IO.StreamWriter)o).Write((string)s);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void RemoveAtIndex(object o, int s)
			{
				((System.Collections.Generic.List<int>)o).RemoveAt(s);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void CloseWriter(object o)
			{
				((System.IO.StreamWriter)o).Close();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void DisposeWriter(object o)
			{
				((System.IO.TextWriter)o).Dispose();
			}

			/// <summary>
			/// Returns the folder containing folderPath, so the file searches run next to it rather
			/// than inside it. Path.GetDirectoryName returns null for a root path, and the
			/// DirectoryInfo constructor then throws, which the surrounding catch absorbs.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetParentDirectory(object o)
			{
				return System.IO.Path.GetDirectoryName((string)o);
			}

			/// <summary>
			/// DirectoryInfo.GetFiles searches only the top level of the directory, and the pattern
			/// uses '*' and '?' wildcards.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetFilesMatching(object o, object s)
			{
				return ((System.IO.DirectoryInfo)o).GetFiles((string)s);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetFullName(object o)
			{
				return ((System.IO.FileSystemInfo)o).FullName;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object ReadAllText(object o)
			{
				return ((System.IO.StreamReader)o).ReadToEnd();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void CloseReader(object o)
			{
				((System.IO.StreamReader)o).Close();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void DisposeReader(object o)
			{
				((System.IO.TextReader)o).Dispose();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object SplitText(object o, object s)
			{
				return ((string)o).Split((char[])s);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object TrimText(object o)
			{
				return ((string)o).Trim();
			}

		}
	}
}
