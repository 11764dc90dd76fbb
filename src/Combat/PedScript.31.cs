using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic;

namespace Combat;

public partial class PedScript : Script
{
	private partial class PedState
	{
		/// <summary>
		/// Toggles flight on or off. Guards run in order and most return early; force skips the
		/// ragdoll delay, the ready check, the one-second debounce and the busy and alert checks,
		/// but not the slow-motion, subscription or alive checks.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateFlightState(bool force = false, bool moving = false)
		{
			bool inactive = !IsEnabled && !IsAirborne;
			if (inactive)
			{
				return;
			}
			if (Initialized)
			{
				return;
			}
			if (!IsEntityAlive(Target))
			{
				return;
			}
			if (IsPedRagdoll(Target))
			{
				if (!force)
				{
					// While ragdolled without force, the toggle waits until Counter reaches
					// MaxRagdollTicks; with a limit of 3, the third consecutive ragdoll call
					// proceeds and resets the count.
					Counter = checked(Counter + 1);
					if (Counter < ((ActorData)Config).MaxRagdollTicks)
					{
						return;
					}
					Counter = 0;
				}
			}
			else
			{
				Counter = 0;
			}
			if (!force && IsFlightReady() && !HasTarget2)
			{
				return;
			}
			// A pending slow-motion flag consumes this call: it is cleared and nothing toggles.
			if (IsSlowMotion)
			{
				IsSlowMotion = false;
				return;
			}
			if (!force)
			{
				DateTime now = DateAndTime.Now;
				TimeSpan elapsed = now.Subtract(LastTick2);
				// Debounce: a non-forced toggle within 1000 ms of LastTick2 is ignored.
				if (elapsed.TotalMilliseconds < 1000.0)
				{
					return;
				}
			}
			if (!force && IsBusy)
			{
				ShowNotices();
				return;
			}
			if (!force && IsAlerted)
			{
				// When alerted, only level 4 shows notices; any other level sets a cooldown
				// instead.
				if (Level != 4)
				{
					HasCooldown = true;
				}
				else
				{
					ShowNotices();
				}
				return;
			}
			ShowNotices();
			if (IsSubscriptionPaused(Handle) || IsSubscriptionBound(Handle))
			{
				return;
			}
			// These resets and the detach run before the enable check below, so they apply even
			// when that check returns without toggling.
			Fatigue = 0.5;
			LastTick2 = GetNow();
			Direction = CreateVector(((Entity)Target).Heading);
			((Entity)Target).FreezePosition = false;
			((Entity)Target).Detach();
			Engine.NativeCalls.SetEntityFlags(Target, true, true);
			if (!force && IsEnabled && IsFlightReady())
			{
				return;
			}
			// Starting flight while slower than ForwardSpeed only updates movement and stamps the
			// time, leaving flight off.
			if (moving && !IsEnabled && Blend < ((ActorData)Config).ForwardSpeed)
			{
				UpdateMovement();
				StampUpdateTime();
				return;
			}
			IsEnabled = !IsEnabled;
			if (IsEnabled && HasRagdollExpired())
			{
				IsEnabled = false;
			}
			bool interrupted = IsEnabled && (IsPedGettingUp(Target) || IsPedClimbing(Target) || ((Ped)Target).IsVaulting);
			if (interrupted)
			{
				ClearTasks();
			}
			CanAdvance = false;
			IsPaused2 = false;
			if (IsFlagged)
			{
				IsFlagged = false;
				ApplyIntSetting(Slot);
			}
			Vector3 velocity = GetEntityVelocity(Target);
			// Captured before ApplyPedDefaults, which may change the grounded state.
			bool wasGrounded = IsGrounded;
			ApplyPedDefaults();
			IsPrepared = false;
			LastUpdate2 = DateAndTime.Now;
			if (!IsEnabled)
			{
				ReleaseThrusters();
				IsPrepared = true;
				IsNotOnSurface = !IsPedRagdoll(Target);
				ApplyPoseAnimations();
				return;
			}
			ReleaseThrusters();
			bool shake = !IsFlightReady() && !wasGrounded;
			if (shake)
			{
				UpdateShake();
				Distance3 = 0.0;
				BlendAmount = 0.0;
				Height = 0.0;
				Direction3 = 1;
				FallHeight = 0.0;
			}
			else
			{
				// Only horizontal speed is carried into Distance3; vertical speed goes to Height.
				velocity.Z = 0f;
				bool keepMomentum = !IsFlightReady() && moving;
				if (keepMomentum)
				{
					Distance3 = velocity.Length();
					Height = GetEntityVelocity(Target).Z;
				}
				BlendAmount = 0.0;
				Direction3 = 1;
			}
			if (IsPedRagdoll(Target))
			{
				ClearTasks();
			}
		}

