using GTA;
using GTA.Math;
using System;
using System.Collections.Generic;
using Engine;
using Localization;

namespace Combat
{
	public partial class PedScript : Script
	{
		private partial class PedState
		{
			internal partial class CameraFollower
			{
				public void RunRoutine()
				{
					if (phase <= 0)
					{
						return;
					}
					subject = ((PedState)host).Target;
					((PedState)host).LastStateTime = Microsoft.VisualBasic.DateAndTime.Now;
					((Entity)subject).Velocity = (anchor - ((Entity)subject).Position) * 10f;
					TimeSpan elapsed = Microsoft.VisualBasic.DateAndTime.Now.Subtract(lastTime);
					// If a phase stalls for more than 2 seconds, the routine gives up and stops
					// the animation.
					if (elapsed.TotalMilliseconds > 2000d)
					{
						ResetPhase();
						return;
					}

					if (phase == 1)
					{
						// Phase 1 keeps replaying the windup until the clip reaches its end, and
						// only then moves on.
						if (!NativeCalls.IsAnimAtTime(subject, HashLookup.Get(8462), HashLookup.Get(47680), 1d))
						{
							NativeCalls.PlayAnim(subject, HashLookup.Get(8462), HashLookup.Get(47680), 12d, NativeCalls.animFlags.unk2_air, false, 1d, 0.321934409141541, true);
							return;
						}
						phase = 2;
						NativeCalls.SetAnimSpeed(subject, HashLookup.Get(8462), HashLookup.Get(47680), 1d);
						Vector3 forward = NativeCalls.RotationToDirection(((Entity)subject).Rotation);
						Vector3 handPoint = NativeCalls.ClampToWorld(((Ped)subject).GetBoneCoord(Bone.SKEL_R_Hand) + Vector3.WorldUp + forward * 0.3f);
						bool above;
						if (handPoint.DistanceTo(((Entity)subject).Position) <= 1f)
						{
							above = handPoint.Z > ((Entity)subject).Position.Z;
						}
						else
						{
							above = true;
						}
						if (above)
						{
							handPoint = ((Entity)subject).GetOffsetInWorldCoords(Vector3.RelativeFront * 0.75f + Vector3.RelativeBottom + Vector3.RelativeRight * 0.25f);
						}
						lastTime = Microsoft.VisualBasic.DateAndTime.Now;
						return;
					}

					if (phase == 2)
					{
						// Phase 2 waits until the clip is past this point, then slows it almost to
						// a halt for the impact.
						if (NativeCalls.IsAnimAtTime(subject, HashLookup.Get(8462), HashLookup.Get(47680), 0.341934409141541))
						{
							return;
						}
						phase = 3;
						NativeCalls.SetAnimSpeed(subject, HashLookup.Get(8462), HashLookup.Get(47680), 0.05);
						Vector3 impactPoint = NativeCalls.ClampToWorld(((Entity)subject).GetOffsetInWorldCoords(Vector3.RelativeRight * 0.2f + Vector3.RelativeFront * 0.2f) + Vector3.WorldUp);
						if (NativeCalls.EffectsEnabled())
						{
							NativeCalls.StartParticleFx(NativeCalls.ParticleAsset, HashLookup.Get(70424), HashLookup.Get(70486), NativeCalls.ToGroundPosition(impactPoint), new Vector3(45f, 0f, 45f), 2d, 1d);
							NativeCalls.StartParticleFx(NativeCalls.ParticleAsset, HashLookup.Get(70516), HashLookup.Get(45392), NativeCalls.ToGroundPosition(impactPoint), new Vector3(0f, 0f, 0f), 2d, 1d);
						}
						// Distance is capped at 3, so the aim threshold never goes above 3.
						distance = System.Math.Min(3d, distance);
						// Above 0.5 the slam only tunes aim assistance; at 0.5 or below it shakes
						// the camera, leaves decals and knocks things about.
						if (distance > 0.5)
						{
							AimAssist aim = (AimAssist)((PedState)host).FifthPart;
							aim.Threshold = distance;
							aim.Speed = 0.25;
							aim.Weight = 0.25;
							aim.ProcessNearbyEntities();
						}
						else
						{
							NativeCalls.ShakeCamera(2, 0.05 * distance);
							// Decal size is random in [0, 1.5) plus distance, and each decal adds
							// 1 more; with distance 0.4 a decal is 1.4 to 2.9 units wide.
							double decalSize = ((Random)randomSource).NextDouble() * 1.5 + 1d * distance;
							List<NativeCalls.TDecalTypes> decals = new List<NativeCalls.TDecalTypes>();
							decals.Add(NativeCalls.TDecalTypes.bang_concrete_bang);
							decals.Add(NativeCalls.TDecalTypes.bang_concrete_bang2);
							decals.Add(NativeCalls.TDecalTypes.bang_glass);
							decals.Add(NativeCalls.TDecalTypes.bang_glass2);
							NativeCalls.AddDecal(impactPoint, decals[((Random)randomSource).Next(0, decals.Count)], 1d + decalSize, 1d + decalSize, 20d, 1d, 0.1, 0.1, 0.1);
							NativeCalls.AddDecal(impactPoint.Around(0.5f), decals[((Random)randomSource).Next(0, decals.Count)], 1d + decalSize, 1d + decalSize, 20d, 1d, 0.1, 0.1, 0.1);
							NativeCalls.AddDecal(impactPoint.Around(0.1f), decals[((Random)randomSource).Next(0, decals.Count)], 1d + decalSize, 1d + decalSize, 20d, 1d, 0.1, 0.1, 0.1);
							// The knock-back radius scales with distance; at distance 0.5 it is 5.
							double radius = 10d * distance;
							Entity[] nearby = World.GetNearbyEntities(((Entity)subject).Position, (float)radius);
							for (int i = 0; i < nearby.Length; i++)
							{
								Entity entity = nearby[i];
								// A failure on one entity is swallowed so the rest of the list
								// still gets handled.
								try
								{
									bool affected = NativeCalls.EntityExists(entity) && !((PedState)host).CanAttach(entity) && entity.IsVisible && !entity.IsAttached();
									if (affected)
									{
										// Strength falls off linearly with distance but never
										// drops below 0.25; at 7.5 of a 10 radius it is 0.25, and
										// at 2.5 it is 0.75.
										double strength = System.Math.Max(0.25, 1d - entity.Position.DistanceTo(((Entity)subject).Position) / radius);
										// Anything the subject is touching takes full strength
										// whatever its distance.
										if (((Entity)subject).IsTouching(entity))
										{
											strength = 1d;
										}
										if (NativeCalls.IsPed(entity))
										{
											NativeCalls.SetToRagdoll((Ped)entity, 1000, 1000, NativeCalls.TRagdollType.arms_windMill, true, true, false);
											// Damage is dealt only within 3 units on the
											// horizontal plane, even though the ragdoll reaches
											// the whole radius.
											if (entity.Position.DistanceTo2D(((Entity)subject).Position) < 3f)
											{
												((PedState)host).ApplyDamage((Ped)entity, checked((int)System.Math.Round(250d * strength)), null, true, -1d);
											}
											NativeCalls.ResetPed((Ped)entity);
											NativeCalls.PlayPain((Ped)entity, NativeCalls.TPainType.pain_long);
										}
										else if (NativeCalls.IsVehicle(entity))
										{
											NativeCalls.DamageVehicle((Vehicle)entity, ((Entity)subject).Position, 200d, 200d, 0d, 1d, 0.2);
											// The checked casts throw if the rounded values
											// overflow int or short; the catch below then skips
											// only this entity.
											NativeCalls.ApplyImpact(entity, checked((int)System.Math.Round(250d * strength)), checked((short)System.Math.Round(550d * strength)), 0);
										}
										// Pulling the direction 2 units down before normalising
										// tilts the push upward, so targets are thrown up as well
										// as away.
										Vector3 direction = Vector3.Normalize(entity.Position - ((Entity)subject).Position + Vector3.WorldDown * 2f);
										entity.ApplyForce(direction * 5f, Vector3.WorldNorth + Vector3.WorldEast);
										Vector3 impulse = direction * 25f * (float)strength * (float)distance;
										NativeCalls.EffectRequest request = NativeCalls.RequestImpact(entity, impulse, checked((int)System.Math.Round(250d * ((PedState)host).GetThresholdValue(entity))), Bone.SKEL_ROOT, "");
										request.IsHeavy = impulse.Length() > ((ActorData)((PedState)host).Config).ShieldLevel;
										request.Power = ((ActorData)((PedState)host).Config).PowerLevel;
										request.Charge = ((ActorData)((PedState)host).Config).ChargeLevel;
									}
								}
								catch (Exception)
								{
								}
							}
							NativeCalls.AddExplosion(((Entity)subject).Position + Vector3.WorldDown * 5f, NativeCalls.TExplosionType.Bike, 0d, 0d, false, true, null);
						}
						lastTime = Microsoft.VisualBasic.DateAndTime.Now;
						return;
					}

					if (phase == 3)
					{
						// The near-frozen pose is held for half a second before the clip plays on
						// at half speed.
						if (Microsoft.VisualBasic.DateAndTime.Now.Subtract(lastTime).TotalMilliseconds > 500d)
						{
							phase = 4;
							NativeCalls.SetAnimSpeed(subject, HashLookup.Get(8462), HashLookup.Get(47680), 0.5);
						}
						return;
					}

					if (phase == 4)
					{
						if (!NativeCalls.IsAnimAtTime(subject, HashLookup.Get(8462), HashLookup.Get(47680), 0.481934409141541))
						{
							ResetPhase();
						}
					}
				}

				public void ResetPhase()
				{
					// The phase check means a second call does not stop the animation twice.
					if (phase > 0)
					{
						phase = 0;
						NativeCalls.StopAnim(subject, HashLookup.Get(8462), HashLookup.Get(47680), 1.5);
					}
				}
			}

			internal partial class HazardSnapshot
			{
				private object owner;
				private object ped;
				private DateTime lastTime;
				private DateTime endedAt;
				private double intensity;
				private byte mode;
				private Vector3 offset;
				internal static object instance;
			}
		}
	}
}
