using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace App.Grabbing
{
	public partial class AttachmentController
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RagdollNearbyPeds()
		{
			// Only a loose, fast-moving anchor strikes anything: once attached to someone, or at
			// 10 units per second or slower, nothing nearby is affected.
			if (!IsEntityValid(Anchor) || IsEntityAttached(Anchor) || GetEntityVelocity(Anchor).Length() <= 10f)
			{
				return;
			}

			Ped[] nearbyPeds = World.GetNearbyPeds(((Entity)Anchor).Position, 15f);
			for (int i = 0; i < nearbyPeds.Length; i++)
			{
				Ped ped = nearbyPeds[i];
				if (!Engine.NativeCalls.ecz(ped))
				{
					continue;
				}
				// AffectedHandles makes each ped or vehicle count once per throw, so one object
				// touching a ped over several ticks does not knock it over again.
				if (AffectedHandles.Contains(GetEntityHandle(ped)))
				{
					continue;
				}
				if (GetEntityHandle(ped) == GetEntityHandle(Target))
				{
					continue;
				}
				if (ped.IsInVehicle())
				{
					continue;
				}
				if (IsAttachedTo5(ped, Target))
				{
					continue;
				}

				// Touching is tested both ways, from the ped and from the anchor, since either
				// side alone may not report contact.
				bool hit = (IsEntityTouching(ped, Anchor) || IsEntityTouching(Anchor, ped)) && !IsPedInVehicle(ped);
				if (!hit)
				{
					// When the capsule test around the ped with radius 1.5 passes, the wider 1.5
					// radius is used; otherwise the tighter 0.75.
					double radius = Engine.NativeCalls.eli(ped, 1.5, IntersectOptions.Everything, 0.5) ? 1.5 : 0.75;
					// Start and end are the same point, so this sweeps a sphere at the ped's
					// position and counts it only when the hit entity is the anchor.
					RaycastResult raycast = RaycastCapsuleToEntity(GetEntityPosition(ped), GetEntityPosition(ped), (float)radius, IntersectOptions.Everything, ped);
					hit = raycast.DitHitEntity && IsSameEntity(raycast.HitEntity, Anchor);
				}
				if (!hit)
				{
					continue;
				}

				AffectedHandles.Add(GetEntityHandle(ped));
				// An attached ped is detached before force is applied so the push moves the ped
				// itself.
				if (IsEntityAttached(ped))
				{
					DetachEntity(ped);
				}
				// Force is a random 10 to 49 times the ped's factor times ForceMultiplier,
				// rounded. For example 30 × 2 × 1.5 gives 90. The checked cast throws if the
				// product passes the int range.
				Engine.NativeCalls.erq(ped, checked((int)Math.Round(((Random)GetDefaultHandle()).Next(10, 50) * Engine.NativeCalls.elw(ped) * ForceMultiplier)), Target, true);
				// Turning ragdoll off and back on before the ragdoll call makes sure the ped is
				// allowed to ragdoll.
				SetPedCanRagdoll(ped, false);
				SetPedCanRagdoll(ped, true);
				Engine.NativeCalls.ecy(ped, 2000, 2000, Engine.NativeCalls.TRagdollType.Normal, true, true, false);
			}

			Vehicle[] nearbyVehicles = World.GetNearbyVehicles(GetEntityPosition(Anchor), 15f);
			for (int i = 0; i < nearbyVehicles.Length; i++)
			{
				Vehicle vehicle = nearbyVehicles[i];
				if (!IsEntityValid(vehicle))
				{
					continue;
				}
				if (AffectedHandles.Contains(GetEntityHandle(vehicle)))
				{
					continue;
				}
				if (!IsEntityTouching(vehicle, Anchor) && !IsEntityTouching(Anchor, vehicle))
				{
					continue;
				}

				// The vehicle is recorded before damage so the 1000-strength dent is dealt only
				// once per throw.
				AffectedHandles.Add(((Entity)vehicle).Handle);
				// Damage is placed at the anchor's position in the vehicle's own space, so the
				// dent appears where the object struck.
				Vector3 offset = GetOffsetFromWorld(vehicle, GetEntityPosition(Anchor));
				Function.Call(Hash.SET_VEHICLE_DAMAGE, (InputArgument)ToInputArgVehicle(vehicle), (InputArgument)ToInputArgFloat(offset.X), offset.Y, (InputArgument)ToInputArgFloat(offset.Z), (InputArgument)ToInputArgDouble(1000d), (InputArgument)ToInputArgDouble(1000d), (InputArgument)ToInputArgInt(1));
			}

			DateTime now = GetNow();
			TimeSpan elapsed = now.Subtract(LastHitTime);
			// Five seconds after LastHitTime the throw ends: the anchor is dropped, the multiplier
			// goes back to 1 and the handle list is cleared so entities can be hit again.
			if (elapsed.TotalMilliseconds > 5000d)
			{
				Anchor = null;
				ForceMultiplier = 1d;
				ClearIntList(AffectedHandles);
			}
		}

		/// <summary>
		/// Deletes hidden entities of the prop's model within 5 units, which clears stray invisible
		/// copies. Visible entities of that model are left alone.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DeleteNearbyEntities(Vector3 position)
		{
			Model model = new Model((string)Handle);
			model.Request();
			try
			{
				Entity[] entities = World.GetNearbyEntities(position, 5f);
				for (int i = 0; i < entities.Length; i++)
				{
					Entity entity = entities[i];
					try
					{
						// Each entity is wrapped on its own so one failure does not stop the rest
						// of the sweep.
						if (IsEntityValid(entity) && GetEntityModel(entity).Hash == model.Hash && !IsEntityVisible(entity))
						{
							DeleteEntity(entity);
						}
					}
					catch (Exception ex)
					{
						SetError(ex);
						ClearError();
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
		/// Phase2 steps the prop's setup: 0 idle, 1 create, 2 wait for a valid entity, 3 short
		/// settle. The method does nothing at 0 or below.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdatePhase()
		{
			if (Phase2 <= 0)
			{
				return;
			}

			if (Phase2 == 1)
			{
				primaryModel.Request();
				// The prop is created and the phase moves to 2. Whether creation worked is only
				// checked on the next tick.
				Attachment = CreateProp(primaryModel, Engine.NativeCalls.eic(15d, 15d, true), false, false);
				Phase2 = 2;
				PhaseStart = DateAndTime.Now;
			}
			else if (Phase2 == 2)
			{
				if (IsEntityValid(Attachment))
				{
					Phase2 = 3;
					// The new prop stays hidden, with alpha 0, until a show is requested, and it
					// is attached right away.
					SetEntityVisible(Attachment, false);
					SetEntityAlpha(Attachment, 0);
					UpdateProp();
					PhaseStart = GetNow();
				}
				else
				{
					DateTime now = DateAndTime.Now;
					TimeSpan timeSpan = now.Subtract(PhaseStart);
					// If the entity is still not valid after 200 ms, the phase gives up and
					// returns to idle, and ApplyFade can start it again.
					if (timeSpan.TotalMilliseconds > 200d)
					{
						Phase2 = 0;
					}
				}
			}
			else if (Phase2 == 3)
			{
				DateTime now = DateAndTime.Now;
				TimeSpan timeSpan = now.Subtract(PhaseStart);
				if (timeSpan.TotalMilliseconds > 10d)
				{
					Phase2 = 0;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ApplyFade(bool hide)
		{
			// With no prop, a fade request starts creation, but only from idle, so a creation
			// already under way is not restarted.
			if (!IsEntityValid(Attachment))
			{
				if (Phase2 == 0)
				{
					Phase2 = 1;
				}
				return false;
			}

			// Returns false while creation is in progress; callers get true only once the prop
			// exists and is idle.
			if (Phase2 != 0)
			{
				return false;
			}

			if (hide)
			{
				SetEntityVisible(Attachment, false);
				((Entity)Attachment).Alpha = 0;
				if (IsEntityValid(Target2))
				{
					((Entity)Target2).IsVisible = true;
				}
				UpdateProp();
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateProp()
		{
			if (!IsEntityValid(Attachment))
			{
				return;
			}

			// Which offset is added depends on the flag for Target2: LocalOffset when it is set,
			// Position otherwise. Both add BaseOffset2 and Forward.
			if (QueryFlagB(Target2))
			{
				AttachEntity(Attachment, Target, QueryIntB(Target, (int)AttachBone), AddVectors(AddVectors(BaseOffset2, LocalOffset), Forward), Vector3.Zero);
			}
			else
			{
				AttachEntity(Attachment, Target, QueryIntB(Target, (int)AttachBone), AddVectors(AddVectors(BaseOffset2, Position), Forward), ZeroVector());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RotateProp(Vector3 dir, bool stopY = false, double speed = 1.0)
		{
			if (stopY)
			{
				// With stopY, the Z part of dir is zeroed before blending.
				dir.Z = 0f;
			}
			Vector3 vector = QueryVectorB(((Entity)Target).Rotation);
			// Moves the rotation 10% of the way toward dir each call, scaled by speed. For
			// example, from 0 to 90 at speed 1 gives 9, so it eases in over repeated ticks.
			vector = AddVectors(vector, ScaleVector(SubtractVectors(dir, vector), 0.1f) * (float)speed);
			Engine.NativeCalls.epf(Target, ScaleVector(vector, 0d), 0, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResetSubsystem()
		{
			ScriptHost.Bootstrap.kjx();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetEntityByHandle(int handle)
		{
			return Localization.HashLookup.kgy(handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsInstanceMissing()
		{
			return Instance == null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static AttachmentController GetInstance()
		{
			return (AttachmentController)Instance;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Vector3 ZeroVector()
		{
			return Vector3.Zero;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Vector3 LeftVector()
		{
			return Vector3.RelativeLeft;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Vector3 FrontVector()
		{
			return Vector3.RelativeFront;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Vector3 AddVectors(Vector3 left, Vector3 right)
		{
			return left + right;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Vector3 RightVector()
		{
			return Vector3.RelativeRight;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Vector3 ScaleVector(Vector3 vector, float scale)
		{
			return vector * scale;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Vector3 UpVector()
		{
			return Vector3.RelativeTop;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsEntityValid(object entity)
		{
			return Engine.NativeCalls.ecz(entity);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetPlayerCharacter(object player)
		{
			return ((Player)player).Character;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsSameEntity(object first, object second)
		{
			return Engine.NativeCalls.eqb(first, second);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Vector3 GetEntityPosition(object entity)
		{
			return ((Entity)entity).Position;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Model GetEntityModel(object entity)
		{
			return ((Entity)entity).Model;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsAttachedTo5(object entity, object other)
		{
			return ((Entity)entity).IsAttachedTo((Entity)other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DeleteEntity(object entity)
		{
			((Entity)entity).Delete();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetError(object exception)
		{
			ProjectData.SetProjectError((Exception)exception);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetNearbyProps(Vector3 position, float radius)
		{
			return World.GetNearbyProps(position, radius);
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
		internal static void CallTaskAction(object handler)
		{
			((AttachmentHandler)handler).PlayHitSound();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallEntityAction(object entityHandle)
		{
			((Engine.NativeCalls.EntityHandle)entityHandle).huj();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsEntityVisible(object entity)
		{
			return ((Entity)entity).IsVisible;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetEntityVisible(object entity, bool visible)
		{
			((Entity)entity).IsVisible = visible;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetGamePlayer()
		{
			return Game.Player;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsEntityDead(object entity)
		{
			return ((Entity)entity).IsDead;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallTaskReset(object handler)
		{
			((AttachmentHandler)handler).Tick();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallJobStop(object controller)
		{
			((GrabController)controller).UpdateGrab();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsPedRagdoll(object ped)
		{
			return ((Ped)ped).IsRagdoll;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetEntityAlpha(object entity, int alpha)
		{
			((Entity)entity).Alpha = alpha;
		}
	}
}
