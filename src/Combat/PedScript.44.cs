using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Combat
{
	public partial class PedScript : Script
	{
		private partial class PedState
		{
			internal static object GetNearbyProps(Vector3 position, float radius)
			{
				return World.GetNearbyProps(position, radius);
			}

			internal static int GetListCount(object list) => ((List<Entity>)list).Count;

			internal static bool IsEntityOnScreen(object entity) => ((Entity)entity).IsOnScreen;

			internal static Vector3 GetCameraPosition()
			{
				return GameplayCamera.Position;
			}

			internal static Color GetWhiteColor()
			{
				return Color.White;
			}

			internal static bool IsTargetEligible(object entity)
			{
				return PedScript.HasMatchingEntity(entity);
			}

			internal static bool IsSpawnable(object entity)
			{
				return PedScript.ContainsEntity(entity);
			}

			internal static Color MakeColor(int red, int green, int blue)
			{
				return Color.FromArgb(red, green, blue);
			}

			internal static void DrawSpotLight(Vector3 position, Vector3 direction, Color color, float distance, float brightness, float hardness, float radius, float fadeout)
			{
				World.DrawSpotLight(position, direction, color, distance, brightness, hardness, radius, fadeout);
			}

			internal static bool IsEntityReady(object entity)
			{
				return Engine.NativeCalls.ecg(entity);
			}

			internal static void ReleaseActor(object handle) => ((Engine.NativeCalls.EntityHandle)handle).huj();

			internal static object ObjectsEqual(object left, object right, bool textCompare)
			{
				return Operators.CompareObjectEqual(left, right, textCompare);
			}

			internal static void ActivatePickup(object follower) => ((CameraFollower)follower).RunRoutine();

			internal static void ResetHandler(object task) => ((TaskBase)task).UpdateAim();

			internal static bool IsHandlerReady(object task) => ((TaskBase)task).HasInputKeys();

			internal static bool IsHandlerAttached(object task) => ((TaskBase)task).IsInputHeld();

			internal static object GetSlotItem(object binding, int slot) => ((Engine.NativeCalls.ActionBinding)binding).GetBinding(slot);

			internal static object GetExceptionMessage(object exception) => ((Exception)exception).Message;

			internal static bool IsHandlerActive(object task) => ((TaskBase)task).HasPain();

			internal static bool IsPickupActive(object follower) => ((CameraFollower)follower).IsActive();

			internal static bool IsSpawnTrackerDone(object context) => ((AttackContext)context).HasStarted();

			internal static void DeleteEntity(object entity)
			{
				Engine.NativeCalls.ehg(entity);
			}

			internal static void SetEngineRunning(object vehicle, bool running) => ((Vehicle)vehicle).EngineRunning = running;

			internal static void SetEngineHealth(object vehicle, float health) => ((Vehicle)vehicle).EngineHealth = health;

			internal static void SetPetrolTankHealth(object vehicle, float health) => ((Vehicle)vehicle).PetrolTankHealth = health;

			internal static bool HasHandlerTarget(object task) => ((TaskBase)task).IsInterruptible();

			internal static void RemoveSpawnedAt(object list, int index) => ((List<ControllerLog>)list).RemoveAt(index);

			internal static void AttachEntity(object behaviour, object entity, CarryBehaviour.TMode mode) => ((CarryBehaviour)behaviour).RunEnterSequence((Entity)entity, mode);

			internal static Vector3 GetPickupOffset(object entity)
			{
				return Engine.NativeCalls.edq(entity);
			}

			internal static void ClearSpawned(object list) => ((List<ControllerLog>)list).Clear();

			internal static bool ConditionalObjectsEqual(object left, object right, bool textCompare)
			{
				return Operators.ConditionalCompareObjectEqual(left, right, textCompare);
			}

			internal static bool HasSlotItem(object binding, int slot) => ((Engine.NativeCalls.ActionBinding)binding).hcb(slot);

			internal static bool AreEntitiesEqual(object left, object right)
			{
				return (Entity)left == (Entity)right;
			}

			internal static void ClearPedTasks(object tasks) => ((Tasks)tasks).ClearAllImmediately();

			internal static void SetCanRagdoll(object ped, bool canRagdoll) => ((Ped)ped).CanRagdoll = canRagdoll;

			internal static int GetMaxValue(int first, int second)
			{
				return System.Math.Max(first, second);
			}

			internal static RaycastResult RaycastWorld(Vector3 source, Vector3 target, IntersectOptions options)
			{
				return World.Raycast(source, target, options);
			}

			internal static RaycastResult RaycastWorldExcluding(Vector3 source, Vector3 target, IntersectOptions options, object ignoreEntity)
			{
				return World.Raycast(source, target, options, (Entity)ignoreEntity);
			}

			internal static void SetMaxSpeed(object entity, float speed) => ((Entity)entity).MaxSpeed = speed;

			internal static WeaponHash GetWeaponHash(object weapon) => ((Weapon)weapon).Hash;

			internal class PickupController
			{
				private PedState owner;

				private byte heldState;

				private DateTime startTime;

				private Entity target;

				private bool isGentle;

				public PickupController(PedState owner)
				{
					ScriptHost.Bootstrap.kjx();
					this.owner = owner;
				}

				public bool IsHeld()
				{
					return this.heldState > 0;
				}

				public void UpdateAttachment()
				{
					if (this.heldState <= 0)
					{
						return;
					}
					DateTime now = GetCurrentTime();
					TimeSpan elapsed = now.Subtract(this.startTime);
					// The hold is abandoned once more than 2000 ms have passed since pickup set
					// startTime, or when the owner's Target is no longer alive; this check runs
					// before the state-1 branch so any nonzero state is subject to it.
					bool lost = elapsed.TotalMilliseconds > 2000d || !IsEntityAlive(this.owner.Target);
					if (lost)
					{
						this.Drop2();
						return;
					}
					// Only state 1 proceeds to approach and attach; other nonzero states are left
					// to the timeout and liveness check above.
					if (this.heldState != 1)
					{
						return;
					}
					if (!IsEntityValid(this.target))
					{
						this.Drop2();
						return;
					}
					App.Grabbing.AttachmentController handle = (App.Grabbing.AttachmentController)this.owner.Handle;
					// Beyond 2 units the owner is moved toward the target instead of attaching; if
					// the move cannot be issued the hold is dropped.
					if (!this.owner.IsWithinRange(this.target, 2d))
					{
						if (!this.owner.TryMoveEntity(this.target.Position, this.target, 80, 1d, true))
						{
							this.Drop2();
							return;
						}
						// Refreshing LastUpdate while still approaching; startTime is not reset
						// here, so the 2-second limit still counts from the original pickup.
						handle.LastUpdate = GetCurrentTime();
						return;
					}
					((Entity)this.owner.Target).Heading = (float)GetVectorLength(NormalizeVector(GetPosition(this.target) - GetPosition(this.owner.Target)));
					// Within range: the controller is flagged and given the target, then the hold
					// is cleared, so a pickup attempt ends after a single attach.
					handle.IsCompleted = true;
					handle.IsEnabled = true;
					handle.UpdateTarget(this.target, false, false, false, this.isGentle);
					this.Drop2();
				}

				/// <summary>
				/// Starts a pickup only when nothing is held and pTarget is valid; a second call
				/// while holding is ignored.
				/// </summary>
				public void pickup(Entity pTarget, bool pGently)
				{
					bool canPick = this.heldState == 0 && IsEntityValid(pTarget);
					if (!canPick)
					{
						return;
					}
					// A gentle pickup is refused outright unless CanAttack is set on the owner.
					bool blocked = pGently && !this.owner.CanAttack;
					if (blocked)
					{
						return;
					}
					// A gentle pickup of a target that IsTargetFree reports true skips the
					// permission flags; every other case checks CanMove for free targets or CanGrab
					// for heavy ones. A target that is neither free nor heavy passes without a flag
					// check.
					bool needsPermission = !pGently || !IsTargetFree(pTarget);
					if (needsPermission)
					{
						if (IsTargetFree(pTarget))
						{
							if (!this.owner.CanMove)
							{
								return;
							}
						}
						else if (IsTargetHeavy(pTarget))
						{
							if (!this.owner.CanGrab)
							{
								return;
							}
						}
					}
					// State, target and mode are set before the controller is started, so
					// UpdateAttachment sees a complete record on its next pass.
					this.heldState = 1;
					this.target = pTarget;
					this.isGentle = pGently;
					// The attachment controller's main loop is started only when it reports its
					// zero state.
					if (!IsComponentReady(this.owner.Handle))
					{
						((App.Grabbing.AttachmentController)this.owner.Handle).RunMainLoop(true, true, true, false, false);
					}
					// The timestamp is taken last, after any controller start-up, so the 2000 ms
					// window begins once setup is done.
					this.startTime = GetCurrentTime();
				}

				/// <summary>
				/// Clears the hold and resets the owner only when something is held, so repeated
				/// calls reset the owner at most once.
				/// </summary>
				public void Drop2()
				{
					// UpdateAttachment can call Drop2 on several paths; this guard keeps
					// ResetOwner from running twice.
					if (this.heldState > 0)
					{
						this.heldState = 0;
						ResetOwner(this.owner);
					}
				}

				internal static DateTime GetCurrentTime()
				{
					return DateAndTime.Now;
				}

				internal static bool IsEntityAlive(object entity) => ((Entity)entity).IsAlive;

				internal static bool IsEntityValid(object entity)
				{
					return Engine.NativeCalls.ecz(entity);
				}

				internal static Vector3 GetPosition(object entity) => ((Entity)entity).Position;

				internal static Vector3 NormalizeVector(Vector3 vector)
				{
					return Vector3.Normalize(vector);
				}

				internal static double GetVectorLength(Vector3 vector)
				{
					return Engine.NativeCalls.ecl(vector);
				}

				internal static bool IsTargetFree(object entity)
				{
					return Engine.NativeCalls.edb(entity);
				}

				internal static bool IsTargetHeavy(object entity)
				{
					return Engine.NativeCalls.edc(entity);
				}

				internal static bool IsComponentReady(object controller) => ((App.Grabbing.AttachmentController)controller).IsZeroState();

				internal static void ResetOwner(object state) => ((PedState)state).UpdateBlend2();
			}

			/// <summary>
			/// Holds an arbitrary payload together with the local time it was created.
			/// </summary>
			internal class AirDashRecord
			{
				public object Data;

				public DateTime CreatedAt;

				public AirDashRecord()
				{
					InitializeLogger();
					// CreatedAt uses local wall-clock time, so it can jump with system clock
					// changes.
					this.CreatedAt = GetTimestamp();
				}

				internal static void InitializeLogger()
				{
					ScriptHost.Bootstrap.kjx();
				}

				internal static DateTime GetTimestamp()
				{
					return DateAndTime.Now;
				}
			}

			public partial class ActivityState
			{
				private object owner;

				private byte activeState;

				private DateTime lastUpdate;

				private object activeCamera;

				private Vector3 anchorPoint;

				private bool isLocked;

				private Vector3 targetPosition;

				public bool IsActive()
				{
					return this.activeState > 0;
				}

				/// <summary>
				/// Activates only from the idle state, for a non-default point, and when the owner
				/// is not flight-ready; calls made while already active leave the stored point and
				/// time unchanged.
				/// </summary>
				public void SetTargetPosition(Vector3 o)
				{
					// A zero vector is treated as "no target" and never activates the state.
					bool activate = this.activeState == 0 && o != default(Vector3) && !((PedState)this.owner).IsFlightReady();
					if (activate)
					{
						this.activeState = 1;
						this.targetPosition = o;
						this.lastUpdate = DateAndTime.Now;
					}
				}
			}
		}
	}
}
