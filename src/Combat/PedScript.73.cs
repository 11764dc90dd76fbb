#region using directives
using System;
using System.Runtime.CompilerServices;
using Engine;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic;
#endregion

namespace Combat
{
	public partial class PedScript : Script
	{
		private partial class AvoidanceState
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			private bool HasRecentHit()
			{
				DateTime s;
				TimeSpan by;
				bool o;

				s = GetNow();
				by = s.Subtract(lastCheckTime);
				// True for 5000 ms after lastCheckTime.
				return o = ( by.TotalMilliseconds < 5000d );
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private bool IsPathBlocked( Entity o )
			{
				if ( !IsValidTarget( o ) )
				{
					return false;
				}

				if ( HasRecentHit() )
				{
					return false;
				}

				bool isSlowNearby = false;

				// Only checked while o fails the ground probe, is within 30 units of the target
				// and moves slower than 8.
				if ( !NativeCalls.ProbeGround( o, 1d, IntersectOptions.Everything, 0.5 ) )
				{
					Vector3 position = GetPosition( o );

					// close to the target
					if ( position.DistanceTo( GetPosition( ((PedState)Agent).Target ) ) < 30f )
					{
						Vector3 velocity = GetVelocity( ResolveTarget( o ) );
						isSlowNearby = velocity.Length() < 8f;
					}
				}

				if ( !isSlowNearby )
				{
					return false;
				}

				RaycastResult hit = RaycastHit( GetPosition( ((PedState)Agent).Target ), AddVectors( GetPosition( ((PedState)Agent).Target ), MultiplyVector( GetWorldDown(), 30f ) ), IntersectOptions.Everything, ((PedState)Agent).Target );

				if ( !hit.DitHitAnything )
				{
					return false;
				}

				// Aims at 0.5 above the ground under the target, found within 30 units below it.
				// Returns true if the line is clear or ends on the target.
				hit = World.Raycast( GetPosition( o ), AddVectors( hit.HitCoords, MultiplyVector( Vector3.WorldUp, 0.5f ) ), IntersectOptions.Everything, o );

				if ( !hit.DitHitAnything )
				{
					return true;
				}

				return AreEqual( hit.HitEntity, ((PedState)Agent).Target );
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private Entity ResolveTarget( Entity o )
			{
				bool isInVehicle;

				// Falls back to o itself when it is invalid or not in a vehicle.
				if ( IsValidEntity( o ) )
				{
					isInVehicle = IsValidTarget( GetCurrentVehicle( (Ped)o ) );
				}
				else
				{
					isInVehicle = false;
				}

				if ( isInVehicle )
				{
					return (Entity)GetCurrentVehicle( (Ped)o );
				}

				return o;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void UpdateTimers()
			{
				DateTime now = GetNow();
				TimeSpan elapsed = now.Subtract( sprintStartTime );

				// Runs at most once every 500 ms. Timestamps and positions are only refreshed on
				// those calls.
				if ( !( elapsed.TotalMilliseconds > 500d ) )
				{
					return;
				}

				sprintStartTime = GetNow();
				Vector3 targetPosition = GetPosition( ((PedState)Agent).Target );
				bool hasNotMoved = targetPosition.DistanceTo( lastPosition2 ) < 1f;

				if ( hasNotMoved )
				{
					now = DateAndTime.Now;
					elapsed = now.Subtract( lastHitTime );

					// The character counts as stuck once it has moved less than 1 unit per sample
					// for over 1500 ms. It is then reset and sent to its position plus Anchor3.
					if ( elapsed.TotalMilliseconds > 1500d )
					{
						ResetAi( Agent );
						NativeCalls.TaskGoToPosition( ((PedState)Agent).Target, AddVectors( GetPosition( ((PedState)Agent).Target ), ((PedState)Agent).Anchor3 ), false );
						lastPosition2 = ((Entity)((PedState)Agent).Target).Position;
					}
				}
				else
				{
					lastHitTime = GetNow();
				}

				// Always overwrites the sample from line 127, so each tick compares against the
				// latest position.
				lastPosition2 = GetPosition( ((PedState)Agent).Target );
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void ApplyAvoidance( Vector3 o, Entity s )
			{
				UpdateTimers();
				((PedState)Agent).IsEngaged = true;

				Ped ped = (Ped)((PedState)Agent).Target;
				double speedThreshold = 2d;
				Vector3 moveTarget = o;

				// A detour point counts as reached within 1 unit and is then cleared, which hands
				// steering back to the real destination.
				if ( VectorNotEquals( aimPosition, default( Vector3 ) ) && ped.Position.DistanceTo( aimPosition ) < 1f )
				{
					aimPosition = default( Vector3 );
				}

				if ( IsValidTarget( s ) )
				{
					o = GetPosition( s );
					moveTarget = o;
					Vector3 away = NormalizeVector( SubtractVectors( GetPosition( ped ), o ) );
					away.Z = 0f;
					// Aims 1.6 units (2 × 0.8) short of the entity, on the side facing the ped,
					// measured horizontally only.
					o += MultiplyVector( away, (float)speedThreshold ) * 0.8f;
				}

				Vector3 destination = aimPosition;

				if ( VectorEquals( destination, default( Vector3 ) ) )
				{
					destination = o;
				}
				else
				{
					// While a detour point is active the stop threshold is 0, so the character
					// keeps steering until it reaches the detour.
					speedThreshold = 0d;
				}

				bool raise;

				if ( NativeCalls.CheckGroundClearance( ped, -1d ) && destination.Z < 2f )
				{
					raise = true;
				}
				else
				{
					raise = HasRecentHit();
				}

				// A target below Z 1 gets the absolute height 10. Otherwise the destination is
				// lifted 10 above its own height.
				if ( raise )
				{
					if ( GetPosition( ((PedState)Agent).Target ).Z < 1f )
					{
						destination.Z = 10f;
					}
					else
					{
						destination.Z += 10f;
					}
				}

				// speed is 50 × clamp(distance/100, 0.1, 2), so 5 m gives 5, 40 m gives 20 and 300
				// m or more caps at 100.
				Vector3 direction = NormalizeVector( destination - GetPosition( ped ) );
				double distance = GetPosition( ped ).DistanceTo( o );
				double speed = 50d * System.Math.Max( 0.1, MinDouble( 2d, distance / 100d ) );
				((PedState)Agent).Position = NormalizeVector( moveTarget - GetPosition( ped ) );

				if ( distance > speedThreshold )
				{
					// Each call moves the velocity 2.5% of the way toward the goal, and aimSpread
					// scales that goal, so pushes build up gradually instead of snapping.
					desiredVelocity = AddVectors( desiredVelocity, MultiplyVector( SubtractVectors( direction * (float)speed * (float)aimSpread, desiredVelocity ), 0.025f ) );
					ped.Velocity = desiredVelocity;

					// aimSpread climbs 0.1 per moving call and reaches 1 after about ten calls. It
					// drops back to 0 whenever the character stops.
					if ( aimSpread < 1d )
					{
						aimSpread += 0.1;
					}
				}
				else
				{
					desiredVelocity = default( Vector3 );
					SetVelocity( ped, MultiplyVector( GetVelocity( ped ), 0.95f ) );
					aimSpread = 0d;
					aimPosition = default( Vector3 );
				}

				RaycastResult hit = RaycastHit( ped.Position, destination - direction, IntersectOptions.Everything, ped );

				// Avoidance only runs beyond 3 units and when the line toward the destination is
				// blocked.
				if ( !( distance > 3d ) || !hit.DitHitAnything )
				{
					return;
				}

				if ( AreEqual( hit.HitEntity, ((PedState)Agent).DefaultAnchor ) || NativeCalls.IsSameEntity( hit.HitEntity, GroupLeader ) )
				{
					return;
				}

				bool forwardClear = true;
				bool backClear = true;
				bool sideClear = true;
				bool oppositeClear = true;
				bool upClear = true;
				bool downClear = true;

				Vector3 sideDirection = NativeCalls.DirectionFromHeading( GetHeading( ped ) + 90f );
				// The detour starts one direction step short of the hit point. The probes below
				// then shift it up or down, forward or back, and sideways.
				aimPosition = SubtractVectors( hit.HitCoords, direction );
				Vector3 forwardDirection = direction;
				forwardDirection.Z = 0f;

				// forward
				hit = RaycastHit( GetPosition( ped ), AddVectors( GetPosition( ped ), forwardDirection * 2f ), IntersectOptions.Everything, ped );
				// Each probe reaches 2 units and ignores DefaultAnchor and GroupLeader, so hits on
				// them never count as blocking.
				if ( hit.DitHitAnything && !NativeCalls.IsSameEntity( hit.HitEntity, ((PedState)Agent).DefaultAnchor ) && !AreEqual( hit.HitEntity, GroupLeader ) )
				{
					forwardClear = false;
				}

				// backward
				hit = World.Raycast( GetPosition( ped ), AddVectors( GetPosition( ped ), MultiplyVector( forwardDirection, -2f ) ), IntersectOptions.Everything, (Entity)ped );
				if ( hit.DitHitAnything && !AreEqual( hit.HitEntity, ((PedState)Agent).DefaultAnchor ) && !AreEqual( hit.HitEntity, GroupLeader ) )
				{
					backClear = false;
				}

				// side
				hit = RaycastHit( GetPosition( ped ), GetPosition( ped ) + sideDirection * 2f, IntersectOptions.Everything, ped );
				if ( hit.DitHitAnything && !AreEqual( hit.HitEntity, ((PedState)Agent).DefaultAnchor ) && !NativeCalls.IsSameEntity( hit.HitEntity, GroupLeader ) )
				{
					sideClear = false;
				}

				// opposite side
				hit = RaycastHit( GetPosition( ped ), ped.Position + MultiplyVector( sideDirection, -2f ), IntersectOptions.Everything, ped );
				if ( hit.DitHitAnything && !AreEqual( hit.HitEntity, ((PedState)Agent).DefaultAnchor ) && !AreEqual( hit.HitEntity, GroupLeader ) )
				{
					oppositeClear = false;
				}

				// up
				hit = RaycastHit( GetPosition( ped ), AddVectors( ped.Position, MultiplyVector( GetWorldUp(), 2f ) ), IntersectOptions.Everything, ped );
				if ( hit.DitHitAnything && !AreEqual( hit.HitEntity, ((PedState)Agent).DefaultAnchor ) && !NativeCalls.IsSameEntity( hit.HitEntity, GroupLeader ) )
				{
					upClear = false;
				}

				// down
				hit = RaycastHit( GetPosition( ped ), AddVectors( GetPosition( ped ), MultiplyVector( GetWorldUp(), -2f ) ), IntersectOptions.Everything, ped );
				if ( hit.DitHitAnything && !AreEqual( hit.HitEntity, ((PedState)Agent).DefaultAnchor ) && !NativeCalls.IsSameEntity( hit.HitEntity, GroupLeader ) )
				{
					downClear = false;
				}

				// ceiling above the move target
				hit = RaycastHitSimple( moveTarget, AddVectors( moveTarget, GetWorldUp() * 50f ), IntersectOptions.Map );
				if ( hit.DitHitAnything && aimPosition.Z > hit.HitCoords.Z - 1f )
				{
					upClear = false;
				}

				if ( upClear )
				{
					aimPosition = AddVectors( aimPosition, Vector3.WorldUp * 2f );
				}
				else if ( downClear )
				{
					aimPosition = AddVectors( aimPosition, GetWorldUp() * -2f );
				}

				if ( forwardClear )
				{
					aimPosition = AddVectors( aimPosition, MultiplyVector( forwardDirection, 2f ) );
				}
				else if ( backClear )
				{
					aimPosition = aimPosition + MultiplyVector( forwardDirection, -2f );
				}

				// The side shift is +1 × sideDirection but the opposite side is −2 ×, so the two
				// are not symmetric.
				if ( sideClear )
				{
					aimPosition = AddVectors( aimPosition, sideDirection );
				}
				else if ( oppositeClear )
				{
					aimPosition = AddVectors( aimPosition, MultiplyVector( sideDirection, -2f ) );
				}
			}

			/// <summary>
			/// The character's step, run each tick: its state runs, then it takes the squad's choice
			/// of target (else TargetPed), steers to it and, once ApplyAvoidance has brought it to a
			/// stop there, starts an attack, whose phases UpdatePhase runs. An ally with nothing to
			/// fight keeps to GroupLeader; a stationary character keeps its place.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Update()
			{
				PedState agent = (PedState)Agent;
				// A character whose ped is dead does nothing more.
				if ( IsEntityDead( agent.Target ) )
				{
					return;
				}
				agent.UpdateSegments();
				SetHeroFlag( agent.Filter, false );
				object target = ((App.MediaPlayer.Squad.Combatant)agent.Filter).SelectTarget( false );

				// The squad falls back to the character itself, or to an ally's leader; neither is
				// fought, nor a vehicle that carries the leader or one of nearbyPeds.
				if ( !IsValidTarget( target ) || AreEqual( target, agent.Target ) || AreEqual( target, GroupLeader ) || HasSeatOccupant( (Entity)target ) )
				{
					target = TargetPed;
				}

				if ( IsValidTarget( target ) )
				{
					agent.DefaultAnchor = target;
					if ( !agent.IsStationary )
					{
						ApplyAvoidance( GetPosition( target ), (Entity)target );
						// ApplyAvoidance stops the character at the target (aimSpread back to 0); each
						// attack started there is one use of the current one.
						if ( mode == 0 && aimSpread == 0d )
						{
							ResetTimeout();
							attackCounter++;
							mode = 1;
						}
					}
				}
				else if ( IsValidTarget( GroupLeader ) && !agent.IsStationary )
				{
					ApplyAvoidance( GetPosition( GroupLeader ), (Entity)GroupLeader );
				}

				UpdatePhase();
			}
		}
	}
}
