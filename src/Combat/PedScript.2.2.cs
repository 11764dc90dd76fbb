using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Engine;
using Localization;

namespace Combat
{
	public partial class PedScript : Script
	{
		private partial class AimTracker
		{
			/// <summary>
			/// Damages, ragdolls and pushes peds within about a metre of position, then updates
			/// tracked states and plays effects.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ProcessBlast(Vector3 position, bool withExplosion, bool heavy = false)
			{
				List<Ped> targets = new List<Ped>();
				// The 1.1 radius is wider than the 1.0 distance used for tracked entries below, so
				// a ped can be picked up by one scan and not the other.
				Ped[] nearbyPeds = World.GetNearbyPeds(position, 1.1f);

				for (int i = 0; i < nearbyPeds.Length; i++)
				{
					Ped ped = nearbyPeds[i];
					try
					{
						// Tagged entities and ExcludedEntity are left out of the nearby scan; a
						// failing check only skips that ped.
						if (IsEntityValid(ped) && !IsSameEntity(ped, ExcludedEntity) && !IsEntityTagged(ped))
						{
							targets.Add(ped);
						}
					}
					catch (Exception ex)
					{
						SetProjectError(ex);
						ClearProjectError();
					}
				}

				// Tracked targets are added even if the nearby scan already found them, so the
				// same ped can appear twice in the list and be hit twice.
				foreach (PedState state in activeEntries)
				{
					if (IsEntityValid(state.Target) && !IsSameEntity(state.Target, ExcludedEntity) && position.DistanceTo(GetEntityPosition(state.Target)) < 1f)
					{
						targets.Add((Ped)state.Target);
					}
				}

				foreach (Ped ped in targets)
				{
					// A ped can stop existing between collection and this loop, so validity is
					// checked again.
					if (!IsEntityValid(ped))
					{
						continue;
					}

					// Heavy blasts use timeoutMilliseconds as the damage amount; otherwise
					// maxRetries is used.
					int damage = heavy ? timeoutMilliseconds : maxRetries;
					NativeCalls.ApplyDamage(ped, damage, ExcludedEntity, true);

					// Peds killed by the damage above are ragdolled, and so is every ped in a
					// heavy blast.
					if (!ped.IsAlive || heavy)
					{
						NativeCalls.Ragdoll(ped, 1000, 1000, NativeCalls.TRagdollType.Normal, true, true, false);
					}

					ApplyForce2(ped, ScaleVector(Origin, 15f), NorthVector());

					if (heavy)
					{
						// The impact follows the camera direction, not the line from the blast to
						// the ped.
						NativeCalls.ApplyImpact(ped, ScaleVector(GetCameraDirection(), 15f), 300, Bone.SKEL_ROOT, "");
					}
				}

				foreach (PedState state in activeEntries)
				{
					// Only tracked entries strictly closer than 1 unit to the blast are updated.
					if (!IsEntityValid(state.Target) || position.DistanceTo(((Entity)state.Target).Position) >= 1f)
					{
						continue;
					}

					// Blend drops by smallStep per blast and stops at zero; for example 0.3 minus
					// 0.5 becomes 0. The start time restarts only when a step is applied.
					if (smallStep > 0d)
					{
						state.Blend -= smallStep;
						if (state.Blend < 0d)
						{
							state.Blend = 0d;
						}
						state.StartTime = GetCurrentTime();
					}

					// The screen effect plays only for active entries and only when
					// statusText is not empty.
					if (state.IsActive && CompareStrings(statusText, "", false) != 0)
					{
						Function.Call(Hash._START_SCREEN_EFFECT, (string)statusText, 500, false);
					}
				}

				if (withExplosion)
				{
					NativeCalls.AddExplosion(position, NativeCalls.TExplosionType.Bullet, 0.5, 0.5, true, true, (Entity)ExcludedEntity);
				}

				// A halfStep of zero or less turns off all three particle effects.
				if (halfStep > 0d)
				{
					NativeCalls.StartParticleEffect(NativeCalls.PlayerPed, GetNativeHash(45830), GetNativeHash(7492), NormalizeCoords(position), new Vector3(0f, 0f, 0f), 0.4 * halfStep, 1d, false, 2000, ((Player)GetPlayer()).Character, -1d, -1d, true);
					// Each colour call reads the most recently started effect, so it has to come
					// straight after the StartParticleEffect it tints.
					DrawGreenMarker(GetMarkerHandle(), 50d, 255d, 50d);
					NativeCalls.StartParticleEffect(NativeCalls.PlayerPed, GetNativeHash(45854), GetNativeHash(45392), NormalizeCoords(position), new Vector3(0f, 0f, 0f), 0.5 * halfStep, 1d, false, 2000, (Entity)GetPlayerCharacter(Game.Player), -1d, -1d, true);
					NativeCalls.SetEffectColour(GetMarkerHandle(), 50d, 255d, 50d);
					// This third effect sets its scale near zero and passes 10 times halfStep in
					// the next argument, with a 200 duration in place of 2000.
					NativeCalls.StartParticleEffect(NativeCalls.PlayerPed, HashLookup.Get(45890), GetNativeHash(45938), NormalizeCoords(position), new Vector3(0f, 0f, 0f), 0.0001, 10d * halfStep, false, 200, (Entity)GetPlayerCharacter(Game.Player), -1d, -1d, true);
					NativeCalls.SetEffectColour(GetMarkerHandle(), 50d, 255d, 50d);
				}
			}

