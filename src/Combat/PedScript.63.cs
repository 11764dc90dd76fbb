using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic.CompilerServices;
using Engine;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            internal partial class BlastEffectRoutine : TaskBase
            {
                // Methods
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void ApplyBlastEffects()
                {
                    // When this check fails, nothing happens at all: no flames, no decals, no
                    // explosion.
                    if (NativeCalls.equ() == false)
                    {
                        return;
                    }

                    // A positive MinimumRange replaces heightOffset, which scales the flame size,
                    // decal size, search radius and push force below.
                    if (this.MinimumRange > 0)
                    {
                        this.heightOffset = this.MinimumRange;
                    }

                    // Detach the target left from an earlier finished run before clearing isDone
                    // for this one.
                    if (this.isDone && BlastEffectRoutine.IsValidEntity(this.Target))
                    {
                        BlastEffectRoutine.DetachEntity(this.Target);
                    }
                    this.isDone = false;

                    Vector3 position = BlastEffectRoutine.GetBoneCoord6(this.body, Bone.SKEL_R_Hand);
                    Vector3 ground = NativeCalls.edr(position + BlastEffectRoutine.GetWorldUp());
                    // The charge counts as grounded only when the ground probe lands within 1 unit
                    // vertically of the hand bone.
                    bool onGround = Math.Abs(ground.Z - position.Z) < 1f;

                    if (onGround)
                    {
                        position.Z = ground.Z;

                        // The angle steps 0, 45, … 360, so nine flame effects are spawned, and 0
                        // and 360 point the same way.
                        double angle = 0;
                        do
                        {
                            NativeCalls.efv(NativeCalls.dzr, Localization.HashLookup.kgy(47116), BlastEffectRoutine.ResolveHash(45392), BlastEffectRoutine.ProjectToGround(BlastEffectRoutine.AddVectors(position, BlastEffectRoutine.ScaleVector7(BlastEffectRoutine.GetWorldUp(), 0.15f))), new Vector3(90f, (float)angle, 0f), 3 * this.heightOffset, 1);
                            angle += 45;
                        }
                        while (angle <= 360);

                        // Decals are 2 to 2.5 times heightOffset across, so with heightOffset 1
                        // they are 2 and 2.5 units.
                        NativeCalls.eir(position, NativeCalls.TDecalTypes.burn4, 2 * this.heightOffset, 2 * this.heightOffset, 20, 1, 0.1, 0.1, 0.1);
                        NativeCalls.eir(position, NativeCalls.TDecalTypes.bang_concrete_bang, 2.5 * this.heightOffset, 2.5 * this.heightOffset, 20, 1, 0.1, 0.1, 0.1);
                        NativeCalls.eir(position, NativeCalls.TDecalTypes.bang_concrete_bang2, 2.5 * this.heightOffset, 2.5 * this.heightOffset, 20, 1, 0.1, 0.1, 0.1);
                        NativeCalls.efv(NativeCalls.dzr, BlastEffectRoutine.ResolveHash(47144), BlastEffectRoutine.ResolveHash(45392), BlastEffectRoutine.ProjectToGround(position + BlastEffectRoutine.ScaleVector7(Vector3.WorldUp, 0.25f)), new Vector3(0f, 0f, 0f), 4 * this.heightOffset, 1);
                    }
                    else if (((PedState)this.Owner).IsEnabled && this.isArmed)
                    {
                        // In the air, while the owner is enabled and armed, the charge explodes
                        // only with a valid target within 2 units. In every other airborne case it
                        // still explodes.
                        if (BlastEffectRoutine.IsValidEntity(this.Target) == false)
                        {
                            return;
                        }
                        if (BlastEffectRoutine.GetPosition3(this.Target).DistanceTo(BlastEffectRoutine.GetPosition3(this.body)) > 2f)
                        {
                            return;
                        }
                    }

                    // The explosion is raised 0.25 units up from the hand or ground point and is
                    // attributed to body.
                    NativeCalls.elb(BlastEffectRoutine.AddVectors(position, BlastEffectRoutine.ScaleVector7(BlastEffectRoutine.GetWorldUp(), 0.25f)), NativeCalls.TExplosionType.Tanker, 0.1, 1, false, true, (Entity)this.body);

                    List<Entity> victims = new List<Entity>();
                    // For example, heightOffset 1 and AlertRadius 2 give a radius of 14, so props
                    // are searched only within 5.6.
                    double radius = 7 * this.heightOffset * this.AlertRadius;

                    Prop[] props = (Prop[])BlastEffectRoutine.FindNearbyProps(BlastEffectRoutine.GetPosition3(this.body), (float)(radius * 0.4));
                    foreach (Prop prop in props)
                    {
                        // Each candidate is checked on its own, so one bad entity does not stop
                        // the rest of the scan.
                        try
                        {
                            if (NativeCalls.ecz(prop) && !BlastEffectRoutine.HasAttachment(prop))
                            {
                                victims.Add(prop);
                            }
                        }
                        catch (Exception ex)
                        {
                            ProjectData.SetProjectError(ex);
                            ProjectData.ClearProjectError();
                        }
                    }

                    Vehicle[] vehicles = (Vehicle[])BlastEffectRoutine.FindNearbyVehicles(BlastEffectRoutine.GetPosition3(this.body), (float)radius);
                    foreach (Vehicle vehicle in vehicles)
                    {
                        try
                        {
                            if (NativeCalls.ecz(vehicle) && !BlastEffectRoutine.HasAttachment(vehicle))
                            {
                                victims.Add(vehicle);
                            }
                        }
                        catch (Exception ex)
                        {
                            ProjectData.SetProjectError(ex);
                            ProjectData.ClearProjectError();
                        }
                    }

                    Ped[] peds = (Ped[])BlastEffectRoutine.FindNearbyPeds(((Entity)this.body).Position, (float)radius);
                    foreach (Ped ped in peds)
                    {
                        try
                        {
                            // Peds in vehicles and peds related to body are left out here. Vehicle
                            // occupants are handled through their vehicle below.
                            if (NativeCalls.ecz(ped) && !BlastEffectRoutine.AreRelated(ped, this.body) && !BlastEffectRoutine.HasAttachment(ped) && !ped.IsInVehicle())
                            {
                                victims.Add(ped);
                            }
                        }
                        catch (Exception ex)
                        {
                            BlastEffectRoutine.SetErrorState(ex);
                            ProjectData.ClearProjectError();
                        }
                    }

                    // The target is added even when it is outside the radius or related to body.
                    // The handle check stops it being listed twice.
                    if (NativeCalls.ecz(this.Target) && !NativeCalls.emx(victims, ((Entity)this.Target).Handle))
                    {
                        victims.Add((Entity)this.Target);
                    }

                    foreach (Entity victim in victims)
                    {
                        try
                        {
                            // Damage falls off linearly and is clamped to 0.1..1. With radius 10,
                            // a victim 4 units away gets 0.6, and anything at or beyond the radius
                            // still gets 0.1.
                            double damageFactor = BlastEffectRoutine.Maximum(0.1, BlastEffectRoutine.Minimum(1, 1 - victim.Position.DistanceTo(BlastEffectRoutine.GetPosition3(this.body)) / radius));
                            if (BlastEffectRoutine.AreRelated(victim, this.Target))
                            {
                                damageFactor = 1;
                            }

                            Vector3 direction = BlastEffectRoutine.NormalizeVector9(victim.Position - BlastEffectRoutine.GetPosition3(this.body));
                            double strength = 1;
                            List<Ped> occupants = new List<Ped>();
                            // A small upward bias lifts pushed entities instead of sliding them
                            // along the ground.
                            direction.Z = (float)(direction.Z + 0.1);

                            if (BlastEffectRoutine.IsTrackable(victim))
                            {
                                NativeCalls.ecy((Ped)victim, 2000, 2000, NativeCalls.TRagdollType.arms_windMill, true, true, false);
                                // The checked cast throws on overflow. The catch below then skips
                                // only this victim.
                                if (this.HasDetectedTarget)
                                {
                                    ((PedState)this.Owner).ApplyDamage((Ped)victim, checked((int)BlastEffectRoutine.RoundValue(((ActorData)((PedState)this.Owner).Config).ComponentI * damageFactor)), null, true, -1);
                                }
                                else
                                {
                                    ((PedState)this.Owner).ApplyDamage((Ped)victim, checked((int)Math.Round(((ActorData)((PedState)this.Owner).Config).ComponentH * damageFactor)), null, true, -1);
                                }
                            }
                            else if (NativeCalls.edc(victim))
                            {
                                occupants.AddRange((IEnumerable<Ped>)NativeCalls.eqq((Vehicle)victim, position, 200, 200, 0, 1, 0.2, true, true));
                                // A vehicle tied to the target is thrown harder and higher (1.1)
                                // than other vehicles (0.65).
                                if (BlastEffectRoutine.AreRelated(victim, this.Target))
                                {
                                    strength = 1.1;
                                    direction.Z = (float)(direction.Z + 0.2);
                                }
                                else
                                {
                                    strength = 0.65;
                                }
                            }

                            // When this check on the target succeeds, it overrides the earlier
                            // lift and drives the target downward at strength 1.1.
                            if (BlastEffectRoutine.AreRelated(victim, this.Target) && NativeCalls.eli(this.Target, 2, IntersectOptions.Map, 0.5))
                            {
                                direction.Z = -0.7f;
                                strength = 1.1;
                            }

                            BlastEffectRoutine.PushEntity(victim, BlastEffectRoutine.ScaleVector7(direction, 10f), BlastEffectRoutine.AddVectors(Vector3.WorldNorth, Vector3.WorldEast));
                            // force = direction × 25 × heightOffset × strength × MaximumRange. For
                            // example, a unit direction with heightOffset 1, strength 0.65 and
                            // MaximumRange 2 gives a length of about 32.5.
                            Vector3 force = BlastEffectRoutine.ScaleVector7(BlastEffectRoutine.ScaleVector7(BlastEffectRoutine.ScaleVector7(BlastEffectRoutine.ScaleVector7(direction, 25f), (float)this.heightOffset), (float)strength), (float)this.MaximumRange);

                            NativeCalls.EffectRequest request = NativeCalls.ece(victim, force, 500, Bone.SKEL_ROOT, "");
                            // fsu is set only when the force length exceeds the configured
                            // ShieldLevel.
                            request.fsu = force.Length() > ((ActorData)((PedState)this.Owner).Config).ShieldLevel;
                            request.fta = ((ActorData)((PedState)this.Owner).Config).PowerLevel;
                            request.ftb = ((ActorData)((PedState)this.Owner).Config).ChargeLevel;

                            // Occupants receive the same ragdoll, push and force as their vehicle.
                            foreach (Ped occupant in occupants)
                            {
                                NativeCalls.ecy(occupant, 2000, 2000, NativeCalls.TRagdollType.arms_windMill, true, true, false);
                                BlastEffectRoutine.PushEntity(occupant, BlastEffectRoutine.ScaleVector7(direction, 10f), BlastEffectRoutine.GetWorldNorth() + BlastEffectRoutine.GetWorldEast());

                                NativeCalls.EffectRequest occupantRequest = NativeCalls.ece(occupant, force, 500, Bone.SKEL_ROOT, "");
                                occupantRequest.fsu = force.Length() > ((ActorData)((PedState)this.Owner).Config).ShieldLevel;
                                occupantRequest.fta = ((ActorData)((PedState)this.Owner).Config).PowerLevel;
                                occupantRequest.ftb = ((ActorData)((PedState)this.Owner).Config).ChargeLevel;
                            }
                        }
                        catch (Exception ex)
                        {
                            ProjectData.SetProjectError(ex);
                            BlastEffectRoutine.ClearErrorState();
                        }
                    }
                }
            }
        }
    }
}
