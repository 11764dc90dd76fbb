using System;
using System.Runtime.CompilerServices;
using Engine;
using GTA;
using GTA.Math;
using Localization;
using Microsoft.VisualBasic.CompilerServices;

namespace Combat
{
    // The flight class that is always executed
    public partial class PedScript : Script
    {
        // The specific flight state object of a flying pilot ped
        private partial class PedState
        {
            /// <summary>
            /// One more tick of the flight animations of the pilot
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void RunFlightStateMachine()
            {
                // Local variables
                short pose;
                bool flying;

                // A ragdolled pilot gets no pose changes this tick.
                if (IsPedRagdoll(this.Target))
                {
                    return;
                }

                HandleRagdoll();
                this.IsPaused2 = false;

                // IsPending2 remembers that flight was ready, so the body pose is stopped once, on
                // the first tick it no longer is.
                if (IsFlightReady())
                {
                    this.IsPending2 = true;
                }
                else if (this.IsPending2)
                {
                    this.IsPending2 = false;
                    NativeCalls.StopAnimation(this.Target, this.SourceBone, this.TargetBone, 5d);
                }

                // While the pilot may advance, or holds charges while airborne, the flight poses
                // are left alone and only the effects play.
                if (this.CanAdvance || (this.Charges > 0 && this.IsAirborne2))
                {
                    this.CanAdvance = false;
                    PlayEffects(2d);
                    return;
                }

                // Defaults for the case of no pose; the branches below overwrite what their pose
                // needs.
                this.LengthSetting = IntToString(1);
                this.Scale = 1d;
                this.TargetOffset = 0.369;
                this.Tolerance = 0.002;
                this.Threshold3 = 0.002;
                this.Rate2 = 0.00035;
                this.BlendWeight2 = 0.5;
                pose = 0;

                // A slot of -1 means none has been requested yet.
                if (this.Slot == -1)
                {
                    NativeCalls.RequestSlot(ref this.Slot);
                }

                // Slow flight is kept for 1500 ms after it last began, so short drops below the
                // fall height do not flip the pose back and forth.
                flying = this.FallHeight > this.MaxSpeed
                    || this.CanAct
                    || GetNow().Subtract(this.StartTime3).TotalMilliseconds < 1500d
                    || this.FlightState == TForcedFlightState.slow;

                if (flying)
                {
                    // StartTime3 is set only on the tick slow flight begins, which starts the 1500
                    // ms hold.
                    if (!this.IsInterrupted)
                    {
                        this.StartTime3 = GetNow();
                    }

                    this.IsInterrupted = true;
                    pose = 1;
                    this.TargetBone = LookupValue(48924);
                    this.SourceBone = HashLookup.GetString(9260);
                    this.TargetOffset = -1d;
                    this.FromBone = HashLookup.GetString(48980);
                    this.ToBone = HashLookup.GetString(8462);
                    this.Blend2 = 0.328682167232037;

                    // Slow flight pose
                    switch (((ActorData)this.Config).SlowFlightPose)
                    {
                        // The default slow pose keeps the values set just above, with pose code 1.
                        case ActorData.TSlowFlightPose.default_pose:
                            break;
                        case ActorData.TSlowFlightPose.crossed_arms:
                            {
                                pose = 11;
                                this.FromBone = LookupValue(48912);
                                this.ToBone = LookupValue(11388);
                                this.Blend2 = 0.945388922691345;
                                break;
                            }
                        case ActorData.TSlowFlightPose.arm_on_belly_side:
                            {
                                pose = 12;
                                this.FromBone = LookupValue(48912);
                                this.ToBone = LookupValue(11324);
                                this.Blend2 = 0.797912726402283;
                                break;
                            }
                    }
                }
                else
                {
                    pose = 2;
                    this.IsInterrupted = false;
                    this.TargetBone = LookupValue(48956);
                    this.SourceBone = LookupValue(9260);
                    this.TargetOffset = 0.217995514273644;
                    this.Tolerance = 0.001;
                    this.Threshold3 = -0.001;
                    this.FromBone = LookupValue(46356);
                    this.ToBone = LookupValue(49016);
                    this.Blend2 = 0.02;

                    // Idle flight pose
                    switch (((ActorData)this.Config).IdleFlightPose)
                    {
                        case ActorData.TIdleFlightPose.default_pose:
                            {
                                pose = 21;
                                this.FromBone = HashLookup.GetString(48896);
                                this.ToBone = LookupValue(8134);
                                this.Blend2 = 0.5;
                                this.TargetBone = HashLookup.GetString(47262);
                                this.SourceBone = LookupValue(8232);
                                this.TargetOffset = 0.49213250875473;
                                this.Tolerance = 0.01;
                                this.Threshold3 = -0.01;
                                this.Rate2 = 0.00015;
                                break;
                            }
                        // This choice keeps the plain idle values set above, with pose code 2.
                        case ActorData.TIdleFlightPose.default_pose2:
                            break;
                        case ActorData.TIdleFlightPose.crossed_arms:
                            {
                                pose = 22;
                                this.FromBone = LookupValue(48912);
                                this.ToBone = LookupValue(11388);
                                this.Blend2 = 0.945388922691345;
                                this.TargetBone = LookupValue(47262);
                                this.SourceBone = LookupValue(8232);
                                this.TargetOffset = 0.49213250875473;
                                this.Tolerance = 0.01;
                                this.Threshold3 = -0.01;
                                this.Rate2 = 0.00015;
                                break;
                            }
                        case ActorData.TIdleFlightPose.arm_on_belly_side:
                            {
                                pose = 23;
                                this.FromBone = LookupValue(48912);
                                this.ToBone = LookupValue(11324);
                                this.Blend2 = 0.797912726402283;
                                this.TargetBone = HashLookup.GetString(47262);
                                this.SourceBone = LookupValue(8232);
                                this.TargetOffset = 0.49213250875473;
                                this.Tolerance = 0.01;
                                this.Threshold3 = -0.01;
                                this.Rate2 = 0.00015;
                                break;
                            }
                    }
                }

                if (this.IsFlagged)
                {
                    this.IsFlagged = false;
                    ApplyIntSetting(this.Slot);
                }

                // An attack clears the arm pose for this tick, so only the body pose is driven.
                if (this.IsAttacking)
                {
                    this.IsAttacking = false;
                    this.FromBone = "";
                }

                // A new pose starts from the beginning
                if (this.Phase2 != pose)
                {
                    this.CurrentOffset = this.TargetOffset;
                    if (this.CurrentOffset <= 0d)
                    {
                        this.CurrentOffset = 0d;
                    }

                    this.Progress = 0d;
                }

                // The checked cast throws if a pose code ever leaves the byte range 0 to 255; the
                // codes in use run from 0 to 23.
                this.Phase2 = checked((byte)pose);

                // If the arm pose has dropped out while the body pose still plays, the body pose
                // is stopped first so both restart together on later ticks.
                if (CompareStrings(this.FromBone, "", false) != 0
                    && !NativeCalls.IsPlayingAnimation(this.Target, this.ToBone, this.FromBone, 1d)
                    && NativeCalls.IsPlayingAnimation(this.Target, this.SourceBone, this.TargetBone, 1d))
                {
                    NativeCalls.StopAnimation(this.Target, this.SourceBone, this.TargetBone, 2d);
                }

                // The body pose only starts when no arm pose is named or the arm pose is already
                // running; while the arm pose starts, the tick returns before the body pose is
                // touched.
                if (Operators.CompareString((string)this.FromBone, "", false) != 0
                    && !NativeCalls.IsPlayingAnimation(this.Target, this.ToBone, this.FromBone, 1d))
                {
                    // The arm layer loops on the upper body as a secondary task so the body pose
                    // under it keeps playing; the stored length times Multiplier2 gives its play
                    // value, and Multiplier2 is put back to 1 only on a later tick once the arm
                    // pose runs.
                    NativeCalls.PlayAnimation(this.Target, this.ToBone, this.FromBone, Conversions.ToDouble((string)this.LengthSetting) * this.Multiplier2, NativeCalls.animFlags.Loop | NativeCalls.animFlags.UpperBody | NativeCalls.animFlags.Secondary, false, 1d, this.Blend2, true);
                    this.NeedsReset = true;
                    return;
                }

                this.Multiplier2 = 1d;

                if (CompareStrings(this.FromBone, "", false) != 0)
                {
                    NativeCalls.SetAnimationSpeed(this.Target, this.ToBone, this.FromBone, 0.01);
                    ApplyWeightedEffect(this.Target, this.ToBone, this.FromBone, this.Blend2);
                    this.NeedsReset = true;
                    // The arm blend drifts by 0.0001 a tick and turns down once it passes 0.2; a
                    // pose whose blend starts above 0.2, such as 0.945, walks down to 0 and then
                    // sways between 0 and about 0.2.
                    this.Blend2 += this.Step * 0.0001;

                    if (this.Blend2 > 0.2)
                    {
                        this.Step = -1;
                    }
                    else if (this.Blend2 < 0d)
                    {
                        this.Blend2 = 0d;
                        this.Step = 1;
                    }
                }

                // Starting the body pose ends the tick; the offset and sway are applied from the
                // next tick on.
                if (!NativeCalls.IsPlayingAnimation(this.Target, this.SourceBone, this.TargetBone, 1d))
                {
                    NativeCalls.PlayAnimation(this.Target, this.SourceBone, this.TargetBone, this.Scale, NativeCalls.animFlags.Loop | NativeCalls.animFlags.NotInterruptable, true, 1d, MaxDouble(0d, this.CurrentOffset), true);
                    return;
                }

                // A pose with a non-negative TargetOffset is held at its start offset plus the
                // sway; a negative offset marks the slow pose, which is weighted instead.
                if (this.TargetOffset >= 0d)
                {
                    ScheduleEffect(this.Target, this.SourceBone, this.TargetBone, this.CurrentOffset + this.Progress);
                }
                else
                {
                    ApplyEffect(this.Target, this.SourceBone, this.TargetBone, this.BlendWeight2);
                }

                // Swing back and forth within the tolerance
                if (this.Tolerance > 0d)
                {
                    this.Progress += this.Rate2 * this.Direction3;

                    if (this.Progress > this.Tolerance)
                    {
                        this.Direction3 = -1;
                    }
                    else if (this.Progress < this.Threshold3)
                    {
                        this.Direction3 = 1;
                    }
                }
            }

