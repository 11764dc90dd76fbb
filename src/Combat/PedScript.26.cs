using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using NAudio.Wave;
using GTA;
using GTA.Math;
using GTA.Native;
using Engine;
using Localization;

namespace Combat
{
	public partial class PedScript : Script
	{
		private partial class PedState
		{
			/// <summary>
			/// Spawns the looped jet effects while the 200 ms window after LastResetTime is open or
			/// Level is 4, and releases them once neither holds.
			/// </summary>
			private void SpawnEffects()
			{
				if (this.CurrentSpeed >= 200.0)
				{
					PedState.SetPedWetnessHeight(this.Target, -1f);
				}

				TimeSpan elapsed = PedState.GetNow().Subtract(this.LastResetTime);
				// Level 4 keeps effects coming even after the 200 ms window since LastResetTime
				// has passed.
				bool active = elapsed.TotalMilliseconds < 200.0 || this.Level == 4;

				if (active)
				{
					this.WasTriggered = true;
					// Effects are re-spawned at most once every 500 ms; calls in between return
					// without adding anything.
					elapsed = DateAndTime.Now.Subtract(this.LastSpawnTime);
					if (elapsed.TotalMilliseconds <= 500.0)
					{
						return;
					}

					this.LastSpawnTime = PedState.GetNow();
					// Scale is speed over 400, capped at 2. At speed 300 it is 0.75, so size = 0.1
					// + 0.05 * (1 - 0.375) = 0.13125; at speed 800 or more size falls to 0.1.
					double scale = PedState.MinDouble(2.0, this.CurrentSpeed / 400.0);
					double size = 0.1 + 0.05 * (1.0 - scale / 2.0);

					// The speed-scaled set on these four bones appears only above speed 200, where
					// scale exceeds 0.5.
					if (scale > 0.5)
					{
						this.SpawnedEffects.Add(NativeCalls.StartEffectOnBone(this.Target, 57005, PedState.LookupValue(47424), PedState.LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), scale * this.BlendWeight, size, -1, null, -1.0, -1.0, true));
						this.SpawnedEffects.Add(NativeCalls.StartEffectOnBone(this.Target, 18905, PedState.LookupValue(47424), PedState.LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), scale * this.BlendWeight, size, -1, null, -1.0, -1.0, true));
						this.SpawnedEffects.Add(NativeCalls.StartEffectOnBone(this.Target, 52301, HashLookup.Resolve(47424), PedState.LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), scale * this.BlendWeight, size, -1, null, -1.0, -1.0, true));
						this.SpawnedEffects.Add(NativeCalls.StartEffectOnBone(this.Target, 14201, HashLookup.Resolve(47424), PedState.LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), scale * this.BlendWeight, size, -1, null, -1.0, -1.0, true));
					}

