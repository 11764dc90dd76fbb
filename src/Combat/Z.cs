namespace Combat {
	
	public partial class PedScript : GTA.Script {
	
	private partial class PedState {

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool UpdateTargeting(GTA.Math.Vector3 destination, short cruiseRadius = 80, double growthScale = 1, bool playAnimation = true)
		{
			if (IsPedInVehicle(Target)) {
				ClearTasks();
			}
			// Per-call state is reset when IsInitialized is set or more than 500 ms passed since
			// BaseTime, which only the non-paused path below refreshes, so a gap between calls
			// starts a new approach.
			bool restart = IsInitialized || (Microsoft.VisualBasic.DateAndTime.Now - BaseTime).TotalMilliseconds > 500d;
			if (restart) {
				IsInitialized = false;
				LastPosition3 = default(GTA.Math.Vector3);
				if (destination.DistanceTo(((GTA.Entity)Target).Position) > 1f) {
					ApplyEffects(null, 20, true, 0.45);
				}
				ReferenceTime = GetNow();
				PreviousTime2 = GetNow();
			}
			if (IsAirborne && !IsEnabled && Engine.NativeCalls.eli(Target, 2d, GTA.IntersectOptions.Map, 0.5) && !CheckSlide()) {
				ClearEntityList(NearbyEntities2);
				return false;
			}
			if (IsPedVaulting(Target) || IsPedClimbing(Target)) {
				if (!CheckSlide()) {
					return true;
				}
				ClearTasks();
			}
			if (!IsPaused) {
				SetAlwaysKeepTask(Target, true);
				System.DateTime now = GetNow();
				if ((now - HoldTime).TotalMilliseconds > 500d) {
					HoldTime = GetNow();
					RunPedTo(GetPedTask(Target), destination, false, 2000);
				}
				now = GetNow();
				// After 3000 ms since ReferenceTime the approach is abandoned and false is
				// returned on both paths.
				if ((now - ReferenceTime).TotalMilliseconds > 3000d) {
					ClearAllTasks(GetPedTask(Target));
					UpdateBlend2();
					NearbyEntities2.Clear();
					return false;
				}
				return true;
			}

			BaseTime = GetNow();
			double moved = 2d;
			if ((GetNow() - ReferenceTime).TotalMilliseconds > 500d) {
				// A zero vector marks LastPosition3 as unset, so a character standing exactly at
				// the origin is sampled again.
				if (AreVectorsEqual(LastPosition3, default(GTA.Math.Vector3))) {
					LastPosition3 = GetEntityPosition(Target);
				}
				if (IsAirborne && (GetNow() - ActionTime).TotalMilliseconds > 500d) {
					ActionTime = GetNow();
					moved = GetEntityPosition(Target).DistanceTo(LastPosition3);
					// Limit of -1 means no speed cap; only then does standing still for 1500 ms
					// while moving under 1 unit per sample end the approach.
					if (Limit == -1d && moved < 1d) {
						if ((GetNow() - PreviousTime2).TotalMilliseconds > 1500d) {
							Cleanup();
							Engine.NativeCalls.eru(Target, AddVectors(GetEntityPosition(Target), Anchor3), false);
							NearbyEntities2.Clear();
							LastPosition3 = ((GTA.Entity)Target).Position;
							return false;
						}
					} else {
						PreviousTime2 = GetNow();
					}
					LastPosition3 = GetEntityPosition(Target);
				}
			}
			if ((GetNow() - ReferenceTime).TotalMilliseconds > 3000d) {
				UpdateBlend2();
				NearbyEntities2.Clear();
				return false;
			}
			if (IsEnabled && !CheckSlide()) {
				LastPosition = NormalizeVector(SubtractVectors(destination, GetEntityPosition(Target)));
				BrakeInput = ((PedScript.ActorData)Config).HeadTilt;
				return true;
			}
			if (CheckSlide()) {
				CanAdvance = true;
				IsEngaged = true;
				IsSuspended = true;
			}
			bool boosting = IsDisabled2;
			if (!IsAirborne || !CheckSlide()) {
				GTA.Math.Vector3 ground = Engine.NativeCalls.edr(AddVectors(destination, GetWorldUp()));
				// The target is more than 2 units above the sampled ground, so it is either
				// treated as a steep boost or lowered to 0.5 above the ground.
				if (destination.Z - ground.Z > 2f) {
					if (!(Threshold > 0d)) {
						UpdateBlend2();
						NearbyEntities2.Clear();
						return false;
					}
					double distance = GetEntityPosition(Target).DistanceTo(destination);
					double flatDistance = ((GTA.Entity)Target).Position.DistanceTo2D(destination);
					// Boost only when the horizontal distance is under 70% of the straight
					// distance and within Threshold. For example, 10 straight and 6 flat gives 6 <
					// 7, so it boosts.
					if (!(flatDistance >= distance * 0.7) && distance < Threshold) {
						boosting = true;
						if (!IsDisabled2) {
							IsDisabled2 = true;
							if (IsReady && (GetNow() - LastCheck).TotalMilliseconds > 1000d) {
								ApplyEffects(null, 20, true, 0.65);
							}
						}
					} else {
						destination = AddVectors(ground, GetWorldUp() * 0.5f);
					}
				}
			}

			GTA.Math.Vector3 direction = NormalizeVector(SubtractVectors(destination, GetEntityPosition(Target)));
			if (!CheckSlide()) {
				UpdateHeading(direction, false, 3.5);
			} else {
				GTA.Math.Vector3 offset = AddVectors(ScaleVector(direction, 0d), new GTA.Math.Vector3(-30f, -5f, -20f));
				Engine.NativeCalls.epf(Target, offset, 2, true);
				Offset2 = offset;
			}
			if (playAnimation) {
				if (boosting) {
					TryPlayAnimation(true, 2d);
				} else {
					TryPlayAnimation(false, 1d);
				}
			}
			GTA.Math.Vector3 heading = direction;
			if (!CheckSlide()) {
				GTA.RaycastResult hit = GTA.World.Raycast(GetEntityPosition(Target), AddVectors(OffsetInWorld(Target, ScaleVector(GetRelativeFront(), 2f)), ScaleVector(GetWorldDown(), 3f)), GTA.IntersectOptions.Map);
				if (hit.DitHitAnything && !IsPedRagdoll(Target)) {
					heading.Z = (float)((GetEntityPosition(Target).Z - 0.9 - hit.HitCoords.Z) * -1d);
				}
			}
			// This eases Height2 10% of the way toward the new slope each call. For example, 0
			// toward 1 gives 0.1, then 0.19.
			Height2 += (heading.Z - Height2) * 0.1;
			heading.Z = (float)Height2;

			if (Radius == 0d) {
				Radius = System.Math.Max(10f, GetEntityVelocity(Target).Length());
				if (IsArmed) {
					Radius = MinDouble(50d, Radius);
				}
			}
			double speed = Radius;
			double targetRadius = cruiseRadius;
			// Accumulator2 is a one-shot override of cruiseRadius and is cleared once read.
			if (Accumulator2 != 0d) {
				targetRadius = Accumulator2;
				Accumulator2 = 0d;
			}
			// Within 10 units the goal radius doubles and Radius eases toward it, scaled by Rate.
			if (GetEntityPosition(Target).DistanceTo(destination) < 10f) {
				targetRadius *= 2d;
				Radius += (targetRadius - Radius) * 0.1 * Rate;
			}
			double multiplier = 1d;
			if (CheckSlide()) {
				multiplier = 5d;
				LastSpawnTime = GetNow();
			}
			// Reach is the heading length times at least 5, times 5 while sliding. For example, a
			// unit heading with speed 20 gives 20, or 100 while sliding.
			GTA.Math.Vector3 reach = ScaleVector(ScaleVector(heading, (float)System.Math.Max(5d, speed)), (float)multiplier);
			if (boosting) {
				reach = NormalizeVector(reach) * (float)MaxDouble(Gain, reach.Length());
			}
			// Velocity grows with the remaining offset times Radius and is then clamped to the
			// reach length.
			GTA.Math.Vector3 velocity = ScaleVector(destination - GetEntityPosition(Target), (float)Radius);
			if (velocity.Length() > reach.Length()) {
				velocity = ScaleVector(NormalizeVector(velocity), reach.Length());
			}
			// When stalled, for the next 700 ms the velocity becomes 3 up minus the unit
			// direction, lifting the character and pulling it back.
			bool stalled = (Microsoft.VisualBasic.DateAndTime.Now - PreviousTime2).TotalMilliseconds > 300d && moved < 1d && GetEntityVelocity(Target).Length() < 30f;
			if (stalled) {
				StopTime = Microsoft.VisualBasic.DateAndTime.Now;
			}
			if ((GetNow() - StopTime).TotalMilliseconds < 700d) {
				velocity = SubtractVectors(ScaleVector(GTA.Math.Vector3.WorldUp, 3f), NormalizeVector(velocity));
			}
			velocity = ScaleVector(velocity, (float)GetImpulse());
			ApplyPushForce(velocity.Length() * 1.1, false);
			// The cap is applied after the push force, so the force uses the uncapped length times
			// 1.1.
			if (Limit > -1d) {
				velocity = NormalizeVector(velocity) * (float)MinDouble(Limit, velocity.Length());
			}
			((GTA.Entity)Target).Velocity = velocity;
			if (Radius < targetRadius) {
				Radius += 0.4 * growthScale * Rate;
			}
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool IsWithinRange(GTA.Entity other, double range = 2)
		{
			if (!Engine.NativeCalls.ecz(other)) {
				return false;
			}
			// Touching counts as in range whatever the distance.
			if (IsEntityTouching(Target, other)) {
				return true;
			}
			return GetEntityPosition(Target).DistanceTo(other.Position) < range;
		}
	}
}
}
