using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Native;
using IniFiles;
using Microsoft.VisualBasic.CompilerServices;
using Trainer;

namespace App
{
    public partial class MediaPlayer
	{
		public partial class Actions
		{
			/// <summary>
			/// Each wrapper is kept out of inlining so that it stays its own call frame and
			/// forwards to one library member with a single cast.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object LateCall(object lhsInstance, Type type, object memberName, object args, object paramNames, object typeArguments, object optimisticSetArguments, bool ignoreReturn)
			{
				// Resolves the member by name at run time, as Visual Basic late binding does. A
				// wrong name or argument shape fails only when this is called.
				return NewLateBinding.LateCall(lhsInstance, type, (string)memberName, (object[])args, (string[])paramNames, (Type[])typeArguments, (bool[])optimisticSetArguments, ignoreReturn);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConcatObjects2(object expression1, object expression2)
			{
				// Uses Visual Basic operator rules, so the outcome depends on the run-time types,
				// for example adding numbers or joining strings.
				return Operators.AddObject(expression1, expression2);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int CompareStrings(object left, object right, bool textCompare)
			{
				// Returns 0 when equal. With textCompare true, case is ignored.
				return Operators.CompareString((string)left, (string)right, textCompare);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetProxy(object client, object proxy)
			{
				((WebClient)client).Proxy = (IWebProxy)proxy;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void AddDownloadStringCompleted(object client, object handler)
			{
				((WebClient)client).DownloadStringCompleted += (DownloadStringCompletedEventHandler)handler;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetHeaders(object client, object headers)
			{
				((WebClient)client).Headers = (WebHeaderCollection)headers;
			}

			/// <summary>
			/// Returns at once. The result arrives through the DownloadStringCompleted handler, so
			/// the handler must be added before this call.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void StartDownloadString(object client, object address)
			{
				((WebClient)client).DownloadStringAsync((Uri)address);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsCancelled(object eventArgs)
			{
				return ((AsyncCompletedEventArgs)eventArgs).Cancelled;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetError(object eventArgs)
			{
				return ((AsyncCompletedEventArgs)eventArgs).Error;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetDownloadResult(object eventArgs)
			{
				// Reading Result throws when the download failed or was cancelled. Check
				// IsCancelled and GetError first.
				return ((DownloadStringCompletedEventArgs)eventArgs).Result;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ForwardEfFlag(object iniFile, object section, object key, bool value)
			{
				((IniFile)iniFile).WriteBool((string)section, (string)key, value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ForwardEfPair(object iniFile, object section, object key, object value)
			{
				((IniFile)iniFile).WriteValue((string)section, (string)key, (string)value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetRagdollService()
			{
				return Engine.NativeCalls.ejy();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int NextRandom(object random)
			{
				// Never negative and always less than int.MaxValue.
				return ((Random)random).Next();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object SplitText(object text, object separators)
			{
				return ((string)text).Split((char[])separators);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int ToInteger(object text)
			{
				// Visual Basic conversion, which accepts more forms than int.Parse. For example,
				// "1.5" is rounded instead of rejected.
				return Conversions.ToInteger((string)text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static double ToDouble(object text)
			{
				return Conversions.ToDouble((string)text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int NextRandomInRange(object random, int minValue, int maxValue)
			{
				// maxValue is exclusive. Next(1, 4) yields 1, 2 or 3, and it throws if minValue is
				// greater than maxValue.
				return ((Random)random).Next(minValue, maxValue);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetTextLength(object text)
			{
				return ((string)text).Length;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetCreateNoWindow(object startInfo, bool value)
			{
				((ProcessStartInfo)startInfo).CreateNoWindow = value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetUseShellExecute(object startInfo, bool value)
			{
				((ProcessStartInfo)startInfo).UseShellExecute = value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetArguments(object startInfo, object arguments)
			{
				((ProcessStartInfo)startInfo).Arguments = (string)arguments;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object StartProcess2(object startInfo)
			{
				return Process.Start((ProcessStartInfo)startInfo);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetFileNameOnly(object path)
			{
				return System.IO.Path.GetFileName((string)path);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetFullName(object info)
			{
				return ((FileSystemInfo)info).FullName;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void DeleteFile(object file)
			{
				((FileInfo)file).Delete();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetFilesInDirectory(object directory, object searchPattern, SearchOption searchOption)
			{
				// Returns matches as FileInfo[]. AllDirectories also searches subfolders.
				return ((DirectoryInfo)directory).GetFiles((string)searchPattern, searchOption);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static GTA.Math.Vector3 GetCameraPosition()
			{
				return GameplayCamera.Position;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetNearbyEntities(GTA.Math.Vector3 position, float radius)
			{
				return World.GetNearbyEntities(position, radius);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetEntityHandle(object entity)
			{
				return ((Entity)entity).Handle;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetEntityAlpha(object entity, int alpha)
			{
				((Entity)entity).Alpha = alpha;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void AttachEntity(object entity, object target, int boneIndex)
			{
				((Entity)entity).AttachTo((Entity)target, boneIndex);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetEntityVisible(object entity, bool visible)
			{
				((Entity)entity).IsVisible = visible;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int ParseInt(object text)
			{
				// Strict parse that throws on null, empty text or out-of-range digits, unlike
				// ToInteger.
				return int.Parse((string)text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RunScriptMenu(object menu)
			{
				((MenuScreen)menu).SaveSelection();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetMenuItemValue(object page, object name)
			{
				return ((MenuScreen.MenuPage)page).FindItem((string)name);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ToInputArgument(double value)
			{
				return (InputArgument)value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetRelativeHeading(float heading)
			{
				GameplayCamera.RelativeHeading = heading;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetUserInput(int maxLength)
			{
				return Game.GetUserInput(maxLength);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ToUpperText(object text)
			{
				// Uses the current culture's casing rules.
				return ((string)text).ToUpper();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ReplaceText(object text, object oldValue, object newValue)
			{
				return ((string)text).Replace((string)oldValue, (string)newValue);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ShutdownHost()
			{
				ScriptHost.Bootstrap.kjx();
			}

			public partial class BodyParts
			{
				private bool pedWasDead;

				private bool playerHit;

				private List<PartTask> entries;

				public List<AttachmentController> activePeds;

				public bool flashing;

				private object overlayHandle;

				private DateTime lastTick;

				public object currentTarget;

				private List<Ped> heldPeds;

				private List<int> handles;

				internal static object instance;

				[MethodImpl(MethodImplOptions.NoInlining)]
				public void ToggleFlashing()
				{
					// Flip first so that the saved value matches the new state.
					flashing = !flashing;
					SetConfigValue(overlayHandle, Localization.HashLookup.kgy(11704), Localization.HashLookup.kgy(4922), flashing);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public void CleanupPeds()
				{
					// Recovery is detected on the edge from dead to alive. pedWasDead holds last
					// call's state, so marks clear once, on the first call after the player is
					// alive again, and only if a hit on the player was registered.
					bool playerDead = ((Entity)GetPlayerCharacter(GetPlayer())).IsDead;
					if (playerHit && !playerDead && pedWasDead)
					{
						playerHit = false;
						ProcessEntity(GetHandle(GetPlayerCharacter(Game.Player)));
					}
					// This must run after the check above. Updating it earlier would hide the
					// dead-to-alive edge.
					pedWasDead = playerDead;

					// Walk backwards so that removing an entry at the current index never shifts
					// an entry that is still to be visited.
					for (int index = GetRecordCount(activePeds) - 1; index >= 0; index--)
					{
						try
						{
							ResetRecord(activePeds[index]);
						}
						catch (Exception ex)
						{
							// Drop a record only when its reset fails with this one message. Any
							// other failure keeps the record, so it is retried on the next call.
							if (CompareStrings(GetErrorMessage(ex), FetchObject(17030), false) == 0)
							{
								RemoveRecordAt(activePeds, index);
							}
						}
					}

					DateTime now = GetNow();
					TimeSpan elapsed = now.Subtract(lastTick);
					// Throttle so that held characters are processed at most once per 500 ms,
					// however often this method runs.
					if (elapsed.TotalMilliseconds > 500.0)
					{
						// The clock is read again instead of reusing now. The next window starts
						// after the read, not before it.
						lastTick = GetNow();
						foreach (Ped ped in heldPeds)
						{
							try
							{
								bool tracked = Engine.NativeCalls.ecz(ped);
								if (tracked)
								{
									// The knock-down runs when either test passes. A character
									// reported dead but with health 0 or more is still handled.
									bool knockDown = IsEntityAlive(ped) || GetHealth(ped) >= 0;
									if (knockDown)
									{
										Engine.NativeCalls.ecy(ped, 2000, 2000, Engine.NativeCalls.TRagdollType.Normal, true, true, false);
										CallNative((Hash)0xA9A41C1E940FB0E9, new InputArgument[] { (InputArgument)ToInputArgument(ped), (InputArgument)ToInputArgumentInt(1) });
										Function.Call((Hash)0x9D64D7405520E3D3, new InputArgument[] { (InputArgument)ToInputArgument(ped), (InputArgument)ToInputArgumentInt(1) });
										CallNative((Hash)0xB8BEC0CA6F0EDB0F, new InputArgument[] { (InputArgument)ToInputArgument(ped) });
										ped.Kill();
									}
								}
							}
							catch (Exception)
							{
							}
						}
						// Cap the list at 20 by dropping from the front, so the earliest added
						// characters go first. For example, with 23 held, indices 0 to 2 are
						// removed three times at index 0.
						while (GetHeldPedCount(heldPeds) > 20)
						{
							RemovePedAt(heldPeds, 0);
						}
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public void RemoveDeadPeds()
				{
					// Each entry is removed separately and failures are ignored, so one bad entry
					// cannot stop the rest. The list is cleared afterwards whatever happened.
					for (int index = entries.Count - 1; index >= 0; index--)
					{
						try
						{
							RemoveEntry(entries[index]);
						}
						catch (Exception)
						{
						}
					}
					entries.Clear();

					for (int index = GetRecordCount(activePeds) - 1; index >= 0; index--)
					{
						try
						{
							RemoveRecord(activePeds[index]);
						}
						catch (Exception)
						{
						}
					}
					// The records are cleared even if some removals threw, so nothing is left to
					// retry.
					ClearRecords(activePeds);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public bool TryRegisterHit(int handle, int bone, int style)
				{
					try
					{
						Actions.AddBoneDraw(handle, bone, style);
						// Only a hit on the player's own character arms the recovery cleanup in
						// CleanupPeds.
						if (handle == GetHandle(GetPlayerCharacter(Game.Player)))
						{
							playerHit = true;
						}
						// Returns false when drawing the mark throws, and then playerHit is left
						// unchanged.
						return true;
					}
					catch (Exception)
					{
						return false;
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public void ProcessEntity(int handle)
				{
					try
					{
						// Errors are ignored, so clearing marks on a handle with none is harmless
						// to callers.
						Actions.RemoveBoneDraw(handle);
					}
					catch (Exception)
					{
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private bool IsWeakPed(Ped ped, int threshold = 150)
				{
					// The threshold is exclusive. With the default 150, a health of 149 qualifies
					// and 150 does not. Only human characters pass.
					if (((Entity)ped).Health < threshold)
					{
						return IsHumanPed(ped);
					}
					return false;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public bool HasRequestedModel()
				{
					try
					{
						// Any exception while checking the file is reported as false, the same as
						// "not present".
						return FileExists(Localization.HashLookup.kgy(72604));
					}
					catch (Exception)
					{
						return false;
					}
				}
			}
		}
	}
}