					// The fixed small set below is added on every spawn, whatever the speed.
					scale = 0.15;
					size = 0.2;
					this.SpawnedEffects.Add(NativeCalls.StartEffectOnBone(this.Target, 57005, HashLookup.Resolve(47424), PedState.LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), scale * this.BlendWeight, size, -1, null, -1.0, -1.0, true));
					this.SpawnedEffects.Add(NativeCalls.StartEffectOnBone(this.Target, 18905, PedState.LookupValue(47424), PedState.LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), scale * this.BlendWeight, size, -1, null, -1.0, -1.0, true));
					this.SpawnedEffects.Add(NativeCalls.StartEffectOnBone(this.Target, 52301, PedState.LookupValue(47424), PedState.LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), scale * this.BlendWeight, size, -1, null, -1.0, -1.0, true));
					this.SpawnedEffects.Add(NativeCalls.StartEffectOnBone(this.Target, 14201, HashLookup.Resolve(47424), PedState.LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), scale * this.BlendWeight, size, -1, null, -1.0, -1.0, true));

					// The three extra bones get effects only while IsEnabled is false.
					if (!this.IsEnabled)
					{
						this.SpawnedEffects.Add(NativeCalls.StartEffectOnBone(this.Target, 31086, PedState.LookupValue(47424), PedState.LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), scale * this.BlendWeight, size, -1, null, -1.0, -1.0, true));
						this.SpawnedEffects.Add(NativeCalls.StartEffectOnBone(this.Target, 45509, PedState.LookupValue(47424), PedState.LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), scale * this.BlendWeight, size, -1, null, -1.0, -1.0, true));
						this.SpawnedEffects.Add(NativeCalls.StartEffectOnBone(this.Target, 40269, PedState.LookupValue(47424), HashLookup.Resolve(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), scale * this.BlendWeight, size, -1, null, -1.0, -1.0, true));
					}

					// Every handle in the list is refreshed, including ones added on earlier
					// spawns.
					foreach (int effect in this.SpawnedEffects)
					{
						NativeCalls.RefreshEffect(effect, this.Target, 1000, -1.0, -1.0, true);
					}

					// BlendWeight applies only to the spawn just done; later spawns use the full
					// weight of 1.
					if (this.BlendWeight != 1.0)
					{
						this.BlendWeight = 1.0;
					}
				}
				else if (this.WasTriggered)
				{
					this.WasTriggered = false;
					// Moving LastSpawnTime an hour back makes sure the next activation passes the
					// 500 ms throttle at once.
					this.LastSpawnTime = PedState.GetNow().Subtract(new TimeSpan(1, 0, 0));
					if (PedState.GetIntListCount(this.SpawnedEffects) > 0)
					{
						foreach (int effect in this.SpawnedEffects)
						{
							PedState.SetGlobalMode(effect);
						}
						PedState.ClearIntList(this.SpawnedEffects);
					}
				}
			}

			private bool CheckElapsed(int milliseconds)
			{
				// A positive argument asks whether no more than that many milliseconds have passed
				// since LastCheckTime; zero or less just returns IsEnabled.
				if (milliseconds > 0)
				{
					return PedState.GetNow().Subtract(this.LastCheckTime).TotalMilliseconds <= milliseconds;
				}
				return this.IsEnabled;
			}

			public void UpdateState(bool release)
			{
				if (!this.IsAirborne)
				{
					this.ShowNotices();
					return;
				}

				if (this.Mode > 0)
				{
					this.LastSampleTime = PedState.GetNow();
					return;
				}

				if (!release && this.Blend < ((ActorData) this.Config).ForwardSpeed)
				{
					this.StampUpdateTime();
					return;
				}

				if (this.IsPoseHigh())
				{
					this.Distance2 += 1.0;
				}

				if (this.IsSlowMotion)
				{
					if (!release)
					{
						return;
					}
					this.IsSlowMotion = false;
				}

				if (this.IsActive2)
				{
					return;
				}

				// Presses within 500 ms of bar are ignored.
				if (PedState.GetNow().Subtract(this.bar).TotalMilliseconds < 500.0)
				{
					return;
				}

				if (this.IsFlightReady() && !this.HasTarget2)
				{
					return;
				}

				// A fresh start needs no current target and zero Charges.
				if (!this.HasTarget2 && this.Charges == 0)
				{
					this.LastCheckTime2 = DateAndTime.Now;
					this.IsQueued = true;
					this.HasTarget2 = true;
					this.IsAlerted = false;
					this.IsBusy = false;
					this.IsCleanupNeeded = release;
					this.IsAirborne2 = false;
					this.IsLoaded = false;
					this.ShouldPlay = this.IsEnabled && !this.IsCleanupNeeded;
					this.IsReady2 = this.ShouldPlay && this.Level > 0;
					this.Distance2 = PedState.GetEntityVelocity(this.Target).Length();
					this.IsInverted = !release;
					this.Level = 1;
					this.ReleaseThrusters();
					if (release)
					{
						// On release, LastUpdateTime is set 200 seconds back so any timer measured
						// from it counts as long expired.
						this.LastUpdateTime = PedState.GetNow().Subtract(new TimeSpan(0, 0, 0, 200));
					}
					else
					{
						this.LastUpdateTime = PedState.GetNow();
					}
					this.PressStart = PedState.GetNow();
				}
				else if (this.Level == 4 && this.IsEnabled && !release)
				{
					this.Level = 1;
					this.ShouldPlay = true;
					this.IsReady2 = true;
					this.HasCooldown = false;
					this.LastUpdateTime = PedState.GetNow();
					this.PressStart = DateAndTime.Now;
				}
			}

			public bool IsBelowHeight()
			{
				// With no height limit set this always reports false.
				if (PedScript.HasHeightLimit)
				{
					return this.Position.Z < PedScript.HeightLimit;
				}
				return false;
			}
		}
	}
}