            /// <summary>
            /// One more tick for the pilot
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void Update()
            {
                // IsReset marks that a flight tick ran, so FinishTransition plays the impact
                // effects once afterwards.
                this.IsReset = true;
                RunFlightStateMachine();
            }

            /// <summary>
            /// Ends a pending transition
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void FinishTransition()
            {
                // Effects play only once after flight ticks, since IsReset is cleared here.
                if (this.IsReset)
                {
                    this.IsReset = false;
                    PlayImpactEffects(1d);
                }
            }

            /// <summary>
            /// Stops all flight pose animations of the pilot
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ApplyPoseAnimations()
            {
                // Multiplier2 is put back to 1 so the next arm pose starts at its plain play
                // value.
                this.Multiplier2 = 1d;
                NativeCalls.StopAnimation(this.Target, LookupValue(49070), LookupValue(48956), 10d);
                NativeCalls.StopAnimation(this.Target, LookupValue(9260), LookupValue(48924), 10d);
                NativeCalls.StopAnimation(this.Target, HashLookup.GetString(8516), LookupValue(46316), 1.5);
                NativeCalls.StopAnimation(this.Target, LookupValue(49134), LookupValue(49156), 1.5);
                NativeCalls.StopAnimation(this.Target, this.SourceBone, this.TargetBone, 10d);
                NativeCalls.StopAnimation(this.Target, LookupValue(8232), LookupValue(47262), 1.5);
                NativeCalls.StopAnimation(this.Target, LookupValue(8104), LookupValue(47798), 1.5);
                NativeCalls.StopAnimation(this.Target, LookupValue(47900), LookupValue(47848), 10d);
                NativeCalls.StopAnimation(this.Target, LookupValue(8072), LookupValue(47944), 10d);
                NativeCalls.StopAnimation(this.Target, LookupValue(8104), LookupValue(48002), 1.5);
                NativeCalls.StopAnimation(this.Target, LookupValue(8072), LookupValue(48002), 1.5);
                PlayEffects(2d);
            }