		/// <summary>
		/// Per-frame update. A previous frame under 100 ms ago selects the primary outfit,
		/// otherwise the secondary one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateTimers()
		{
			DateTime now = GetNow();
			TimeSpan timeSpan = now.Subtract(PreviousTime);
			bool flag = timeSpan.TotalMilliseconds < 100.0;
			if (flag)
			{
				ApplyDrawable();
			}
			else
			{
				ApplySecondaryDrawable();
			}
			if (!IsCollided)
			{
				// Each input flag stays true for 200 ms after its last timestamp; a collision
				// clears all of them for one frame.
				CanAct = GetNow().Subtract(LastPitchTime).TotalMilliseconds < 200.0;
				IsIdle = GetNow().Subtract(LastRollTime).TotalMilliseconds < 200.0;
				IsLocked = GetNow().Subtract(LastYawTime).TotalMilliseconds < 200.0;
				HasCover = GetNow().Subtract(LastBrakeTime).TotalMilliseconds < 200.0;
				HasContact = GetNow().Subtract(LastThrustTime).TotalMilliseconds < 200.0;
				IsAiming = GetNow().Subtract(LastLiftTime).TotalMilliseconds < 200.0;
			}
			else
			{
				IsCollided = false;
				CanAct = false;
				IsIdle = false;
				IsLocked = false;
				HasCover = false;
				HasContact = false;
				IsAiming = false;
			}
			if (!IsAirborne)
			{
				IsPending = false;
				if (IsEnabled)
				{
					UpdateFlightState(false, false);
				}
				return;
			}
			// Flying below ForwardSpeed toggles flight through UpdateFlightState.
			bool restart = IsEnabled && Blend < ((ActorData)Config).ForwardSpeed;
			if (restart)
			{
				UpdateFlightState(false, false);
				StampUpdateTime();
				return;
			}
			bool pending = IsPending && !IsFlightReady();
			if (pending)
			{
				UpdateFlightState(false, false);
				if (IsEnabled)
				{
					IsPending = false;
				}
			}
			if (!IsSubscriptionActive(Handle))
			{
				if (IsIdle || CanAct || IsLocked || HasCover || FallHeight > 10.0 || WasPolledRecently())
				{
					((App.Grabbing.AttachmentController)Handle).IsMirrored = true;
				}
			}
			if (FlightState == TForcedFlightState.fast)
			{
				Update();
				CanAdvance = true;
			}
			else if (FlightState == TForcedFlightState.hyper)
			{
				Mode = 2;
				LastSampleTime = GetNow();
				CanAdvance = true;
			}
			if (!IsEnabled)
			{
				Drift = GetEntityVelocity(Target);
				return;
			}
			LastCheckTime = GetNow();
			now = GetNow();
			TimeSpan timeSpan2 = now.Subtract(LastStateTime);
			// The state machine runs at most once per 200 ms after LastStateTime, and never in the
			// fast or hyper states.
			bool flag2 = timeSpan2.TotalMilliseconds < 200.0;
			if (flag2)
			{
				return;
			}
			if (FlightState != TForcedFlightState.fast && FlightState != TForcedFlightState.hyper)
			{
				RunFlightStateMachine();
				UpdateBehaviour2();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyDrawable()
		{
			ActorData data = (ActorData)Config;
			// The value -1 marks no variant; IsDrawableApplied keeps the swap from being reapplied
			// every frame.
			if (data.HandsVariant != (Engine.NativeCalls.pedDrawableID)(-1) && !IsDrawableApplied)
			{
				IsDrawableApplied = true;
				checked
				{
					// checked makes the short casts throw on out-of-range variant values rather
					// than wrap.
					Engine.NativeCalls.SetComponentVariation(Target, data.HandsVariant, (short)(int)data.FeetVariant, (short)(int)data.HairVariant, 0);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplySecondaryDrawable()
		{
			ActorData data = (ActorData)Config;
			if (data.HeadVariant != (Engine.NativeCalls.pedDrawableID)(-1) && IsDrawableApplied)
			{
				IsDrawableApplied = false;
				checked
				{
					Engine.NativeCalls.SetComponentVariation(Target, data.HeadVariant, (short)(int)data.TorsoVariant, (short)(int)data.LegsVariant, 0);
				}
			}
		}
	}
}
