using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using GTA;
using GTA.Native;

namespace App
{
	public partial class MediaPlayer
	{
		public partial class Actions
		{
			public partial class BodyParts
			{
				private const Hash PedSetupNative = unchecked((Hash)0xCD8A7537A9B52F06UL);

				[MethodImpl(MethodImplOptions.NoInlining)]
				public bool TrackPed(Ped ped, Ped companionPed = null, bool forceNew = false, int threshold = 150, bool companionFlag = true, bool disabledFlag = false)
				{
					// Cleared first so every early false return leaves no stale target from an
					// earlier call.
					currentTarget = null;
					if (!flashing)
					{
						return false;
					}
					if (!HasRequestedModel())
					{
						return false;
					}
					if (!IsWeakPed(ped, threshold))
					{
						return false;
					}
					// Checked after the cheaper feature, model and threshold tests; the entry list
					// is not touched when any of them fails.
					if (!Engine.NativeCalls.ecz(ped))
					{
						return false;
					}
					// A ped matches an entry as its source or as its companion, so passing a
					// companion returns the entry it belongs to.
					PartTask task = FindEntry(ped);
					// With forceNew a second entry is added even when one exists, so one ped can
					// then appear in several entries and FindEntry returns the earliest.
					if (task == null || forceNew)
					{
						task = new PartTask(ped, this);
						task.companion = companionPed;
						task.disabled = disabledFlag;
						entries.Add(task);
					}
					// Runs for new and existing entries alike, so a call on an already tracked ped
					// still sets currentTarget and returns true.
					currentTarget = GetEntryResult(task, companionFlag);
					return true;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public bool AddPelvisEntry(Ped ped)
				{
					// IsTracked looks only at entries, not at activePeds, so a ped already held by
					// an AttachmentController can still get a pelvis entry.
					if (IsTracked(ped))
					{
						return false;
					}
					PartTask task = new PartTask(ped, this);
					task.BodyPart = TBodyPart.pelvis;
					entries.Add(task);
					return true;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public bool RegisterRecord(Ped ped)
				{
					// Guards on entries, not on activePeds, so calling this twice for the same ped
					// adds two controllers.
					if (IsTracked(ped))
					{
						return false;
					}
					// The setup native runs before the controller is created, so the ped is
					// prepared even though the controller is built afterwards.
					CallNative(PedSetupNative, new InputArgument[] { ped });
					TryRegisterHit(GetHandle(ped), 31086, 56604);
					AttachmentController controller = new AttachmentController(ped, this);
					// Differs from ClaimPed only in locking the controller and never adding to
					// heldPeds.
					controller.IsLocked = true;
					activePeds.Add(controller);
					return true;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public bool ClaimPed(Ped ped, bool hold)
				{
					if (IsTracked(ped))
					{
						return false;
					}
					// Same setup as RegisterRecord but called directly rather than through
					// CallNative.
					Function.Call(PedSetupNative, new InputArgument[] { (InputArgument)ToInputArgument(ped) });
					TryRegisterHit(ped.Handle, 31086, 56604);
					AttachmentController controller = new AttachmentController(ped, this);
					activePeds.Add(controller);
					if (hold)
					{
						heldPeds.Add(ped);
					}
					return true;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public AttachmentController FindOrAddRecord(Ped ped, bool hold)
				{
					if (!flashing)
					{
						return null;
					}
					if (!HasRequestedModel())
					{
						return null;
					}
					// Duplicates are rejected by handle alone; this path ignores entries and
					// activePeds, and the handle is never removed here, so a ped is accepted once.
					if (handles.Contains(GetHandle(ped)))
					{
						return null;
					}
					handles.Add(GetHandle(ped));
					AttachmentController controller = new AttachmentController(ped, this);
					activePeds.Add(controller);
					if (hold)
					{
						heldPeds.Add(ped);
						// Holds the controller's LastTarget next to the ped, so heldPeds gains two
						// items per held record.
						heldPeds.Add((Ped)controller.LastTarget);
					}
					return controller;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public bool IsTracked(Entity entity)
				{
					// Checked before the cast so a non-ped or absent entity returns false instead
					// of being searched.
					if (!Engine.NativeCalls.edb(entity))
					{
						return false;
					}
					return FindEntry((Ped)entity) != null;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public bool HasMatchingEntry(Ped ped)
				{
					// Only companions are searched, so a ped that is just an entry's source
					// returns false.
					PartTask task = FindEntryForPed(ped);
					if (task == null)
					{
						return false;
					}
					return Engine.NativeCalls.eqb(task.companion, ped);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private PartTask FindEntry(Ped ped)
				{
					foreach (PartTask task in entries)
					{
						// Linear scan; the first match wins when a ped is in more than one entry.
						if (IsSameObject(task.Source, ped) || IsSameObject(task.companion, ped))
						{
							return task;
						}
					}
					return null;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private PartTask FindEntryForPed(Ped ped)
				{
					foreach (PartTask task in entries)
					{
						if (IsSameObject(task.companion, ped))
						{
							return task;
						}
					}
					return null;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public bool IsRecordedEntity(Entity entity)
				{
					// Presence is checked before the cast to Ped in FindRecord.
					if (!IsPresent(entity))
					{
						return false;
					}
					return FindRecord((Ped)entity) != null;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public bool MatchesRecord(Entity entity)
				{
					if (!IsPresent(entity))
					{
						return false;
					}
					AttachmentController controller = FindRecord((Ped)entity);
					if (controller == null)
					{
						return false;
					}
					// A record found by ped alone still returns false unless the entity is its
					// active or last target.
					return Engine.NativeCalls.eqb(controller.ActiveTarget, entity) || Engine.NativeCalls.eqb(controller.LastTarget, entity);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private AttachmentController FindRecord(Ped ped)
				{
					foreach (AttachmentController controller in activePeds)
					{
						// Matches by the controller's own ped or its LastTarget, so either lookup
						// finds the same record.
						if (IsSameObject(controller.Ped, ped) || IsSameObject(controller.LastTarget, ped))
						{
							return controller;
						}
					}
					return null;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void ResetState()
				{
					ScriptHost.Bootstrap.kjx();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static object FetchObject(int key)
				{
					return Localization.HashLookup.kgy(key);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool HasNoInstance()
				{
					return instance == null;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static BodyParts GetInstance()
				{
					// Throws InvalidCastException if the stored instance is not a BodyParts;
					// returns null when none is set.
					return (BodyParts)instance;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void SetConfigValue(object file, object section, object key, bool value)
				{
					((IniFiles.IniFile)file).WriteBool((string)section, (string)key, value);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static object GetPlayer()
				{
					return Game.Player;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static object GetPlayerCharacter(object player)
				{
					return ((Player)player).Character;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static int GetHandle(object entity)
				{
					// Throws InvalidCastException for a non-Entity argument and
					// NullReferenceException for null.
					return ((Entity)entity).Handle;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static int GetRecordCount(object list)
				{
					return ((List<AttachmentController>)list).Count;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void ResetRecord(object controller)
				{
					((AttachmentController)controller).RunRoutine();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void SetError(object exception)
				{
					ProjectData.SetProjectError((Exception)exception);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static object GetErrorMessage(object exception)
				{
					return ((Exception)exception).Message;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static int CompareStrings(object left, object right, bool textCompare)
				{
					// With textCompare the comparison is case-insensitive; the result is negative,
					// zero or positive like string ordering.
					return Operators.CompareString((string)left, (string)right, textCompare);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void RemoveRecordAt(object list, int index)
				{
					((List<AttachmentController>)list).RemoveAt(index);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void ClearError()
				{
					ProjectData.ClearProjectError();
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static DateTime GetNow()
				{
					return DateAndTime.Now;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool IsEntityAlive(object entity)
				{
					return ((Entity)entity).IsAlive;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static int GetHealth(object entity)
				{
					return ((Entity)entity).Health;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static object ToInputArgument(object ped)
				{
					// Casts through Ped first so the ped conversion to InputArgument is used, not
					// a boxed object.
					return (InputArgument)(Ped)ped;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static object ToInputArgumentInt(int value)
				{
					return (InputArgument)value;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void CallNative(Hash hash, object arguments)
				{
					Function.Call(hash, (InputArgument[])arguments);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void RemovePedAt(object list, int index)
				{
					((List<Ped>)list).RemoveAt(index);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static int GetHeldPedCount(object list)
				{
					return ((List<Ped>)list).Count;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void RemoveEntry(object task)
				{
					((PartTask)task).remove();
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void RemoveRecord(object controller)
				{
					((AttachmentController)controller).remove();
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void ClearRecords(object list)
				{
					((List<AttachmentController>)list).Clear();
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool IsHumanPed(object ped)
				{
					return ((Ped)ped).IsHuman;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool FileExists(object path)
				{
					return File.Exists((string)path);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static object GetEntryResult(object task, bool flag)
				{
					return ((PartTask)task).CreateCompanion(flag);
				}
			}
		}
	}
}
