using System;
using System.Media;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;

namespace Combat
{
	public partial class PedScript : GTA.Script
	{
		private partial class PedState
		{
			internal partial class CombatTask : TaskBase
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				private void RunRagdollSequence()
				{
					if (!Engine.NativeCalls.ecz(Target))
					{
						return;
					}
					// The victim is attached only once; later ticks leave the existing attachment
					// alone.
					if (!IsEntityAttached(Target))
					{
						Engine.NativeCalls.ehm(Target, GetPed(), 0, 0, new GTA.Math.Vector3(-0.086f, 0.352f, 0.13f), new GTA.Math.Vector3(-14f, 0f, 180f), false, false, false, true, true);
					}
					if (!Engine.NativeCalls.efc(Target, Localization.HashLookup.kgy(8280), GetHash(46058), 1.0))
					{
						// Until the hold animation is playing, it is requested each tick starting
						// at phase 0.37, the lower loop bound, and nothing else runs that tick.
						Engine.NativeCalls.eeo((GTA.Ped)Target, GetHash(8280), GetHash(46058), 3.0, Engine.NativeCalls.animFlags.unk2_air, false, 1.0, 0.370605843067169, true);
						return;
					}
					Engine.NativeCalls.efj(Target, GetHash(8280), Localization.HashLookup.kgy(46058), idleTicks);
					// idleTicks switches between 1 and -1 at the two phase marks, 0.48 and 0.37,
					// so the hold animation loops back and forth between them.
					if (idleTicks == 1)
					{
						if (!Engine.NativeCalls.efc(Target, GetHash(8280), GetHash(46058), 0.480605843067169))
						{
							idleTicks = -1;
						}
					}
					else if (!Engine.NativeCalls.efd(Target, Localization.HashLookup.kgy(8280), GetHash(46058), 0.370605843067169))
					{
						idleTicks = 1;
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void Reset(bool force)
				{
					base.Reset(force);
					// Cleanup runs only if the sequence was active, so a repeated Reset does
					// nothing.
					if (PainLevel <= 0)
					{
						return;
					}
					PainLevel = 0;
					RefreshContext(Owner);
					Engine.NativeCalls.eef(GetPed(), GetHash(9636), Localization.HashLookup.kgy(70746), 1.5);
					if (!Engine.NativeCalls.ecz(Target))
					{
						return;
					}
					if (Engine.NativeCalls.efc(Target, Localization.HashLookup.kgy(8280), GetHash(46058), 1.0))
					{
						Engine.NativeCalls.eef((GTA.Ped)Target, GetHash(8280), GetHash(46058), 1.5);
					}
					// When no hit is pending, the victim's normal behaviour is restored before it
					// is released.
					if (!pendingHit)
					{
						((PedScript)((PedState)Owner).Owner).UpdatePedBehavior(GetPed(), (GTA.Ped)Target, false);
					}
					// The victim is detached if it is still attached or if no hit is pending.
					if (IsEntityAttached(Target) || !pendingHit)
					{
						DetachEntity(Target);
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool HasNoActiveState()
				{
					return ActiveState == null;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static CombatTask GetActiveState()
				{
					return (CombatTask)ActiveState;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void ResetScriptState()
				{
					ScriptHost.Bootstrap.kjx();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool IsPedValid(object entity)
				{
					return Engine.NativeCalls.ecz(entity);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static GTA.Math.Vector3 GetEntityPosition(object entity)
				{
					return ((GTA.Entity)entity).Position;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static DateTime GetCurrentTime3()
				{
					return DateAndTime.Now;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool IsPedRagdoll(object ped)
				{
					return ((GTA.Ped)ped).IsRagdoll;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool IsEntityAlive(object entity)
				{
					return ((GTA.Entity)entity).IsAlive;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void UpdateTaskState(object task, bool force)
				{
					((CombatTask)task).Reset(force);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool TestEntityState(object entity)
				{
					return Engine.NativeCalls.edb(entity);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static GTA.Math.Vector3 GetLocalOffset(object entity, GTA.Math.Vector3 worldPosition)
				{
					return ((GTA.Entity)entity).GetOffsetFromWorldCoords(worldPosition);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void RefreshContext(object state)
				{
					((PedState)state).UpdateBlend2();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static object GetHash(int id)
				{
					return Localization.HashLookup.kgy(id);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void ClearTasks(object tasks)
				{
					((GTA.Tasks)tasks).ClearAllImmediately();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void SetEntityProperty(object entity, object dictionary, object name, double value)
				{
					Engine.NativeCalls.efj(entity, dictionary, name, value);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void DetachEntity(object entity)
				{
					((GTA.Entity)entity).Detach();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void SetVelocity(object entity, GTA.Math.Vector3 velocity)
				{
					((GTA.Entity)entity).Velocity = velocity;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void SetEntityValue(object entity, object dictionary, object name, double value)
				{
					Engine.NativeCalls.efk(entity, dictionary, name, value);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void PlayPainAnimation(object ped, Engine.NativeCalls.TPainType painType)
				{
					Engine.NativeCalls.eky(ped, painType);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void ResetPed(object ped)
				{
					Engine.NativeCalls.erz(ped);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool IsEntityAttached(object entity)
				{
					return ((GTA.Entity)entity).IsAttached();
				}
			}

			internal partial class ChargeMeter : TaskBase
			{
				private DateTime lastCheckTime;

				private object targetEntity;

				private DateTime startTime;

				internal static object ActiveChaseTask;

				[MethodImpl(MethodImplOptions.NoInlining)]
				public ChargeMeter(PedState owner, int id = -1)
					: base(owner, id)
				{
					EnsureSubsystem();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void ClearEntries(GTA.Entity entity, GTA.Math.Vector3 offset = default(GTA.Math.Vector3))
				{
					// New victims are accepted only while idle (stage 0). A victim that is not
					// present is ignored.
					if (PainLevel != 0 || !IsPedPresent(entity))
					{
						return;
					}
					GTA.Math.Vector3 position = entity.Position;
					// A victim can be taken if it is closer than 6 units to the creature or within
					// range 2 of the owner; it is refused only when both tests fail.
					if (position.DistanceTo(((GTA.Entity)targetEntity).Position) >= 6f && !((PedState)Owner).IsWithinRange(entity, 2.0))
					{
						return;
					}
					PainLevel = 1;
					IsQueued = false;
					IsPending = false;
					Target = entity;
					BasePosition = default(GTA.Math.Vector3);
					lastCheckTime = DateAndTime.Now;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public bool IsStageAboveZero()
				{
					return PainLevel > 0;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public override bool IsInterruptible()
				{
					// The charge can be interrupted only after the throw (stage above 4), and only
					// once weightLimit ms have passed since startTime.
					return PainLevel > 4 && GetCurrentTime4().Subtract(startTime).TotalMilliseconds > weightLimit;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public override bool IsBlocked()
				{
					// Once the lunge has connected (stage 2 or higher), other behaviour is
					// blocked.
					return PainLevel > 1;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void UpdateAim()
				{
					base.UpdateAim();
					targetEntity = ((PedState)Owner).Target;
					// A target that is already ragdolled or dead ends the behaviour in any stage,
					// even stage 0.
					if (((GTA.Ped)targetEntity).IsRagdoll || !((GTA.Entity)targetEntity).IsAlive)
					{
						ForwardFlag(this, true);
						return;
					}
					if (PainLevel <= 0)
					{
						return;
					}
					// A stage that makes no progress for more than 2000 ms ends the charge; every
					// stage change resets lastCheckTime, so the limit applies to each stage
					// separately, not to the whole charge.
					if (GetCurrentTime4().Subtract(lastCheckTime).TotalMilliseconds > 2000.0)
					{
						ForwardFlag(this, true);
						return;
					}
					if (PainLevel > 1)
					{
						((PedState)Owner).UpdateHeading(NormalizeVector5(SubtractVectors(ComputeOffset(false, 1.0), ((GTA.Entity)targetEntity).Position)), false, 2.0);
						if (PainLevel < 3)
						{
							// Only in stage 2 is the target pulled each tick at ten times its
							// distance from the offset point, which snaps it into place while the
							// start animation plays.
							SetEntityVelocity(targetEntity, ScaleVector4(SubtractVectors(ComputeOffset(true, 1.0), GetEntityPosition(targetEntity)), 10f));
						}
					}
					if (PainLevel == 1)
					{
						// Stage 1 keeps approaching until the owner is within range 2 of the
						// victim. If the move cannot be issued, the charge ends.
						if (!((PedState)Owner).IsWithinRange((GTA.Entity)Target, 2.0) && IsPedPresent(Target))
						{
							if (!((PedState)Owner).TryMoveEntity(ComputeOffset(true, 1.0), (GTA.Entity)Target, 80, 1.0, true))
							{
								ForwardFlag(this, true);
							}
							return;
						}
						PainLevel = 2;
						// This stores the creature's position relative to the target, pushed 5%
						// further out. For example, a local offset of (0, 1.0, 0) becomes (0,
						// 1.05, 0).
						BasePosition = ScaleVector4(((GTA.Entity)Target).GetOffsetFromWorldCoords(GetEntityPosition(targetEntity)), 1.05f);
						TriggerUpdate(Owner);
						Engine.NativeCalls.een(targetEntity, 20.0);
						lastCheckTime = GetCurrentTime4();
						return;
					}
					if (PainLevel == 2)
					{
						// Stage 2 waits until the animation is actually playing before moving on.
						// Until then it requests the animation each tick, starting at phase 0.077.
						if (!Engine.NativeCalls.efc(targetEntity, ResolveHandle(10284), ResolveHandle(70786), 1.0))
						{
							Engine.NativeCalls.eeo(targetEntity, ResolveHandle(10284), ResolveHandle(70786), 8.0, Engine.NativeCalls.animFlags.unk2_air, false, 1.0, 0.077330865859985, true);
							return;
						}
						PainLevel = 3;
						lastCheckTime = GetCurrentTime4();
						StartTimedEffect(targetEntity, Localization.HashLookup.kgy(10284), ResolveHandle(70786), 1.1);
						return;
					}
					if (PainLevel == 3)
					{
						((GTA.Entity)targetEntity).Velocity = ScaleVector4(SubtractVectors(ComputeOffset(false, 1.0), GetEntityPosition(targetEntity)), 1f);
						// The throw happens once, on the first tick the animation passes 0.217.
						// Before that the method returns early, and stage 4 keeps it from running
						// again.
						if (Engine.NativeCalls.efc(targetEntity, ResolveHandle(10284), ResolveHandle(70786), 0.217330865859985))
						{
							return;
						}
						PainLevel = 4;
						lastCheckTime = GetCurrentTime4();
						if (!IsPedPresent(Target))
						{
							return;
						}
						if (IsHandleValid(Target))
						{
							Engine.NativeCalls.eqp((GTA.Vehicle)Target, GetEntityPosition(targetEntity), 100.0, 100.0, 0.0, 1.0, 0.2);
							GTA.Ped driver = (GTA.Ped)GetSeatOccupant((GTA.Vehicle)Target, GTA.VehicleSeat.Driver);
							if (Engine.NativeCalls.ecz(driver) && !CompareHandles(driver, GetPlayerCharacter(GetLocalPlayer())))
							{
								driver.AlwaysKeepTask = true;
								ClearAllTasks(driver.Task);
								// Only a vehicle that is not the one the local player's character
								// is in takes the engine and body damage; the player's car keeps
								// its health and its driver is still sent off.
								if (!Engine.NativeCalls.eqb(Target, GetCurrentVehicle(GetPlayerCharacter(GTA.Game.Player))))
								{
									GTA.Vehicle vehicle = (GTA.Vehicle)Target;
									vehicle.EngineHealth = vehicle.EngineHealth - 700f;
									// This is checked arithmetic, so an overflow throws instead of
									// wrapping, but health below 700 simply goes negative.
									SetEntityHealth(vehicle, checked(GetEntityHealth(vehicle) - 700));
								}
								SetVehicleTempAction(driver, (GTA.Vehicle)Target, Engine.NativeCalls.vehTempAction.accelerate_very_strong, 10000);
							}
						}
						else if (Engine.NativeCalls.edb(Target))
						{
							Engine.NativeCalls.ecy((GTA.Ped)Target, 1000, 1000, (Engine.NativeCalls.TRagdollType)(-666), true, true, false);
							Engine.NativeCalls.erq((GTA.Ped)Target, 200, targetEntity, true);
						}
						((GTA.Entity)Target).ApplyForce(ScaleVector4(NormalizeVector5(SubtractVectors(((GTA.Entity)Target).Position, GetEntityPosition(targetEntity))), 3f), GetWorldNorth() + GetWorldEast());
						return;
					}
					// The charge ends once the animation passes 0.337, which is 0.12 after the
					// throw phase.
					if (PainLevel == 4 && !Engine.NativeCalls.efc(targetEntity, Localization.HashLookup.kgy(10284), ResolveHandle(70786), 0.337330865859986))
					{
						Reset(false);
						Engine.NativeCalls.ecy(targetEntity, 1000, 1000, Engine.NativeCalls.TRagdollType.arms_windMill, true, true, false);
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void Reset(bool force)
				{
					base.Reset(force);
					// Cleanup runs only if the charge had started, so calling Reset twice does no
					// harm.
					if (PainLevel > 0)
					{
						PainLevel = 0;
						TriggerUpdate(Owner);
						Engine.NativeCalls.eef(targetEntity, ResolveHandle(10284), Localization.HashLookup.kgy(70786), 1.5);
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void EnsureSubsystem()
				{
					ScriptHost.Bootstrap.kjx();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool HasNoActiveChaseTask()
				{
					return ActiveChaseTask == null;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static ChargeMeter GetActiveChaseTask()
				{
					return (ChargeMeter)ActiveChaseTask;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool IsPedPresent(object entity)
				{
					return Engine.NativeCalls.ecz(entity);
				}
			}
		}
	}
}
