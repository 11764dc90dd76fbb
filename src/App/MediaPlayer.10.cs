using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using GTA.Native;
using Engine;
using Localization;
using ScriptHost;
using Microsoft.VisualBasic.CompilerServices;

namespace App
{
	public partial class MediaPlayer
	{
		public partial class Actions
		{
			public partial class BodyParts
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool IsSameObject(object first, object second)
				{
					bool result = Engine.NativeCalls.eqb(RuntimeHelpers.GetObjectValue(first), RuntimeHelpers.GetObjectValue(second));
					return result;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool IsPresent(object entity)
				{
					bool result = Engine.NativeCalls.edb(RuntimeHelpers.GetObjectValue(entity));
					return result;
				}

				internal partial class PartTask
				{
					public object Source;

					public BodyParts.TBodyPart BodyPart;

					private object owner;

					public object companion;

					public bool disabled;

					internal static object current;

					[MethodImpl(MethodImplOptions.NoInlining)]
					public void remove()
					{
						try
						{
							// Deletes the part only if it still exists and is not the player's
							// character, so removing a split never deletes the player.
							bool shouldDelete = Engine.NativeCalls.ecz(Source) && !IsSameEntity(Source, GetPlayerCharacter(GetPlayer()));
							if (shouldDelete)
							{
								((Entity)Source).Delete();
							}
						}
						catch (Exception ex)
						{
							// The error is recorded and then cleared at once, so a failed delete
							// is swallowed and never reaches the caller.
							RecordError(ex);
							ClearError();
						}
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					private bool CheckHandle(int handle, int startBone, int endBone)
					{
						bool result;
						try
						{
							MediaPlayer.Actions.AddBoneDraw(handle, startBone, endBone);
							// A section drawn on the player's own ped sets playerHit on the owner.
							bool isPlayer = handle == ((Entity)GetPlayerCharacter(GetPlayer())).Handle;
							if (isPlayer)
							{
								((BodyParts)owner).playerHit = true;
							}
							// Returns false only when drawing the section throws; the error is
							// cleared and the split goes on.
							result = true;
						}
						catch (Exception ex)
						{
							ProjectData.SetProjectError(ex);
							result = false;
							ClearError();
						}
						return result;
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					public Ped CreateCompanion(bool track)
					{
						// Only a whole body or a pelvis part can be split; any other part returns
						// null with no ped created.
						bool eligible = BodyPart == BodyParts.TBodyPart.fullBody || BodyPart == BodyParts.TBodyPart.pelvis;
						if (!eligible)
						{
							return null;
						}
						// Reuses an existing companion instead of spawning a second one on
						// repeated calls.
						if (!EntityExists(companion))
						{
							// The copy uses the same model as Source, so both halves look like one
							// character once matching sections are hidden.
							companion = CreatePed(GetModel(Source), Engine.NativeCalls.eic(15.0, 15.0, true));
							// Yields one frame so the new ped is set up before it is checked and
							// joined below.
							Wait(0);
						}
						// Spawning can fail; with no companion the split is abandoned and null is
						// returned.
						if (!Engine.NativeCalls.ecz(companion))
						{
							return null;
						}
						// The task for the companion is built before BodyPart changes, so its own
						// part is set separately below.
						PartTask task = new PartTask((Ped)companion, (BodyParts)owner);
						Function.Call<Ped>(unchecked((Hash)(-1634008131152794214L)), new InputArgument[]
						{
							(Ped)Source,
							(Ped)companion
						});
						// Both peds are released before they are joined and killed, so both are
						// handled as a pair from here on.
						ReleaseEntity(companion);
						ReleaseEntity(Source);
						SetHelmetRemoved(companion, true);
						SetHelmetRemoved(Source, true);
						Engine.NativeCalls.eql(companion, Source, false);
						if (BodyPart == BodyParts.TBodyPart.fullBody)
						{
							// After a full-body split Source becomes the upper half and the
							// companion the lower half.
							BodyPart = BodyParts.TBodyPart.upper;
							// The disabled flag swaps which ped keeps the bone range 24816 to
							// 56604 and which keeps 0 to 57597, and it flips the sign of the 90
							// degree rotation on each side.
							if (!disabled)
							{
								CheckHandle(GetHandle(companion), 24816, 56604);
								CheckHandle(GetHandle(Source), 0, 57597);
								// The three calls per ped use the same bone and the same keys;
								// only the rotation sign differs between the two peds.
								Engine.NativeCalls.egb(Source, 23553, Localization.HashLookup.kgy(72652), ToNativeValue(7616), new Vector3(0f, 0f, 0f), new Vector3(0f, -90f, 0f), 1.0, 1.0);
								Engine.NativeCalls.egb(Source, 23553, ToNativeValue(72694), ToNativeValue(7644), new Vector3(0f, 0f, 0f), new Vector3(0f, -90f, 0f), 2.0, 1.0);
								Engine.NativeCalls.egb(Source, 23553, ToNativeValue(50002), Localization.HashLookup.kgy(45392), new Vector3(0f, 0f, 0f), new Vector3(0f, -90f, 0f), 1.0, 1.0);
								Engine.NativeCalls.egb(companion, 23553, Localization.HashLookup.kgy(72652), ToNativeValue(7616), new Vector3(0f, 0f, 0f), new Vector3(0f, 90f, 0f), 1.0, 1.0);
								Engine.NativeCalls.egb(companion, 23553, ToNativeValue(72694), Localization.HashLookup.kgy(7644), new Vector3(0f, 0f, 0f), new Vector3(0f, 90f, 0f), 2.0, 1.0);
								Engine.NativeCalls.egb(companion, 23553, Localization.HashLookup.kgy(50002), ToNativeValue(45392), new Vector3(0f, 0f, 0f), new Vector3(0f, 90f, 0f), 1.0, 1.0);
							}
							else
							{
								CheckHandle(((Entity)Source).Handle, 24816, 56604);
								CheckHandle(GetHandle(companion), 0, 57597);
								Engine.NativeCalls.egb(companion, 23553, ToNativeValue(72652), ToNativeValue(7616), new Vector3(0f, 0f, 0f), new Vector3(0f, -90f, 0f), 1.0, 1.0);
								Engine.NativeCalls.egb(companion, 23553, ToNativeValue(72694), ToNativeValue(7644), new Vector3(0f, 0f, 0f), new Vector3(0f, -90f, 0f), 2.0, 1.0);
								Engine.NativeCalls.egb(companion, 23553, Localization.HashLookup.kgy(50002), ToNativeValue(45392), new Vector3(0f, 0f, 0f), new Vector3(0f, -90f, 0f), 1.0, 1.0);
								Engine.NativeCalls.egb(Source, 23553, ToNativeValue(72652), ToNativeValue(7616), new Vector3(0f, 0f, 0f), new Vector3(0f, 90f, 0f), 1.0, 1.0);
								Engine.NativeCalls.egb(Source, 23553, ToNativeValue(72694), ToNativeValue(7644), new Vector3(0f, 0f, 0f), new Vector3(0f, 90f, 0f), 2.0, 1.0);
								Engine.NativeCalls.egb(Source, 23553, ToNativeValue(50002), ToNativeValue(45392), new Vector3(0f, 0f, 0f), new Vector3(0f, 90f, 0f), 1.0, 1.0);
							}
							// The collision call is made again after the sections change, just
							// before the companion is attached, turned 180 degrees about Z.
							Engine.NativeCalls.eql(companion, Source, false);
							((Entity)companion).AttachTo((Entity)Source, 0, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 180f));
							task.BodyPart = BodyParts.TBodyPart.lower;
						}
						((BodyParts)owner).entries.Add(task);
						((Entity)companion).Detach();
						Engine.NativeCalls.ecy(companion, -1, -1, (Engine.NativeCalls.TRagdollType)(-666), true, true, false);
						// Both peds get the same ragdoll call, so neither half stays upright.
						Engine.NativeCalls.ecy(Source, -1, -1, (Engine.NativeCalls.TRagdollType)(-666), true, true, false);
						CallNative((Hash)8823625181532992711L, new InputArgument[]
						{
							(InputArgument)ToEntityArgument(companion)
						});
						CallNative((Hash)8823625181532992711L, new InputArgument[]
						{
							(InputArgument)ToEntityArgument(Source)
						});
						CallNative((Hash)7818360706947881051L, new InputArgument[]
						{
							(InputArgument)ToEntityArgument(companion),
							(InputArgument)ToStringArgument(ToNativeValue(72720))
						});
						Function.Call((Hash)7818360706947881051L, new InputArgument[]
						{
							(InputArgument)ToEntityArgument(Source),
							(InputArgument)ToStringArgument(ToNativeValue(72720))
						});
						// Health is set to -1 on both peds so each half dies.
						SetHealth(companion, -1);
						SetHealth(Source, -1);
						// The native calls are made once before and once after the health change,
						// so they act on both the living and the dead ped.
						CallNative((Hash)8823625181532992711L, new InputArgument[]
						{
							(InputArgument)ToEntityArgument(companion)
						});
						CallNative((Hash)8823625181532992711L, new InputArgument[]
						{
							(Ped)Source
						});
						CallNative((Hash)7818360706947881051L, new InputArgument[]
						{
							(InputArgument)ToEntityArgument(companion),
							(InputArgument)ToStringArgument(ToNativeValue(72720))
						});
						Function.Call((Hash)7818360706947881051L, new InputArgument[]
						{
							(InputArgument)ToEntityArgument(Source),
							(InputArgument)ToStringArgument(Localization.HashLookup.kgy(72720))
						});
						// The same duration of 10000 is applied to both halves.
						Engine.NativeCalls.enl(companion, 10000, true);
						Engine.NativeCalls.enl(Source, 10000, true);
						// With track set, both halves go into heldPeds for later handling;
						// otherwise the owner does not keep them.
						if (track)
						{
							((BodyParts)owner).heldPeds.Add((Ped)companion);
							((BodyParts)owner).heldPeds.Add((Ped)Source);
						}
						// Returns the companion, which is the lower half after a full-body split.
						return (Ped)companion;
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static void ResetScriptState()
					{
						ScriptHost.Bootstrap.kjx();
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static bool HasNoCurrent()
					{
						// True only when no PartTask has been stored as current.
						return PartTask.current == null;
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static PartTask GetCurrent()
					{
						return (PartTask)PartTask.current;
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
					internal static bool IsSameEntity(object first, object second)
					{
						// Same comparison as IsSameObject; the boxed values are compared through
						// eqb.
						bool result = Engine.NativeCalls.eqb(RuntimeHelpers.GetObjectValue(first), RuntimeHelpers.GetObjectValue(second));
						return result;
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static void RecordError(object error)
					{
						ProjectData.SetProjectError((Exception)error);
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static void ClearError()
					{
						ProjectData.ClearProjectError();
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static bool EntityExists(object entity)
					{
						return Engine.NativeCalls.ecz(entity);
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static Model GetModel(object entity)
					{
						return ((Entity)entity).Model;
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static object CreatePed(Model model, Vector3 position)
					{
						Ped result = World.CreatePed(model, position);
						return result;
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static void Wait(int milliseconds)
					{
						Script.Wait(milliseconds);
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static void ReleaseEntity(object entity)
					{
						Engine.NativeCalls.eim(RuntimeHelpers.GetObjectValue(entity));
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static void SetHelmetRemoved(object ped, bool instantly)
					{
						((Ped)ped).RemoveHelmet(instantly);
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static int GetHandle(object entity)
					{
						return ((Entity)entity).Handle;
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static object ToNativeValue(int key)
					{
						// Every key is looked up through kgy, so ToNativeValue(k) and kgy(k) give
						// the same value.
						return Localization.HashLookup.kgy(key);
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static object ToEntityArgument(object ped)
					{
						return (InputArgument)(Ped)ped;
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static void CallNative(Hash hash, object arguments)
					{
						GTA.Native.Function.Call(hash, (InputArgument[])arguments);
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static object ToStringArgument(object text)
					{
						return (InputArgument)(string)text;
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal static void SetHealth(object entity, int health)
					{
						((Entity)entity).Health = health;
					}
				}

				public partial class AttachmentController
				{
					private object controller;

					public object Ped;

					public object LastTarget;

					public object ActiveTarget;

					private bool isActive;

					private DateTime startTime;

					public bool Finished;

					public object Companion;

					public bool IsLocked;

					public Vector3 Force;

					public Vector3 ForceOffset;

					private static object activeInstance;
				}
			}
		}
	}
}
