namespace Combat
{
    using System;
    using System.Runtime.CompilerServices;
    using Engine;
    using GTA;
    using GTA.Math;
    using GTA.Native;
    using Localization;

    public partial class PedScript : Script
    {
        private partial class PedState
        {
            /// <summary>
            /// Plays the impact effects for the current state. A start request is consumed on its
            /// own. Effects then run only while paused or airborne, once ready, and no more often
            /// than every 500 ms.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ApplyEffects(Entity source = null, short maxDistance = 20,
                bool soundOnly = false, double volume = 1.0)
            {
                if (IsStarted)
                {
                    // The first call after a start only clears the flag, so the opening impact
                    // gets no effects.
                    IsStarted = false;
                    return;
                }

                if (!IsPaused && !IsAirborne)
                {
                    return;
                }

                if (!IsReady)
                {
                    return;
                }

                DateTime now = GetNow();
                // Throttle: a call within 500 ms of the last accepted one does nothing, not even
                // the sound.
                if (now.Subtract(LastCheck).TotalMilliseconds < 500.0)
                {
                    return;
                }

                LastCheck = GetNow();
                double soundVolume = volume;
                // With soundOnly set, or when the helper entity no longer exists, the whole visual
                // block is skipped and only the sound plays.
                bool showEffects = !soundOnly && NativeCalls.EntityExists(((NativeCalls.EntityHandle)PlayerHandle).Value);

                if (showEffects)
                {
                    // The particle scale has a floor of 0.3, so a slow impact still gives visible
                    // particles.
                    double scale = MaxDouble(0.3, SpeedFactor);
                    var handle = ((NativeCalls.EntityHandle)PlayerHandle).Value;

                    if (GetEntityAlpha(handle) != 0)
                    {
                        ((Entity)handle).Alpha = 0;
                    }

                    if (GetVisible(handle))
                    {
                        SetVisible(handle, false);
                    }

                    // The helper loses collision, is moved onto the target and frozen, and is then
                    // pushed with a zero force.
                    NativeCalls.SetCollision(handle, false, true);
                    NativeCalls.SetPosition(handle, GetEntityPosition(Target), false);
                    SetFreezePosition(handle, true);
                    NativeCalls.ApplyForce(handle, ScaleVector(Position, 0.0), 2, true);

                    bool isFar = true;
                    bool hasSource = IsValidEntity(source);
                    if (hasSource)
                    {
                        Vector3 sourcePosition = GetEntityPosition(source);
                        // A source farther than maxDistance (20 by default) lowers the volume to
                        // 85%, a nearer one to 75%. With no source the volume stays as passed.
                        isFar = sourcePosition.DistanceTo(GetEntityPosition(Target)) > maxDistance;
                        if (isFar)
                        {
                            soundVolume *= 0.85;
                        }
                        else
                        {
                            soundVolume *= 0.75;
                        }
                    }

                    if (!hasSource)
                    {
                        // The particle spread grows with the target's speed. For example, 100
                        // units/s gives 50 * 100 / 500 = 10, and being armed cuts that to 1.
                        double spread = 50f * (((Entity)Target).Velocity.Length() / 500f);
                        if (IsArmed)
                        {
                            spread *= 0.1;
                        }

                        // Six particles are placed along Position, at distances 5 through 10 plus
                        // the spread, each lifted 0.5 up and each stopped after 1000 ms.
                        for (double step = 5.0; step <= 10.0; step++)
                        {
                            NativeCalls.StopParticleAfter(NativeCalls.StartLoopedParticle(handle, LookupValue(48380), HashLookup.GetString(7812), OffsetFromWorld(handle, AddVectors(AddVectors(GetEntityPosition(Target), ScaleVector(Position, (float)(step + spread))), ScaleVector(GetWorldUp(), 0.5f))), new Vector3(90f, 0f, 0f), 1.0 * scale, 1.0, false, -1, null, -1.0, -1.0, true), Target, 1000, -1.0, -1.0, true);
                        }
                    }
                    else if (isFar)
                    {
                        // A far source gets a single smaller particle instead, one unit along
                        // Position and 0.35 up, stopped after 500 ms. A near source gets none.
                        NativeCalls.StopParticleAfter(NativeCalls.StartLoopedParticle(handle, HashLookup.GetString(48380), HashLookup.GetString(7812), OffsetFromWorld(handle, AddVectors(AddVectors(GetEntityPosition(Target), Position * 1f), ScaleVector(GetWorldUp(), 0.35f))), new Vector3(90f, 0f, 0f), 0.5, 1.0, false, -1, null, -1.0, -1.0, true), Target, 500, -1.0, -1.0, true);
                    }

                    // This marks a hit for later handling and stamps its time. It only happens
                    // when effects were shown.
                    HasHitPending = true;
                    LastUpdateTime2 = DateTime.Now;
                }

                // The sound plays whenever the gates above pass, including in sound-only mode.
                NativeCalls.PlaySoundOnEntity(ConcatStrings(GetSessionValue(), LookupValue(48422)), Target, false, soundVolume, 150.0, false, false, 0.0);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UpdateSlowMotion()
            {
                HasCooldown = false;
                ReleaseThrusters();

                if (IsActive)
                {
                    NativeCalls.SetEffectActive(false);
                }

                NativeCalls.ShowNotification(Target, HashLookup.GetString(8104), LookupValue(47592), 1.5);

                // Zero means Distance2 is unset, so it is seeded from KneeBend before HipAngle is
                // added on every call.
                if (Distance2 == 0.0)
                {
                    Distance2 = ((ActorData)Config).KneeBend;
                }

                Distance2 += ((ActorData)Config).HipAngle;
                Delay = 1.0;
                double intensity = MaxDouble(0.3, SpeedFactor);

                if (IsGrounded)
                {
                    Level = 4;
                    // This call also goes through ApplyEffects' gates, so it may play nothing.
                    ApplyEffects(null, 20, false, 1.0);
                    if (IsSessionActive())
                    {
                        NativeCalls.StartParticle(NativeCalls.NoEntity, LookupValue(48486), LookupValue(45392), ComputeOffset(AddVectors(((Entity)Target).Position, ScaleVector(GetWorldDown(), 0.9f))), ZeroVector(), 2.0 * intensity, 1.0);
                    }
                }
                else if (IsCleanupNeeded || ShouldPlay)
                {
                    Level = 3;
                    // Level 3 turns slow motion on only for the play case, not for cleanup.
                    IsSlowMotion = ShouldPlay;
                }
                else
                {
                    // Neither grounded nor pending: reset Distance3 and do a full crash. The
                    // return skips the time-scale setting and busy flags below.
                    Distance3 = 0.0;
                    ApplyCrashEffects();
                    ShowNotices();
                    return;
                }

                ApplyScaledSetting(2, 0.1);
                IsAlerted = false;
                IsBusy = true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ApplyCrashEffects()
            {
                // A ragdolled target has its tasks cleared before the crash parameters are
                // applied.
                if (((Ped)Target).IsRagdoll)
                {
                    ClearTasks();
                }

                ReleaseThrusters();
                ApplyParameters(-1, LookupValue(48516), Target, LookupValue(48544));
                NativeCalls.PlaySoundAtPosition(ConcatStrings(GetSessionValue(), LookupValue(48422)), GetEntityPosition(Target), false, 0.5, 150.0, false, false, 0.0);

                if (NativeCalls.AreEffectsEnabled())
                {
                    double intensity = MaxDouble(0.3, SpeedFactor);
                    NativeCalls.StopParticleAfter(NativeCalls.StartLoopedParticle(NativeCalls.NoEntity, LookupValue(48380), LookupValue(7812), ComputeOffset(AddVectors(((Entity)Target).Position, GetWorldDown() * 0.9f)), ZeroVector(), 1.0 * intensity, 1.0, false, -1, null, -1.0, -1.0, true), Target, 1000, -1.0, -1.0, true);
                    NativeCalls.StartParticle(NativeCalls.NoEntity, LookupValue(48486), HashLookup.GetString(45392), ComputeOffset(GetEntityPosition(Target) + ScaleVector(GetWorldDown(), 0.9f)), ZeroVector(), 2.0 * intensity, 1.0);

                    if (IsActive)
                    {
                        // Game time runs at half speed for 100 frames, then back to normal. This
                        // blocks the script for that time.
                        Game.TimeScale = 0.5f;
                        WaitFrames(100);
                        SetTimeScale(1f);
                    }
                }

                NativeCalls.ShakeCamera(2, 0.15);

                if (IsActive)
                {
                    // When active, the shake just started is stopped at once.
                    GameplayCamera.StopShaking();
                }

                if (!PedScript.AreaEffectsDisabled)
                {
                    // The radius scales with speed but never falls below 5. For example, a
                    // SpeedFactor of 2 gives 30.
                    double radius = MaxDouble(5.0, 15.0 * SpeedFactor);
                    Entity[] entities = World.GetNearbyEntities(((Entity)Target).Position, (float)radius);

                    for (int index = 0; index < entities.Length; index++)
                    {
                        Entity entity = entities[index];
                        try
                        {
                            // Skips invalid or invisible entities and the target itself. Each
                            // entity runs in its own try so one failure does not stop the loop.
                            if (!IsValidEntity(entity) || GetEntityHandle(entity) == GetEntityHandle(Target) || !GetVisible(entity))
                            {
                                continue;
                            }

                            // Force falls linearly from SpeedFactor at the centre to 0 at the
                            // radius edge. At half the radius with SpeedFactor 2 it is 1. Anything
                            // at 0.01 or below is ignored.
                            double force = (1.0 - entity.Position.DistanceTo(GetEntityPosition(Target)) / radius) * SpeedFactor;
                            if (!(force > 0.01))
                            {
                                continue;
                            }

                            if (CheckTrackedEntity(entity))
                            {
                                // Peds in a vehicle are left alone. Others ragdoll for 1000 ms and
                                // take 25 * SpeedFactor damage, with checked overflow.
                                if (!NativeCalls.EntityExists(((Ped)entity).CurrentVehicle))
                                {
                                    NativeCalls.SetPedToRagdoll((Ped)entity, 1000, 1000, NativeCalls.TRagdollType.Random, true, true, false);
                                    ApplyDamage((Ped)entity, checked((int)RoundDouble(25.0 * SpeedFactor)), null, true, -1.0);
                                }
                            }
                            else if (IsStateEnabled(entity))
                            {
                                // Five impulses are applied at heights -0.5 to 0.5 in steps of
                                // 0.25, aimed 2 units toward the target in the entity's local
                                // space.
                                for (double lift = -0.5; lift <= 0.5; lift += 0.25)
                                {
                                    Vector3 aimPoint = AddVectors(GetEntityPosition(entity), NormalizeVector(GetEntityPosition(Target) - GetEntityPosition(entity)) * 2f);
                                    aimPoint = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS, WrapEntity(entity), WrapFloat(aimPoint.X), WrapFloat(aimPoint.Y), WrapDouble(aimPoint.Z + lift));
                                    CallNative((Hash)0xA1DD317E6D628529, new InputArgument[]
                                    {
                                        WrapEntity(entity),
                                        WrapFloat(aimPoint.X),
                                        WrapFloat(aimPoint.Y),
                                        WrapFloat(aimPoint.Z),
                                        300.0 * force,
                                        WrapDouble(300.0 * force),
                                        WrapInt(1)
                                    });
                                }
                            }
                            else if (Function.Call<bool>(Hash.IS_ENTITY_STATIC, entity) && !entity.IsAttached())
                            {
                                NativeCalls.AddExplosion(GetEntityPosition(entity), NativeCalls.TExplosionType.Bike, 0.5, 0.0, false, false, null);
                            }

                            // Every entity that gets this far, of any kind, is also thrown away
                            // from the target and slightly upward, scaled by force.
                            SetEntityVelocity(entity, ScaleVector(ScaleVector(NormalizeVector(SubtractVectors(GetEntityPosition(entity) + ScaleVector(Vector3.WorldUp, 2f), GetEntityPosition(Target))), (float)force), 5f));
                            ApplyForceWithOffset(entity, NormalizeVector(SubtractVectors(AddVectors(GetEntityPosition(entity), ScaleVector(Vector3.WorldUp, 2f)), GetEntityPosition(Target))) * (float)force * 10f, Vector3.WorldEast + GetWorldNorth());
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                IsEnabled = true;
                Multiplier2 = 5.0;
                Distance3 = 0.0;
                Height = 0.0;
                BlendAmount = 0.0;
                // The upward impact has a floor of 20. Next checks wait 1 s.
                ImpactVector = ScaleVector(GetWorldUp(), (float)MaxDouble(20.0, 60.0 * SpeedFactor));
                NextCheckTime = GetNow().Add(new TimeSpan(0, 0, 1));
            }
        }
    }
}
