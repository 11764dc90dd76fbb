using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Combat
{
    public partial class PedScript : Script
    {
        partial class PedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ApplyBlastDamage(Entity source, Vector3 direction, double force, int damage, double radius = 2.0D, double minFactor = 0.0D, double strengthScale = 1.0D)
            {
                List<Entity> targets = new List<Entity>();
                Vector3 offset = ScaleVector(Vector3.WorldEast, 50f) + GetWorldNorth();
                Engine.NativeCalls.epo(2, 0.065 * Intensity3);
                if (IsValidEntity(source))
                {
                    // The source is added first, so it is handled before any nearby ped and is
                    // excluded from the scan below to avoid a second hit.
                    targets.Add(source);
                }
                // minFactor is overwritten with zero here, so the caller's value never reaches the
                // Math.Max clamps below; they only stop a negative stat from flipping the force.
                minFactor = 0.0D;
                force *= GetLeanFactor();

                // Suspended and active handlers scale force differently: suspended uses
                // EnergyLevel, otherwise force is raised by half and scaled by HealthRatio. For
                // example, force 10, lean 1, HealthRatio 0.4 gives 10 * 1.5 * 0.4 = 6.
                bool suspended = ActiveHandler != null && ((TaskBase)ActiveHandler).IsSuspended;
                if (suspended)
                {
                    ReduceBlend(0.001);
                    force *= Math.Max(((ActorData)Config).EnergyLevel, minFactor);
                    // While suspended the anchor becomes a half-unit east and north offset instead
                    // of the 50-unit east offset set above.
                    offset = AddVectors(ScaleVector(GetWorldEast(), 0.5f), ScaleVector(GetWorldNorth(), 0.5f));
                }
                else
                {
                    ReduceBlend(0.002);
                    force *= 1.5;
                    force *= Math.Max(((ActorData)Config).HealthRatio, minFactor);
                }

                // The search is centred on the target's position moved by direction, not on the
                // source.
                Ped[] nearby = (Ped[])FindNearbyPeds(GetEntityPosition(Target) + direction, (float)radius);
                for (int i = 0; i < nearby.Length; i++)
                {
                    Ped ped = nearby[i];
                    // A failure on one ped is recorded and cleared so the rest of the scan still
                    // runs.
                    try
                    {
                        bool include = IsValidEntity(ped) && !CanAttach(ped) && !Engine.NativeCalls.eqb(ped, Target) && !IsEqualObjects(ped, source);
                        if (include)
                        {
                            targets.Add(ped);
                        }
                    }
                    catch (Exception ex)
                    {
                        SetErrorState(ex);
                        ClearErrorState();
                    }
                }

                foreach (Entity entity in targets)
                {
                    try
                    {
                        Vector3 anchor = offset;
                        short strength = 300;
                        // Each entity starts as the only member of its own affected list; bike
                        // riders are appended to it further down.
                        List<Entity> affected = new List<Entity>();
                        affected.Add(entity);

                        if (CheckTrackedEntity(entity))
                        {
                            // Peds are pushed from a zero anchor, while vehicles keep the shared
                            // offset.
                            anchor = default(Vector3);
                            Ped victim = (Ped)entity;
                            Engine.NativeCalls.ecy(victim, 1000, 1000, (Engine.NativeCalls.TRagdollType)(-666), true, true, false);
                            // Only the source takes full damage; every other ped takes half,
                            // rounded, so 25 becomes 12.5 and then rounds to 12 or 13.
                            if (IsEqualObjects(entity, source))
                            {
                                ApplyDamage(victim, damage, null, true, -1D);
                            }
                            else
                            {
                                ApplyDamage(victim, checked((int)RoundDouble(damage * 0.5)), null, true, -1D);
                            }
                            ReleaseEntity(victim);
                            Engine.NativeCalls.egb(entity, 24817, LookupValue(49978), LookupValue(45392), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1D, 1D);
                            Engine.NativeCalls.egb(entity, 24817, LookupValue(50002), Localization.HashLookup.kgy(45392), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1D, 1D);
                            // Aliveness is checked after the damage calls, so peds killed by this
                            // blast are deleted rather than left lying.
                            if (!IsEntityAlive(entity))
                            {
                                DeleteEntity(victim);
                            }
                            else
                            {
                                Engine.NativeCalls.ehf(victim, LookupValue(50044), 1D, 1D);
                            }
                        }
                        else if (IsStateEnabled(entity))
                        {
                            Engine.NativeCalls.eqp((Vehicle)entity, GetEntityPosition(Target), 200D, 200D, 0D, 1D, 0.2);
                            Engine.NativeCalls.ery(entity, 350, 350, 0);
                            // On bicycles, bikes and quadbikes the value returned by ekf is added
                            // to the affected list, so those entities get the same push as the
                            // vehicle.
                            bool twoWheeled = entity.Model.IsBicycle || entity.Model.IsBike || GetEntityModel(entity).IsQuadbike;
                            if (twoWheeled)
                            {
                                affected.AddRange((IEnumerable<Entity>)Engine.NativeCalls.ekf((Vehicle)entity, null, default(WeaponHash), true));
                            }
                            else if (GetEntityModel(entity).IsHelicopter || GetEntityModel(entity).IsPlane)
                            {
                                Vehicle aircraft = (Vehicle)entity;
                                Engine.NativeCalls.ero(aircraft, false, true);
                                SetEngineRunning(aircraft, false);
                                SetEngineHealth(aircraft, -100f);
                                SetPetrolTankHealth(aircraft, -100f);
                                aircraft.Health = -100;
                                // Aircraft are wrecked and receive the larger base strength of 800
                                // instead of 300.
                                strength = 800;
                            }
                        }

                        foreach (Entity hit in affected)
                        {
                            Strike(hit, GetEntityPosition(hit), true);
                            double factor = force;
                            if (CheckTrackedEntity(hit))
                            {
                                // Tracked entities with more than 300 max health scale by
                                // HeatLevel and the rest by ShieldRatio; untracked ones use
                                // StaminaRatio.
                                if (hit.MaxHealth > 300)
                                {
                                    factor *= ((ActorData)Config).HeatLevel;
                                }
                                else
                                {
                                    factor *= ((ActorData)Config).ShieldRatio;
                                }
                            }
                            else
                            {
                                factor *= ((ActorData)Config).StaminaRatio;
                            }
                            ApplyForceWithOffset(hit, ScaleVector(direction, 5f), anchor);
                            Vector3 impulse = ScaleVector(direction, (float)factor) * (float)ComputeForwardForce();
                            // Strength comes from the outer entity, not from hit, so a rider gets
                            // the same value as its vehicle. For example, 300 * 1.0 * threshold
                            // 0.5 gives 150.
                            Engine.NativeCalls.EffectRequest request = Engine.NativeCalls.ece(hit, impulse, checked((int)RoundDouble(strength * strengthScale * GetThresholdValue(entity))), Bone.SKEL_ROOT, "");
                            // fsu is set only when the impulse length exceeds ShieldLevel.
                            request.fsu = impulse.Length() > ((ActorData)Config).ShieldLevel;
                            request.fta = ((ActorData)Config).PowerLevel;
                            request.ftb = ((ActorData)Config).ChargeLevel;
                        }
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        ClearErrorState();
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private Entity GetLastEntity()
            {
                return (Entity)DefaultAnchor;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void RecordState(bool first, bool second)
            {
                // Only the first call records anything; later calls change nothing, and neither
                // argument is read.
                if (!Initialized)
                {
                    Initialized = true;
                    IsDirty2 = IsEnabled;
                    LastUpdate4 = DateAndTime.Now;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool TrySetState(bool value)
            {
                if (ActiveHandler == null)
                {
                    return false;
                }
                // When the handler has a target, passing true resumes it and the method returns
                // true. Without a target, true suspends it and false is returned. Passing false
                // changes nothing in either case.
                if (HasHandlerTarget(ActiveHandler))
                {
                    if (value)
                    {
                        ((TaskBase)ActiveHandler).IsSuspended = false;
                    }
                    return true;
                }
                if (value)
                {
                    ((TaskBase)ActiveHandler).IsSuspended = true;
                }
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool CheckState()
            {
                return ActiveHandler != null && ((TaskBase)ActiveHandler).IsBlocked();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UpdateTimes(bool first, bool last)
            {
                // Times are only stamped while active and not flight-ready; first and last can be
                // set together in one call.
                bool pending = IsActive && !IsFlightReady();
                if (!pending)
                {
                    return;
                }
                if (first)
                {
                    FirstSeen = GetNow();
                    HasFirst = true;
                }
                if (last)
                {
                    LastSeen = GetNow();
                    HasLast = true;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool TrackEntity(Entity entity, TaskBase task)
            {
                // Invalid entities are rejected before a log is built. Valid ones are always
                // appended, so the same entity can be logged more than once.
                if (!IsValidEntity(entity))
                {
                    return false;
                }
                ControllerLog log = new ControllerLog();
                log.PrimaryTarget = entity;
                log.SecondaryTarget = task;
                Records.Add(log);
                return true;
            }
        }
    }
}
