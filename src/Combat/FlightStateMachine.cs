using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic;


namespace Combat
{
	public partial class PedScript
	{
		private partial class PedState
		{
			internal partial class FlightStateMachine : TaskBase
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				public override bool IsBlocked()
				{
					// Stages 2 and up count as blocked; stage 1 (closing the distance) and idle do
					// not.
					return PainLevel > 1;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void UpdateAim()
				{
					base.UpdateAim();
					// The target is re-read every tick, so a target change mid-routine moves every
					// later call onto the new ped.
					approachTarget = ((PedState)Owner).Target;
					// A ragdolled or dead target ends the routine with a forced reset, whatever
					// stage it is in.
					if (IsPedRagdoll(approachTarget) || !IsEntityAlive(approachTarget))
					{
						SetFlightActive(this, true);
						return;
					}
					// Stage 0 means idle; nothing past the base update runs.
					if (PainLevel <= 0)
					{
						return;
					}
					if (PainLevel > 1)
					{
						// From stage 2 on, the whole grab is capped at 2000 ms after
						// approachStart, which is reset when stages 1, 2, 4 and 5 hand off, so the
						// cap applies per stage.
						TimeSpan elapsed = GetNow().Subtract(approachStart);
						if (elapsed.TotalMilliseconds > 2000.0)
						{
							SetFlightActive(this, true);
							return;
						}
						if (!IsQueued)
						{
							((PedState)Owner).UpdateHeading(NormalizeVector14(SubtractVectors(ComputeOffset(false, 1.0), GetEntityPosition(approachTarget))), false, 10.0);
						}
						else if (!IsPending)
						{
							// Scaling by 0.0 leaves only the 25-unit upward component added below,
							// so the force is pure lift.
							Vector3 lift = ScaleVector(Vector3.Normalize(SubtractVectors(ComputeOffset(false, 1.0), GetEntityPosition(approachTarget))), 0.0);
							lift.Z += 25f;
							Engine.NativeCalls.ApplyForce(approachTarget, lift, 2, true);
						}
						// Until the blast stage (5), the target is dragged toward the hold point
						// at ten times the gap per tick.
						if (PainLevel < 5)
						{
							((Entity)approachTarget).Velocity = MultiplyVector(ComputeOffset(false, 1.0) - GetEntityPosition(approachTarget), 10f);
						}
						((PedState)Owner).CanAdvance = true;
						((PedState)Owner).IsEngaged = true;
					}
					// Stage 1: close in on the target, then latch its offset and start the grab.
					if (PainLevel == 1)
					{
						// Moving is needed only while the target still exists and is farther than
						// 2.0 away.
						bool mustMove = !((PedState)Owner).IsWithinRange((Entity)Target, 2.0) && Engine.NativeCalls.EntityExists(Target);
						if (mustMove)
						{
							// A failed move aborts the whole routine with a forced reset.
							if (!((PedState)Owner).TryMoveEntity(ComputeOffset(true, 1.0), (Entity)Target, 80, 1.0, true))
							{
								SetFlightActive(this, true);
							}
							return;
						}
						PainLevel = 2;
						// The hold offset is taken in the target's local space and pushed out by
						// 15%, e.g. an offset of (1, 0, 0) becomes (1.15, 0, 0).
						BasePosition = GetOffsetFromWorld(Target, GetEntityPosition(approachTarget)) * 1.15f;
						((PedState)Owner).UpdateBlend2();
						approachStart = DateAndTime.Now;
					}
					else if (PainLevel == 2)
					{
						// Stage 2: start the grab animation if it is not playing, then slow it to
						// hold the pose.
						bool notPlaying = !Engine.NativeCalls.IsPlayingAnim(approachTarget, GetNativeHash(9852), GetNativeHash(43400), 1.0);
						if (notPlaying)
						{
							// When the owner is enabled, the animation is restricted to the upper
							// body so the lower body stays free.
							Engine.NativeCalls.animFlags flags = Engine.NativeCalls.animFlags.unk2_air;
							if (((PedState)Owner).IsEnabled)
							{
								flags = Engine.NativeCalls.animFlags.upperbody | Engine.NativeCalls.animFlags.secondary;
							}
							if (!IsQueued)
							{
								// The queued variant blends in twice as fast and starts further
								// into the clip.
								Engine.NativeCalls.PlayAnim(approachTarget, GetNativeHash(9852), GetNativeHash(43400), 4.0 * ((PedState)Owner).BlendSpeed, flags, false, 1.0, 0.23302997648716, true);
							}
							else
							{
								Engine.NativeCalls.PlayAnim(approachTarget, GetNativeHash(9852), GetNativeHash(43400), 8.0 * ((PedState)Owner).BlendSpeed, flags, false, 1.0, 0.34802997648716, true);
							}
							return;
						}
						Engine.NativeCalls.SetAnimSpeed(approachTarget, GetNativeHash(9852), GetNativeHash(43400), 0.1 * ((PedState)Owner).AnimSpeed);
						// Advance once the owner is disabled, the owner's animation fires, or 300
						// ms have passed.
						bool advance = !((PedState)Owner).IsEnabled || TryPrepareFlight(Owner) || GetNow().Subtract(approachStart).TotalMilliseconds > 300.0;
						if (!advance)
						{
							return;
						}
						PainLevel = 3;
						ApplyImpulse(approachTarget, Localization.HashLookup.Get(9852), Localization.HashLookup.Get(43400), 0.1 * ((PedState)Owner).AnimSpeed);
						approachStart = GetNow();
					}
					else if (PainLevel == 3)
					{
						if (((PedState)Owner).IsEnabled)
						{
							((PedState)Owner).TryPlayAnim();
						}
						TimeSpan elapsed = GetNow().Subtract(approachStart);
						// Wait scales with the owner's factor, e.g. a factor of 2 gives 500 ms; a
						// queued grab skips the wait.
						bool done = elapsed.TotalMilliseconds > 250.0 * GetSpeedFactor(Owner) || IsQueued;
						if (!done)
						{
							return;
						}
						PainLevel = 4;
						ApplyImpulse(approachTarget, GetNativeHash(9852), GetNativeHash(43400), 1.5 * ((PedState)Owner).AnimSpeed);
					}
					else if (PainLevel == 4)
					{
						if (((PedState)Owner).IsEnabled)
						{
							TryPrepareFlight(Owner);
						}
						// Stage 4 ends once the animation is no longer reported at that phase.
						bool finished = !Engine.NativeCalls.IsPlayingAnim(approachTarget, GetNativeHash(9852), GetNativeHash(43400), 0.34802997648716);
						if (!finished)
						{
							return;
						}
						PainLevel = 5;
						// The blast goes 60 degrees off the target's heading with a slight upward
						// tilt.
						Vector3 blastDirection = ToVector(GetHeading(approachTarget) - 60f);
						blastDirection.Z = 0.1f;
						double damageScale = 1.0;
						int blastDamage = ((ActorData)((PedState)Owner).Config).ComponentC;
						if (IsQueued)
						{
							damageScale = 3.0;
							// Queued hits triple the blast force and raise damage by half,
							// rounded, e.g. 30 becomes 45; checked overflows throw instead of
							// wrapping.
							blastDamage = checked((int)RoundValue(blastDamage * 1.5));
							// Clearing the suspended flag makes a queued hit take the chase branch
							// instead of the basic sound.
							IsSuspended = false;
						}
						if (IsSuspended)
						{
							PlayPunchSound(Owner, TPunchHitSound.basic);
						}
						else if (!IsQueued)
						{
							PlayPunchSound(Owner, TPunchHitSound.medium);
						}
						else
						{
							StartChase(Owner, Target, true);
						}
						TriggerResponse(200);
						((PedState)Owner).ApplyBlastDamage((Entity)Target, blastDirection, 12.0 * damageScale, blastDamage, 1.0, 0.0, 1.0);
						CheckPunchHit(2, 0.06 * ((ActorData)((PedState)Owner).Config).DrainRate, ((Entity)approachTarget).Position);
						lastHitTime = GetNow();
						approachStart = DateAndTime.Now;
					}
					else if (PainLevel == 5)
					{
						if (((PedState)Owner).IsEnabled)
						{
							TryPrepareFlight(Owner);
						}
						// Stage 5 waits until the animation passes a later phase than stage 4.
						bool finished = !Engine.NativeCalls.IsPlayingAnim(approachTarget, GetNativeHash(9852), GetNativeHash(43400), 0.41802997648716);
						if (!finished)
						{
							return;
						}
						PainLevel = 6;
						double speedFactor = 1.0;
						if (IsQueued)
						{
							speedFactor = 0.5;
						}
						// Slows the follow-through to a quarter speed, or an eighth when queued.
						Engine.NativeCalls.SetAnimSpeed(approachTarget, GetNativeHash(9852), GetNativeHash(43400), 0.25 * ((PedState)Owner).AnimSpeed * speedFactor);
						approachStart = GetNow();
					}
					else if (PainLevel == 6)
					{
						if (((PedState)Owner).IsEnabled)
						{
							TryPrepareFlight(Owner);
						}
						int holdTime = 250;
						if (IsQueued)
						{
							holdTime = 500;
						}
						TimeSpan elapsed = GetNow().Subtract(approachStart);
						// Only this exit ends the routine without forcing; every abort path
						// forces.
						if (elapsed.TotalMilliseconds > holdTime)
						{
							SetFlightActive(this, false);
						}
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void Reset(bool force)
				{
					base.Reset(force);
					// Owner cleanup and animation stop run only if a grab was in progress, so
					// repeated resets are harmless.
					if (PainLevel > 0)
					{
						PainLevel = 0;
						ResetStance(Owner);
						ClearTarget(Owner);
						Engine.NativeCalls.StopAnim(approachTarget, GetNativeHash(9852), GetNativeHash(43400), 1.5);
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static DateTime GetNow()
				{
					return Microsoft.VisualBasic.DateAndTime.Now;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool IsPedRagdoll(object o)
				{
					return ((Ped)o).IsRagdoll;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool IsEntityAlive(object o)
				{
					return ((Entity)o).IsAlive;
				}

				/// <summary>
				/// Despite the name, this resets the routine; the flag is passed on as the force
				/// argument.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void SetFlightActive(object o, bool s)
				{
					((FlightStateMachine)o).Reset(s);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static Vector3 GetEntityPosition(object o)
				{
					return ((Entity)o).Position;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static Vector3 SubtractVectors(Vector3 o, Vector3 s)
				{
					return o - s;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static Vector3 NormalizeVector14(Vector3 o)
				{
					return Vector3.Normalize(o);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static Vector3 ScaleVector(Vector3 o, double s)
				{
					return Engine.NativeCalls.Scale(o, s);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static Vector3 MultiplyVector(Vector3 o, float s)
				{
					return o * s;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static Vector3 GetOffsetFromWorld(object o, Vector3 s)
				{
					return ((Entity)o).GetOffsetFromWorldCoords(s);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static object GetNativeHash(int o)
				{
					return Localization.HashLookup.Get(o);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool TryPrepareFlight(object o)
				{
					return ((PedState)o).TryPlayAnim();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void ApplyImpulse(object o, object s, object @as, double by)
				{
					Engine.NativeCalls.SetAnimSpeed(o, s, @as, by);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static double GetSpeedFactor(object o)
				{
					return ((PedState)o).GetScale();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static float GetHeading(object o)
				{
					return ((Entity)o).Heading;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static Vector3 ToVector(double o)
				{
					return Engine.NativeCalls.DirectionFromHeading(o);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static double RoundValue(double o)
				{
					return Math.Round(o);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void PlayPunchSound(object o, TPunchHitSound s)
				{
					((PedState)o).PlayHitSound(s);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void StartChase(object o, object s, bool @as)
				{
					((PedState)o).ApplyHit((Entity)s, @as);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static bool CheckPunchHit(int o, double s, Vector3 @as)
				{
					return Engine.NativeCalls.TriggerImpact(o, s, @as);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void ResetStance(object o)
				{
					((PedState)o).UpdateBlend2();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static void ClearTarget(object o)
				{
					((PedState)o).ApplyEffects();
				}
			}
		}
	}
}