			/// <summary>
			/// Hides the current prop and attaches it to the player ped at bone index 0, first
			/// recording Context in entityList when it is set.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void remove()
			{
				try
				{
					// Without a valid prop nothing changes and Context is not recorded.
					if (IsEntityValid(GetCurrentProp()))
					{
						if (Context != null)
						{
							entityList.Add((NativeCalls.EntityHandle)Context);
						}
						SetEntityVisible(GetCurrentProp(), false);
						AttachToEntity(GetCurrentProp(), NativeCalls.PlayerPed, 0);
					}
				}
				catch (Exception ex)
				{
					// Any failure is recorded as the project error and cleared at once, so remove
					// never throws to its caller.
					SetProjectError(ex);
					ClearProjectError();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsGameReady()
			{
				return NativeCalls.IsReady();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 GetEntityPosition(object entity) => ((Entity)entity).Position;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetNearbyProps(Vector3 position, float radius)
			{
				return World.GetNearbyProps(position, radius);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Model GetEntityModel(object entity) => ((Entity)entity).Model;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetPedWeapons(object ped) => ((Ped)ped).Weapons;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Model GetWeaponModel(object weapon) => ((Weapon)weapon).Model;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsAttachedTo3(object entity, object other) => ((Entity)entity).IsAttachedTo((Entity)other);

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ClearProjectError()
			{
				ProjectData.ClearProjectError();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsEntityValid(object entity)
			{
				return NativeCalls.EntityExists(entity);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetHandleCount(object list) => ((List<NativeCalls.EntityHandle>)list).Count;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RemoveHandleAt(object list, int index) => ((List<NativeCalls.EntityHandle>)list).RemoveAt(index);

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetEntityVisible(object entity, bool visible) => ((Entity)entity).IsVisible = visible;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 GetOffsetFromWorld(object entity, Vector3 worldCoords) => ((Entity)entity).GetOffsetFromWorldCoords(worldCoords);

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 ZeroVector()
			{
				return Vector3.Zero;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 RightVector()
			{
				return Vector3.RelativeRight;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 GetOffsetInWorld(object entity, Vector3 offset) => ((Entity)entity).GetOffsetInWorldCoords(offset);

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 SubtractVectors(Vector3 left, Vector3 right)
			{
				return left - right;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 ScaleVectorNative(Vector3 vector, double factor)
			{
				return NativeCalls.MultiplyVector(vector, factor);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetNativeHash(int key)
			{
				return HashLookup.Get(key);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetPlayer()
			{
				return Game.Player;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetPlayerCharacter(object player) => ((Player)player).Character;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void DrawGreenMarker(int handle, double red, double green, double blue)
			{
				NativeCalls.SetEffectColour(handle, red, green, blue);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static DateTime GetCurrentTime()
			{
				return DateAndTime.Now;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 AddVectors(Vector3 left, Vector3 right)
			{
				return left + right;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void AttachEntity(object entity, object target, int boneIndex, Vector3 position, Vector3 rotation) => ((Entity)entity).AttachTo((Entity)target, boneIndex, position, rotation);

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static RaycastResult RaycastWorld(Vector3 source, Vector3 target, IntersectOptions options, object ignoreEntity)
			{
				return World.Raycast(source, target, options, (Entity)ignoreEntity);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static RaycastResult RaycastCapsule(Vector3 source, Vector3 target, float radius, IntersectOptions options, object ignoreEntity)
			{
				return World.RaycastCapsule(source, target, radius, options, (Entity)ignoreEntity);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetVectorCount(object list) => ((List<Vector3>)list).Count;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetProjectError(object exception)
			{
				ProjectData.SetProjectError((Exception)exception);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void AttachToEntity(object entity, object target, int boneIndex) => ((Entity)entity).AttachTo((Entity)target, boneIndex);

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetNativeMode(int mode)
			{
				NativeCalls.SetMode(mode);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetExceptionMessage(object exception) => ((Exception)exception).Message;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsSameEntity(object entity, object other)
			{
				return NativeCalls.AreSameEntity(entity, other);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsEntityTagged(object entity)
			{
				return ContainsEntity(entity);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 ScaleVector(Vector3 vector, float factor)
			{
				return vector * factor;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 NorthVector()
			{
				return Vector3.WorldNorth;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ApplyForce2(object entity, Vector3 direction, Vector3 rotation) => ((Entity)entity).ApplyForce(direction, rotation);

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 GetCameraDirection()
			{
				return GameplayCamera.Direction;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int CompareStrings(object left, object right, bool textCompare)
			{
				return Operators.CompareString((string)left, (string)right, textCompare);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ToIntArgument(int value)
			{
				return (InputArgument)value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ToBoolArgument(bool value)
			{
				return (InputArgument)value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 NormalizeCoords(Vector3 position)
			{
				return NativeCalls.NormalizeCoords(position);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetMarkerHandle()
			{
				return NativeCalls.GetLastEffect();
			}
		}

	}
}
