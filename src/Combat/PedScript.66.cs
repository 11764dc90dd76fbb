using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Engine;
using GTA;
using GTA.Math;
using Localization;
using Microsoft.VisualBasic.CompilerServices;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            internal partial class AimAssist : TaskBase
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void ProcessNearbyEntities()
                {
                    if (!NativeCalls.equ())
                    {
                        return;
                    }

                    // Strength s is the elapsed seconds since lastUpdateTime, capped at 2; e.g.
                    // 1500 ms gives 1.5, 3000 ms gives 2.
                    double s = Math.Min(2d, GetCurrentTime9().Subtract(lastUpdateTime).TotalMilliseconds / 1000d);
                    // A positive Threshold replaces the time-based strength, and isEnabled then
                    // overrides both with a fixed 0.35, so the order of these checks decides which
                    // value wins.
                    if (Threshold > 0d)
                    {
                        s = Threshold;
                    }

                    if (isEnabled)
                    {
                        s = 0.35d;
                    }

                    Vector3 position = GetPedBonePosition(target, Bone.SKEL_R_Hand);
                    Vector3 ground = NormalizeVector10(AddVectors(position, Vector3.WorldUp));
                    // Counts as near the ground when the value computed from one unit above the
                    // hand lies within 1 unit vertically of the hand.
                    bool isNearGround = AbsFloat(ground.Z - position.Z) < 1f;

                    if (isNearGround)
                    {
                        // Snaps the blast point down to that height so the decals and effects
                        // below sit on the surface rather than at hand height.
                        position.Z = ground.Z;
                        // Steps by 45 degrees from 0 through 360 inclusive, so nine effects are
                        // spawned and the 0 and 360 headings overlap.
                        for (double angle = 0d; angle <= 360d; angle += 45d)
                        {
                            NativeCalls.efv(NativeCalls.dzr, HashLookup.kgy(47116), InvokeNativeGetter(45392), ProjectToSurface(AddVectors(position, ScaleVector8(GetWorldUp(), 0.15f))), new Vector3(90f, (float)angle, 0f), 5d * s, 1d);
                        }

                        NativeCalls.eir(position, NativeCalls.TDecalTypes.burn4, 2d * s, 2d * s, 20d, 1d, 0.1d, 0.1d, 0.1d);
                        NativeCalls.eir(position, NativeCalls.TDecalTypes.bang_concrete_bang, 2.5d * s, 2.5d * s, 20d, 1d, 0.1d, 0.1d, 0.1d);
                        NativeCalls.eir(position, NativeCalls.TDecalTypes.bang_concrete_bang2, 2.5d * s, 2.5d * s, 20d, 1d, 0.1d, 0.1d, 0.1d);
                        // The scale is 3 * (s - 0.25), which is zero at s = 0.25 and negative
                        // below it; the fixed 0.35 strength gives 0.3.
                        NativeCalls.efv(NativeCalls.dzr, InvokeNativeGetter(47144), InvokeNativeGetter(45392), NativeCalls.eqv(AddVectors(position, ScaleVector8(GetWorldUp(), 0.25f))), new Vector3(0f, 0f, 0f), 3d * (s - 0.25d), 1d);
                        // The extra effect only appears for strengths above 1 second's worth.
                        if (s > 1d)
                        {
                            NativeCalls.efv(NativeCalls.dzr, InvokeNativeGetter(47174), InvokeNativeGetter(45282), NativeCalls.eqv(AddVectors(position, ScaleVector8(GetWorldUp(), 0.25f))), new Vector3(0f, 0f, 0f), 1d * (s - 0.25d), 1d);
                        }
                    }

                    // Away from the ground, the blast is skipped while the owner is enabled,
                    // nothing has hit yet, and Target is missing or more than 2 units from the
                    // character.
                    if (!isNearGround && ((PedState)Owner).IsEnabled && !hasHit && (!IsValidEntity(Target) || GetPosition4(Target).DistanceTo(GetPosition4(target)) > 2f))
                    {
                        return;
                    }

                    NativeCalls.elb(position + ScaleVector8(GetWorldUp(), 0.25f), NativeCalls.TExplosionType.Tanker, 0.1d, 1d, false, true, (Entity)target);
                    NativeCalls.efw(NativeCalls.dzr, HashLookup.kgy(48380), InvokeNativeGetter(7812), ProjectToSurface(position + ScaleVector8(GetWorldUp(), 0.25f)), new Vector3(0f, 0f, 0f), 0.25d, 1d, false, 1000, (Entity)target, -1d, -1d, true);

                    List<Entity> affected = new List<Entity>();

                    // The search radii grow with s and Weight; at s = 2 and Weight = 1, props are
                    // gathered within 20 units and vehicles and pedestrians within 50.
                    Prop[] props = (Prop[])GetNearbyProps(GetPosition4(target), (float)(10d * s * Weight));
                    for (int i = 0; i < props.Length; i++)
                    {
                        Prop prop = props[i];
                        try
                        {
                            if (IsValidEntity(prop) && !prop.IsAttached())
                            {
                                affected.Add(prop);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Entities can become invalid between the search and the checks, so a
                            // failure skips only that entity and the scan continues.
                            SetProjectError(ex);
                            ClearProjectError();
                        }
                    }

                    Vehicle[] vehicles = World.GetNearbyVehicles(GetPosition4(target), (float)(25d * s * Weight));
                    for (int i = 0; i < vehicles.Length; i++)
                    {
                        Vehicle vehicle = vehicles[i];
                        try
                        {
                            if (IsValidEntity(vehicle) && !vehicle.IsAttached())
                            {
                                affected.Add(vehicle);
                            }
                        }
                        catch (Exception ex)
                        {
                            SetProjectError(ex);
                            ClearProjectError();
                        }
                    }

                    Ped[] peds = (Ped[])GetNearbyPeds(((Entity)target).Position, (float)(25d * s * Weight));
                    for (int i = 0; i < peds.Length; i++)
                    {
                        Ped ped = peds[i];
                        try
                        {
                            // The character itself and pedestrians inside vehicles are excluded;
                            // vehicle occupants are reached through their vehicle instead.
                            if (IsValidEntity(ped) && !AreEqualHelper(ped, target) && !ped.IsAttached() && !IsPedInVehicle(ped))
                            {
                                affected.Add(ped);
                            }
                        }
                        catch (Exception ex)
                        {
                            SetProjectError(ex);
                            ProjectData.ClearProjectError();
                        }
                    }

                    foreach (Entity entity in affected)
                    {
                        try
                        {
                            // Falloff drops linearly with distance over 25 * s and is clamped to
                            // [0.1, 1]; at s = 1, an entity 20 units away gets 0.2. Weight is left
                            // out here, so entities beyond 25 * s still get the 0.1 minimum.
                            double falloff = Math.Max(0.1d, MinDouble(1d, 1d - entity.Position.DistanceTo(((Entity)target).Position) / (25d * s)));
                            Vector3 direction = NormalizeVector2(SubtractVectors(GetPosition4(entity), ((Entity)target).Position));
                            double pushFactor = 1d;
                            List<Ped> occupants = new List<Ped>();
                            // Halving the vertical part keeps the push mostly horizontal.
                            direction.Z *= 0.5f;

                            if (CheckHelperFlag(entity))
                            {
                                NativeCalls.ecy((Ped)entity, 2000, 2000, NativeCalls.TRagdollType.arms_windMill, true, true, false);
                                ((PedState)Owner).ApplyDamage((Ped)entity, checked((int)RoundDouble(((ActorData)((PedState)Owner).Config).ComponentN * (s / 2d) * falloff)), null, true, -1d);
                            }
                            else if (CheckHelperFlagAlt(entity))
                            {
                                // Occupants are collected here so they can be ragdolled and pushed
                                // after the vehicle itself.
                                occupants.AddRange((IEnumerable<Ped>)NativeCalls.eqq((Vehicle)entity, position, 200d, 200d, 0d, 1d, 0.2d, true, true));
                                // Vehicles are pushed with 65% of the force and given an extra
                                // upward tilt.
                                pushFactor = 0.65d;
                                direction.Z += 0.25f;
                                if (s > 1.5d && GetEntityModel(entity).IsTrain)
                                {
                                    ((NativeCalls.EffectHost)PedScript.ragdollService).Apply(entity, (Ped)target, false, false);
                                }
                            }

                            // An airborne Target is driven downward at twice the force instead of
                            // outward.
                            if (AreEqualHelper(entity, Target) && IsEntityInAir(Target))
                            {
                                direction.Z = -1f;
                                pushFactor = 2d;
                            }

                            ApplyEntityForce(entity, direction * 10f, Vector3.WorldNorth + Vector3.WorldEast);

                            // Final force is direction * 45 * s * pushFactor * Speed; at s = 1 for
                            // a pedestrian with Speed 1, that is 45 along the direction.
                            Vector3 force = ScaleVector8(ScaleVector8(direction * 45f, (float)s), (float)pushFactor) * (float)Speed;
                            ActorData config = (ActorData)((PedState)Owner).Config;

                            // The checked casts throw on overflow, which the surrounding catch
                            // absorbs by skipping this entity.
                            NativeCalls.EffectRequest request = NativeCalls.ece(entity, force, checked((int)RoundDouble(500d * ComputeEntityScore(Owner, entity))), Bone.SKEL_ROOT, "");
                            // The flag is set only when the force magnitude exceeds the configured
                            // ShieldLevel.
                            request.fsu = force.Length() > config.ShieldLevel;
                            request.fta = config.PowerLevel;
                            request.ftb = config.ChargeLevel;

                            foreach (Ped occupant in occupants)
                            {
                                NativeCalls.ecy(occupant, 2000, 2000, NativeCalls.TRagdollType.arms_windMill, true, true, false);
                                ApplyEntityForce(occupant, direction * 10f, GetWorldNorth() + GetWorldEast());
                                // Occupants reuse the vehicle's force and the vehicle's score, not
                                // values of their own.
                                NativeCalls.EffectRequest occupantRequest = NativeCalls.ece(occupant, force, checked((int)RoundDouble(500d * ComputeEntityScore(Owner, entity))), Bone.SKEL_ROOT, "");
                                occupantRequest.fsu = force.Length() > config.ShieldLevel;
                                occupantRequest.fta = config.PowerLevel;
                                occupantRequest.ftb = config.ChargeLevel;
                            }
                        }
                        catch (Exception ex)
                        {
                            SetProjectError(ex);
                            ClearProjectError();
                        }
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void Reset(bool immediate)
                {
                    base.Reset(immediate);
                    // Restoring happens only while PainLevel is positive, so a repeated Reset does
                    // nothing beyond the base reset.
                    if (PainLevel > 0)
                    {
                        PainLevel = 0;
                        Threshold = 0d;
                        // Speed and Weight go back to 1, the neutral multiplier in the force and
                        // radius formulas above.
                        Speed = 1d;
                        Weight = 1d;
                        hasStarted = false;
                        ResetState(Owner);
                        StopState(Owner);
                        NativeCalls.eef(target, HashLookup.kgy(8104), InvokeNativeGetter(72006), 1.5d);
                        NativeCalls.eef(target, InvokeNativeGetter(8462), HashLookup.kgy(47680), 1.5d);
                        ((PedState)Owner).Distance3 = GetEntityVelocity(target).Length();
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsEntityAlive(object entity)
                {
                    return ((Entity)entity).IsAlive;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ApplyFlag(object task, bool value)
                {
                    ((AimAssist)task).Reset(value);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetPosition4(object entity)
                {
                    return ((Entity)entity).Position;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 NormalizeVector10(Vector3 vector)
                {
                    return NativeCalls.edr(vector);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsValidEntity(object entity)
                {
                    return NativeCalls.ecz(entity);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 AddVectors(Vector3 left, Vector3 right)
                {
                    return left + right;
                }
            }
        }
    }
}
