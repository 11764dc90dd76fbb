using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using NativeFunctions = Engine.NativeCalls;
using NativeHash = Localization.HashLookup;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private void RunCrashSequence()
            {
                if (Level == 0)
                {
                    ReleaseThrusters();
                }

                // While Level is 1 or 2 and the flight is enabled, the launch velocity (ImpactVector)
                // is written back each tick so the character keeps its launch motion during the
                // wind-up animation.
                if (IsEnabled && Level > 0 && Level < 3)
                {
                    SetEntityVelocity(Target, ImpactVector);
                }

                if (!HasTarget2)
                {
                    return;
                }

                DateTime now = GetNow();
                TimeSpan elapsed = now.Subtract(LastUpdateTime);

                // Throttles the body to once every 200 ms unless IsReady2 forces a run on this
                // tick.
                if (!(elapsed.TotalMilliseconds > 200d || IsReady2))
                {
                    return;
                }

                if (!IsSubscriptionActive(Handle))
                {
                    ((global::App.Grabbing.AttachmentController)Handle).RunMainLoop(true, true, true, false, false);
                }

                // Momentum follows how long ago LastCheckTime2 was refreshed, clamped to 0.3..5.
                // It is refreshed while the last update is under 300 ms old, so a steady run keeps
                // it at 0.3; after 2.5 s without a refresh it reaches 2.5, and after 5 s or more
                // it stays at 5.
                if (Level < 3)
                {
                    now = GetNow();
                    elapsed = now.Subtract(LastUpdateTime);

                    if (elapsed.TotalMilliseconds < 300d)
                    {
                        LastCheckTime2 = Microsoft.VisualBasic.DateAndTime.Now;
                    }

                    now = Microsoft.VisualBasic.DateAndTime.Now;
                    elapsed = now.Subtract(LastCheckTime2);
                    Momentum = MaxDouble(0.3, MinDouble(5d, elapsed.TotalMilliseconds / 1000d));
                }

                if (NativeFunctions.IsNearGround(Target, 1d, IntersectOptions.Everything, 0.5) && !IsEnabled)
                {
                    UpdateFlightState(false, false);
                }

                if (HitCount == 0)
                {
                    NativeFunctions.InitCounter(ref HitCount);
                }

                if (GetIntListCount(HitHandles) > 0)
                {
                    now = GetNow();
                    elapsed = now.Subtract(LastHitClearTime);

                    // The handles of entities already struck are cleared at most every 500 ms, so
                    // the same entity can take another hit at most twice a second.
                    if (elapsed.TotalMilliseconds > 500d)
                    {
                        LastHitClearTime = Microsoft.VisualBasic.DateAndTime.Now;
                        ClearIntList(HitHandles);
                    }
                }

                IsAlerted = true;
                // Charges == 0 is checked again later, after the stage logic, because the stage
                // branches can change state in between.
                CanAdvance = Charges == 0;

                // holdPosition selects the charge-up branch, which aims at DefaultAnchor, in Level
                // 1 and 2.
                bool holdPosition = !IsInverted || IsCleanupNeeded;

                // Start the left engine sound once per flight
                if (Level < 4 && LeftThruster == null && !IsEnabled)
                {
                    ReleaseThrusters();
                    LeftThruster = NativeFunctions.CreateThruster(string.Concat((string)GetSessionValue(), (string)LookupValue(47470)), Target, false, 1d, 65d, true, false, 0d);
                    ThrusterStartTime = GetNow();
                    RightThrusterPending = true;
                }

                if (RightThrusterPending)
                {
                    now = Microsoft.VisualBasic.DateAndTime.Now;
                    elapsed = now.Subtract(ThrusterStartTime);

                    if (elapsed.TotalMilliseconds > 3000d)
                    {
                        RightThrusterPending = false;

                        if (RightThruster != null)
                        {
                            ((NativeFunctions.Thruster)RightThruster).Stop(true, 0);
                        }

                        if (Level < 4 && !IsEnabled)
                        {
                            RightThruster = NativeFunctions.CreateThruster(ConcatStrings(NativeFunctions.eas(), LookupValue(47532)), Target, true, 1d, 65d, false, false, 9500d);
                        }
                    }
                }

                DisposeResource(RightThruster);

                if (!IsValidEntity(DefaultAnchor) && !IsBelowHeight())
                {
                    IsDirty = true;
                }

                // Level 1 picks a launch animation and moves to Level 2 once it is playing. A tick
                // that starts an animation does not advance, so the switch comes on a later tick.
                if (Level == 1)
                {
                    if (IsGrounded)
                    {
                        if (HasCooldown)
                        {
                            UpdateSlowMotion();
                        }

                        return;
                    }

                    if (holdPosition)
                    {
                        if (!IsStable)
                        {
                            if (!NativeFunctions.IsAnimationPlaying(Target, Headline, Body, 1d))
                            {
                                NativeFunctions.animFlags flags = NativeFunctions.animFlags.unk2_air;
                                double speed = 1d;

                                // Plays three times faster when the state was polled recently,
                                // giving a rate of 9 in place of 3.
                                if (WasPolledRecently())
                                {
                                    speed = 3d;
                                }

                                NativeFunctions.PlayAnimation(Target, Headline, Body, 3d * speed, flags, false, 1d, AnimPhase, true);
                            }
                            else
                            {
                                Level = 2;
                                ApplyEffect(Target, Headline, Body, 1d);
                            }
                        }
                        else if (!NativeFunctions.IsAnimationPlaying(Target, Headline, Body, 1d))
                        {
                            NativeFunctions.animFlags flags = NativeFunctions.animFlags.upperBody_secondary;
                            double speed = 1d;

                            if (WasPolledRecently())
                            {
                                speed = 3d;
                            }

                            NativeFunctions.PlayAnimation(Target, Headline, Body, 3d * speed, flags, false, 1d, AnimPhase, true);
                        }
                        else
                        {
                            // A phase of 0.01 holds the main clip near its start while a second
                            // clip plays on top.
                            ApplyEffect(Target, Headline, Body, 0.01);

                            if (!NativeFunctions.IsAnimationPlaying(Target, LookupValue(8104), LookupValue(43268), 1d))
                            {
                                NativeFunctions.PlayAnimation(Target, LookupValue(8104), LookupValue(43268), 3d, NativeFunctions.animFlags.unk2_air, false, 1d, 0.151914815604687, true);
                            }
                            else
                            {
                                Level = 2;
                                ScheduleEffect(Target, NativeHash.Resolve(8104), LookupValue(43268), 0.151914815604687);
                                ApplyEffect(Target, Headline, Body, 1d);
                            }
                        }
                    }
                    else if (IsEnabled)
                    {
                        if (!NativeFunctions.IsAnimationPlaying(Target, LookupValue(8104), NativeHash.Resolve(47592), 1d))
                        {
                            NativeFunctions.PlayAnimation(Target, LookupValue(8104), NativeHash.Resolve(47592), 8d, NativeFunctions.animFlags.unk2_air, false, 1d, 0.123382063806057, true);
                        }
                        else
                        {
                            Level = 2;
                            NativeFunctions.StopAnimation(Target, 10d);
                            ApplyEffect(Target, LookupValue(8104), LookupValue(47592), 1d);
                        }
                    }
                    else if (!NativeFunctions.IsAnimationPlaying(Target, LookupValue(8374), LookupValue(47656), 1d))
                    {
                        NativeFunctions.animFlags flags = NativeFunctions.animFlags.unk2_air;
                        double speed = 1d;

                        if (WasPolledRecently())
                        {
                            speed = 3d;
                        }

                        NativeFunctions.PlayAnimation(Target, NativeHash.Resolve(8374), LookupValue(47656), 3d * speed, flags, false, 1d, 0d, true);
                    }
                    else if (!NativeFunctions.IsAnimationPlaying(Target, NativeHash.Resolve(8400), LookupValue(47680), 1d))
                    {
                        NativeFunctions.PlayAnimation(Target, LookupValue(8400), LookupValue(47680), 4d, NativeFunctions.animFlags.upperBody_secondary, false, 1d, 0d, true);
                    }
                    else
                    {
                        Level = 2;
                        ApplyEffect(Target, LookupValue(8374), NativeHash.Resolve(47656), 1d);
                    }
                }
                else if (Level == 2)
                {
                    // Level 2 with holdPosition turns toward DefaultAnchor. If the anchor no
                    // longer exists and notices are not suppressed, the target is reset and the
                    // tick ends.
                    if (holdPosition)
                    {
                        if (!NativeFunctions.EntityExists(DefaultAnchor) && !PedScript.suppressNotices)
                        {
                            ShowNotices();
                            ResetTarget(true);
                            return;
                        }

                        if (IsValidEntity(DefaultAnchor))
                        {
                            Anchor3 = NormalizeVector(GetEntityPosition(DefaultAnchor) - GetEntityPosition(Target));
                        }

                        // The measured length of the unit direction is reduced by 7 to build the
                        // heading. The Z value of the direction is then kept so the pitch still
                        // points at the anchor.
                        double reach = MeasureVector(Anchor3) - 7d;
                        Vector3 heading = CreateVector(reach);
                        heading.Z = Anchor3.Z;
                        UpdateHeading(heading, false, 1d);

                        // If the clip has stopped, the stage falls back to Level 1 so the clip is
                        // started again.
                        if (!NativeFunctions.IsAnimationPlaying(Target, Headline, Body, 1d))
                        {
                            Level = 1;
                            return;
                        }

                        if (!NativeFunctions.IsAnimationPlaying(Target, Headline, Body, AnimTime))
                        {
                            // The phase is pushed back to AnimTime with a tiny random offset of at
                            // most 0.0022, which keeps the pose from looking frozen.
                            ScheduleEffect(Target, Headline, Body, AnimTime + ((System.Random)PedScript.randomSource).NextDouble() * 0.0022);
                        }

                        // Footprints under both feet
                        if (PedScript.globalCounter % 100 == 0)
                        {
                            List<Vector3> footPoints = new List<Vector3>();
                            footPoints.Add(ComputeDirection(AddVectors(GetPedBonePosition(Target, Bone.SKEL_L_Foot), GetWorldUp())));
                            footPoints.Add(NativeFunctions.ProjectToGround(GetPedBonePosition(Target, Bone.SKEL_R_Foot) + GetWorldUp()));

                            foreach (Vector3 point in footPoints)
                            {
                                // Marks are only left when a foot is less than 2 units below the
                                // body.
                                if (!(GetEntityPosition(Target).Z - point.Z < 2f))
                                {
                                    continue;
                                }

                                if (IsSessionActive())
                                {
                                    List<string> particles = new List<string>();
                                    particles.Add((string)LookupValue(47726));
                                    NativeFunctions.SpawnParticle(NativeFunctions.ParticleDictionary, particles[NextRandomInt(PedScript.randomSource, 0, GetStringCount(particles))], LookupValue(45392), ComputeOffset(point), new Vector3(0f, 0f, 90f), 0.85 + NextRandomDouble(PedScript.randomSource) * 0.25, 1d);
                                }

                                // The decal size falls between 1 and 2.5 on both axes.
                                double size = NextRandomDouble(PedScript.randomSource) * 1.5;

                                List<NativeFunctions.TDecalTypes> decals = new List<NativeFunctions.TDecalTypes>();
                                decals.Add(NativeFunctions.TDecalTypes.bang_concrete_bang);
                                decals.Add(NativeFunctions.TDecalTypes.bang_concrete_bang2);
                                decals.Add(NativeFunctions.TDecalTypes.bang_glass);
                                decals.Add(NativeFunctions.TDecalTypes.bang_glass2);

                                NativeFunctions.AddDecal(point, decals[NextRandomInt(PedScript.randomSource, 0, GetDecalTypeCount(decals))], 1d + size, 1d + size, 20d, 1d, 0.1, 0.1, 0.1);
                            }

                            if (IsActive)
                            {
                                if (!PedScript.isMuted)
                                {
                                    ApplyScaledSetting(8, SpeedFactor * 2.5);
                                }

                                // Each foot-mark tick also sets off an explosion 5 units below the
                                // body. Only the branch where IsActive is false passes a non-zero
                                // value, 0.5, as the fourth argument.
                                NativeFunctions.AddExplosion(AddVectors(GetEntityPosition(Target), ScaleVector(GetWorldDown(), 5f)), NativeFunctions.TExplosionType.Bike, 0d, 0d, false, false, null);
                            }
                            else
                            {
                                NativeFunctions.AddExplosion(AddVectors(GetEntityPosition(Target), ScaleVector(GetWorldDown(), 5f)), NativeFunctions.TExplosionType.Bike, 0d, 0.5, false, false, null);
                            }
                        }
                    }
                    else if (IsEnabled)
                    {
                        now = GetNow();
                        elapsed = now.Subtract(LastThrustTime);

                        // At the ceiling means a thrust was applied in the last 100 ms while the Z
                        // of Position is at or above the configured maximum altitude.
                        bool atCeiling = elapsed.TotalMilliseconds < 100d && Position.Z >= ((ActorData)Config).MaxAltitude;

                        if (!NativeFunctions.IsAnimationPlaying(Target, NativeHash.Resolve(8104), LookupValue(47592), 0.272138873338699))
                        {
                            ApplyEffect(Target, LookupValue(8104), LookupValue(47592), 1.5);
                        }

                        if (!NativeFunctions.IsAnimationPlaying(Target, LookupValue(8104), LookupValue(47592), 0.313382063806057))
                        {
                            // When the clip passes the 0.313 phase at the ceiling, the routine
                            // switches to Mode 1 and ends the tick. Otherwise the cooldown flag is
                            // set.
                            if (atCeiling)
                            {
                                ShowNotices();
                                Mode = 1;
                                LastSampleTime = Microsoft.VisualBasic.DateAndTime.Now;
                                return;
                            }

                            HasCooldown = true;
                        }
                    }
                    else if (!IsGrounded)
                    {
                        now = GetNow();
                        elapsed = now.Subtract(LastCheckTime2);

                        // If more than 1.5 s pass after LastCheckTime2 without leaving the ground,
                        // the routine gives up and switches to Mode 1.
                        if (elapsed.TotalMilliseconds > 1500d)
                        {
                            ShowNotices();
                            Mode = 1;
                            LastSampleTime = GetNow();
                            return;
                        }

                        if (!NativeFunctions.IsAnimationPlaying(Target, LookupValue(8374), NativeHash.Resolve(47656), 1d))
                        {
                            Level = 1;
                            return;
                        }

                        if (!NativeFunctions.IsAnimationPlaying(Target, LookupValue(8374), LookupValue(47656), 0.015))
                        {
                            ScheduleEffect(Target, LookupValue(8374), LookupValue(47656), 0.015);
                        }

                        ScheduleEffect(Target, LookupValue(8400), LookupValue(47680), 0.289);

                        now = GetNow();
                        elapsed = now.Subtract(LastUpdateTime);
                        // SpeedFactor grows with the time since the last update and is capped at
                        // 1. For example, 400 ms gives 0.4, and the sound intensity below then
                        // becomes 1.0.
                        SpeedFactor = MinDouble(1d, elapsed.TotalMilliseconds / 1000d);

                        // Scorch mark under the body
                        if (PedScript.globalCounter % 300 == 0)
                        {
                            Vector3 origin = GetEntityPosition(Target);
                            Vector3 spot = ComputeDirection(AddVectors(origin.Around(0.3f), ScaleVector(Vector3.WorldUp, 2f)));

                            if (NativeFunctions.IsEffectsEnabled())
                            {
                                List<string> particles = new List<string>();
                                particles.Add((string)LookupValue(47726));
                                NativeFunctions.SpawnParticle(NativeFunctions.ParticleDictionary, particles[NextRandomInt(PedScript.randomSource, 0, GetStringCount(particles))], LookupValue(45392), NativeFunctions.ToGround(spot), new Vector3(0f, 0f, 90f), 0.85 + NextRandomDouble(PedScript.randomSource) * 0.25, 1d);
                            }

                            double size = ((System.Random)PedScript.randomSource).NextDouble() * 1.5;

                            List<NativeFunctions.TDecalTypes> decals = new List<NativeFunctions.TDecalTypes>();
                            decals.Add(NativeFunctions.TDecalTypes.bang_concrete_bang);
                            decals.Add(NativeFunctions.TDecalTypes.bang_concrete_bang2);
                            decals.Add(NativeFunctions.TDecalTypes.bang_glass);
                            decals.Add(NativeFunctions.TDecalTypes.bang_glass2);

                            NativeFunctions.AddDecal(spot, decals[NextRandomInt(PedScript.randomSource, 0, GetDecalTypeCount(decals))], 1d + size, 1d + size, 20d, 1d, 0.1, 0.1, 0.1);

                            if (IsActive)
                            {
                                if (!PedScript.isMuted)
                                {
                                    NativeFunctions.PlaySoundEffect(8, SpeedFactor * 2.5);
                                }

                                NativeFunctions.AddExplosion(GetEntityPosition(Target) + ScaleVector(GetWorldDown(), 5f), NativeFunctions.TExplosionType.Bike, 0d, 0d, false, false, null);
                            }
                            else
                            {
                                NativeFunctions.AddExplosion(AddVectors(((Entity)Target).Position, ScaleVector(GetWorldDown(), 5f)), NativeFunctions.TExplosionType.Bike, 0d, 0.5, false, false, null);
                            }
                        }
                    }

                    if (HasCooldown)
                    {
                        UpdateSlowMotion();
                    }
                }
                else if (Level == 3)
                {
                    // Level 3 plays the clip at 1.5x until it passes AnimTime, then moves to
                    // flight at Level 4.
                    NativeFunctions.SetAnimationSpeed(Target, Headline, Body, 1.5);

                    if (!NativeFunctions.IsAnimationPlaying(Target, Headline, Body, AnimTime))
                    {
                        Level = 4;

                        if (!IsCleanupNeeded)
                        {
                            ApplyEffects(null, 20, false, 1d);
                        }

                        NativeFunctions.StopAnimation(Target, 2d);
                    }
                }
                else if (Level == 4)
                {
                    Update();
                }
                else if (Level == 5)
                {
                    Level = 6;
                }

                // From here on, the steps run only while flying at Level 3 or above, or when
                // ShouldPlay forces them.
                if (!(Level > 2 || ShouldPlay))
                {
                    return;
                }

                IsEnabled = true;
                CanAdvance = Charges == 0;
                IsEngaged = true;

                if (!IsCleanupNeeded)
                {
                    Distance3 = ((ActorData)Config).HeadTilt;
                }

                Damping = 2d;

                // With two or more charges the tick ends here, before the impact checks and
                // steering.
                if (Charges >= 2)
                {
                    return;
                }

                Fatigue = 5d;

                now = GetNow();
                elapsed = now.Subtract(LastHitTime);

                double sinceHit = elapsed.TotalMilliseconds;
                bool recovered = sinceHit > 200d;
                // Impacts against the world only count after the 200 ms recovery, in flight at
                // Level 4 or above, and with no charges.
                bool canImpact = recovered && Level > 3 && Charges == 0;

                if (recovered)
                {
                    Vector3 start = GetEntityPosition(Target);
                    // The ray goes from the body toward the right hand, 0.1 below it, offset by
                    // Position. If it misses, a capsule of radius 0.3 is tried so that near misses
                    // still register.
                    Vector3 end = AddVectors(((Ped)Target).GetBoneCoord(Bone.IK_R_Hand) + GetWorldDown() * 0.1f, Position);

                    RaycastResult hit = World.Raycast(start, end, IntersectOptions.Everything, (Entity)Target);
                    bool directHit = true;

                    if (!hit.DitHitAnything)
                    {
                        directHit = false;
                        hit = CapsuleCastAgainst(start, end, 0.3f, IntersectOptions.Everything, Target);
                    }

                    if (hit.DitHitAnything)
                    {
                        if (!hit.DitHitEntity)
                        {
                            if (canImpact)
                            {
                                if (directHit)
                                {
                                    ShowNotices();
                                    Distance3 = 0d;
                                }

                                // Crash into a surface that is not a wall
                                if (AbsFloat(hit.SurfaceNormal.Z) > 0.25)
                                {
                                    ShowNotices();
                                    Distance3 = 0d;
                                    IsBusy = false;
                                    IsAlerted = false;
                                    UpdateFlightState(false, false);
                                    TrackDamage(formation, null, AbsFloat(swayVector.Length()) / 200f);
                                }

                                // Any world hit under canImpact ends the tick, so steering is
                                // skipped on the impact frame.
                                return;
                            }
                        }
                        else
                        {
                            Entity struck = hit.HitEntity;
                            Model struckModel = struck.Model;

                            if (struckModel.IsTrain)
                            {
                                // The character wins against a train when Momentum is at least 1,
                                // when the train moves slower than 5, or when the summed
                                // velocities are faster than the character alone. Otherwise,
                                // unless the ragdoll service already tracks that train, the
                                // character is ragdolled and takes 150 damage.
                                bool overpowered;

                                if (Momentum >= 1d)
                                {
                                    overpowered = true;
                                }
                                else
                                {
                                    Vector3 velocity = struck.Velocity;

                                    if (velocity.Length() < 5f)
                                    {
                                        overpowered = true;
                                    }
                                    else
                                    {
                                        velocity = GetEntityVelocity(struck) + GetEntityVelocity(Target);
                                        float combinedSpeed = velocity.Length();
                                        velocity = ((Entity)Target).Velocity;
                                        overpowered = combinedSpeed > velocity.Length();
                                    }
                                }

                                if (overpowered)
                                {
                                    ((NativeFunctions.EffectHost)PedScript.ragdollService).HandleTrainCollision(struck, (Ped)Target, false, false);
                                }
                                else if (!NativeFunctions.ContainsHandle(((NativeFunctions.EffectHost)PedScript.ragdollService).TrackedHandles, GetEntityHandle(struck)))
                                {
                                    Cleanup();
                                    NativeFunctions.SetRagdoll(Target, 1000, 1000, NativeFunctions.TRagdollType.none, true, true, false);
                                    ApplyDamage((Ped)Target, 150, null, false, -1d);
                                    return;
                                }
                            }

                            bool freshHit;

                            // A hit counts once per entity. Already-struck handles, attachable
                            // entities, the character itself, entities attached to it and
                            // LastTarget are all skipped.
                            if (HitHandles.Contains(GetEntityHandle(struck)) || CanAttach(struck) || IsEqualObjects(struck, Target) || IsAttachedTo4(struck, Target))
                            {
                                freshHit = false;
                            }
                            else
                            {
                                freshHit = !NativeFunctions.IsSameEntity(struck, LastTarget);
                            }

                            if (freshHit)
                            {
                                HitHandles.Add(struck.Handle);

                                if (CheckTrackedEntity(struck))
                                {
                                    NativeFunctions.SetRagdoll((Ped)struck, 1000, 1000, NativeFunctions.TRagdollType.arms_windMill, true, true, false);
                                    ApplyDamage((Ped)struck, ((ActorData)Config).ComponentL, (Ped)Target, true, -1d);
                                    NativeFunctions.ApplyHitReaction((Ped)struck);
                                    NativeFunctions.PlayPainSound((Ped)struck, LookupValue(47756), 1d, 1d);
                                }
                                else if (IsStateEnabled(struck))
                                {
                                    NativeFunctions.DamageVehicle((Vehicle)struck, end, 200d, 200d, 0d, 1d, 0.2);
                                    NativeFunctions.FlashEntity(struck, 255, 255, 0);
                                }

                                Strike(struck, struck.Position, false);
                                // The struck entity is pushed with the character's full current
                                // velocity.
                                struck.ApplyForce(((Entity)Target).Velocity);
                            }
                        }
                    }
                }

                if (Charges != 0)
                {
                    return;
                }

                if (IsCleanupNeeded)
                {
                    IsEngaged = false;
                    return;
                }

                IsEngaged = true;

                double thrust = Distance2;
                // Above a height of 1000 while heading steeply down, Delay grows by 0.015 per tick
                // up to 10. Otherwise it decays by 0.025 per tick but never drops below 1.
                bool overCeiling = GetEntityPosition(Target).Z > 1000f && Position.Z < -0.9;

                if (overCeiling)
                {
                    if (Delay < 10d)
                    {
                        Delay += 0.015;
                    }
                }
                else if (Delay > 1d)
                {
                    Delay -= 0.025;

                    if (Delay < 1d)
                    {
                        Delay = 1d;
                    }
                }

                thrust *= Delay;

                now = GetNow();
                elapsed = now.Subtract(LastPitchTime);

                // Recent pitch input raises Momentum by 0.003 per tick up to about 5.05. Recent
                // roll input lowers it by 0.0135 per tick, but only while it is above 0.305.
                if (elapsed.TotalMilliseconds < 200d)
                {
                    if (Momentum < 5.05)
                    {
                        Momentum += 0.003;
                    }
                }
                else
                {
                    now = Microsoft.VisualBasic.DateAndTime.Now;
                    elapsed = now.Subtract(LastRollTime);

                    if (elapsed.TotalMilliseconds < 200d && Momentum > 0.305)
                    {
                        Momentum -= 0.0135;
                    }
                }

                ApplyPushForce(thrust * 1.2, false);

                // Velocity moves 7.5% of the way toward Position times thrust each tick. For
                // example, from a standing start with a target of 20, the first tick gives 1.5.
                SetEntityVelocity(Target, AddVectors(GetEntityVelocity((Ped)Target), ScaleVector(Position * (float)thrust - GetEntityVelocity(Target), 0.075f)));
            }
        }
    }
}