            /// <summary>
            /// Is the pilot ready to fly?
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool IsFlightReady()
            {
                // Any one of these conditions keeps flight ready.
                return HasPendingBindings()
                    || CanActivate()
                    || IsPoseLow()
                    || IsPoseHigh()
                    || this.Charges > 0
                    || this.Mode > 0
                    || IsSubscriptionPaused(this.Handle)
                    || IsSubscriptionBound(this.Handle)
                    || ((global::App.Grabbing.AttachmentController)this.Handle).HasActiveState()
                    || IsStateReady(this.Carrier);
            }

            /// <summary>
            /// Low pose handling
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool IsPoseLow()
            {
                // Local variables
                bool us;

                // A low pose needs a target and a Level below 3; IsPoseHigh covers Level 3 and up,
                // so with a target every Level counts as one or the other.
                if (this.HasTarget2)
                {
                    us = this.Level < 3;
                }
                else
                {
                    us = false;
                }

                return us;
            }

            /// <summary>
            /// High pose handling
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool IsPoseHigh()
            {
                // Local variables
                bool us;

                if (this.Level > 2)
                {
                    us = true;
                }
                else
                {
                    us = false;
                }

                return us;
            }

            /// <summary>
            /// Are there no recorded segments yet?
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool HasNoSegments()
            {
                // Local variables
                bool us;

                // Before initialization this reports false even when Records is empty.
                if (this.Initialized)
                {
                    us = this.Records.Count == 0;
                }
                else
                {
                    us = false;
                }

                return us;
            }

            /// <summary>
            /// Sets the target position
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetTargetPosition(Vector3 position)
            {
                this.Anchor3 = position;
            }
        }
    }
}
