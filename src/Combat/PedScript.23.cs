using System;
using System.Collections.Generic;
using Engine;
using GTA;
using GTA.Math;
using GTA.Native;
using mm = Microsoft.VisualBasic.DateAndTime;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            private void HandleVehicleImpact()
            {
                if (!ImpactEnabled)
                    return;
                DateTime now = GetNow();
                // The whole pass is throttled: if less than one second has passed since
                // LastUpdate2, nothing is cleaned, scanned or struck.
                if (now.Subtract(LastUpdate2).TotalMilliseconds < 1000d)
                    return;

                // Walks backwards so that removing an entry does not shift the indexes still to be
                // visited.
                for (int i = entries.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        now = GetNow();
                        // Records older than one second, or whose entity is gone, are routed
                        // through the catch so that both cases share one removal path.
                        if (now.Subtract(entries[i].CreatedAt).TotalMilliseconds > 1000d)
                            throw new Exception((string)LookupValue(17030));
                        if (!IsValidEntity(entries[i].Data))
                            throw new Exception((string)LookupValue(17148));
                    }
                    catch (Exception ex)
                    {
                        SetErrorState(ex);
                        RemoveScoreAt(entries, i);
                        ClearErrorState();
                    }
                }

                try
                {
                    TrackEntity2((Entity)((global::App.Grabbing.AttachmentController)Handle).Target2);
                    TrackEntity2((Entity)((CarryBehaviour)Carrier).Vehicle);
                    // The list of handles is only kept for one second after lastScan, then emptied
                    // so those entities can be struck again.
                    if (GetIntListCount(handles) > 0 && GetNow().Subtract(lastScan).TotalMilliseconds > 1000d)
                        ClearIntList(handles);

                    // Sweeps a 2.5 radius capsule between the two reported positions of Target,
                    // ignoring Target itself, to catch fast contacts a single touch test would
                    // miss.
                    RaycastResult hit = CapsuleCastAgainst(GetEntityPosition(Target), ((Entity)Target).Position, 2.5f, IntersectOptions.Everything, Target);
                    Entity hitEntity = null;
                    Vector3 hitPosition = default(Vector3);
                    bool struck = false;
                    if (hit.DitHitEntity && !IsEqualObjects(hit.HitEntity, Target) && !IsEntityAttached(hit.HitEntity))
                    {
                        // A cast hit only counts when it is touching or within 0.5 of Target, and
                        // no more than 0.5 below Target's position, so ground contact under the
                        // feet is ignored.
                        if (hit.HitEntity.IsTouching((Entity)Target) || hit.HitCoords.DistanceTo(((Entity)Target).Position) < 0.5)
                            struck = hit.HitCoords.Z > GetEntityPosition(Target).Z - 0.5;
                    }

                    if (struck)
                    {
                        hitEntity = hit.HitEntity;
                        hitPosition = hit.HitCoords;
                    }
                    else if (PedScript.DetectVehicles)
                    {
                        // This fallback runs only when the cast found nothing. It takes the first
                        // vehicle within 10 that touches Target.
                        Vehicle[] vehicles = (Vehicle[])FindNearbyVehicles(GetEntityPosition(Target), 10f);
                        for (int v = 0; v < vehicles.Length; v++)
                        {
                            Vehicle vehicle = vehicles[v];
                            try
                            {
                                bool touching = NativeCalls.Exists(vehicle) && IsEntityTouching(vehicle, Target)
                                    && (IsEnabled || GetPedBonePosition(Target, Bone.SKEL_R_Foot).Z < GetEntityPosition(vehicle).Z);
                                if (touching)
                                {
                                    hitEntity = vehicle;
                                    hitPosition = GetEntityPosition(Target);
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                SetErrorState(ex);
                                ClearErrorState();
                            }
                        }
                    }

                    if (IsValidEntity(hitEntity))
                    {
                        bool related = NativeCalls.IsAttached(hitEntity, DefaultAnchor)
                            || (DefaultAction != null && IsEqualObjects(((TaskBase)DefaultAction).Target, hitEntity))
                            || (ActiveHandler != null && NativeCalls.IsAttached(((TaskBase)ActiveHandler).Target, hitEntity));
                        // An entity tied to the current anchor, action or handler is only treated
                        // as struck while flight is not ready.
                        if (!related || !IsFlightReady())
                        {
                            if (CheckTrackedEntity(hitEntity) && GetEntityMaxHealth(hitEntity) > 300)
                                return;
                            if (CanAttach(hitEntity))
                                return;
                            if (handles.Contains(GetEntityHandle(hitEntity)))
                                return;

                            // When Target is slow (under 5), the hit entity must be doing the
                            // moving. Adding its unit velocity to the unit direction toward Target
                            // gives a length under 0.5 only when the two are more than about 151
                            // degrees apart. That means it is moving away, so the hit is skipped.
                            if (GetEntityVelocity(Target).Length() < 5f)
                            {
                                if (GetEntityVelocity(hitEntity).Length() < 5f)
                                    return;
                                Vector3 heading = AddVectors(NormalizeVector(GetEntityVelocity(hitEntity)), Vector3.Normalize(((Entity)Target).Position - GetEntityPosition(hitEntity)));
                                if (heading.Length() < 0.5)
                                    return;
                            }

                            double force = 1d;
                            if (CheckTrackedEntity(hitEntity))
                            {
                                if (TrackedImpactForce <= 0d)
                                    return;
                                // Each tracked ped is struck at most once while its record lives,
                                // which is about one second before the cleanup above drops it.
                                if (ToBool(FindMatchingEntry((Ped)hitEntity)))
                                    return;
                                // Tracked peds take a quarter of the configured force. For
                                // example, a TrackedImpactForce of 4 gives 1.
                                force = TrackedImpactForce * 0.25;
                                AirDashRecord record = new AirDashRecord();
                                record.Data = (Ped)hitEntity;
                                entries.Add(record);
                            }
                            else
                            {
                                if (ImpactForce <= 0d)
                                    return;
                                force = ImpactForce;
                            }

                            Vector3 hitVelocity = GetEntityVelocity(hitEntity);
                            Vector3 push = ((Entity)Target).Velocity;
                            // Both factors are clamped to [0.1, 1]. Example: hit speed 10 and
                            // Target speed 30 give strength max(0.5, 1.5) = 1. Lift divides Target
                            // speed by 50 instead, giving max(0.5, 0.6) = 0.6.
                            double strength = Math.Max(0.1, (double)Math.Min(1f, MaxFloat(hitVelocity.Length() / 20f, push.Length() / 20f)));
                            double lift = Math.Max(0.1, (double)Math.Min(1f, Math.Max(hitVelocity.Length() / 20f, push.Length() / 50f)));
                            double spin = strength;

                            // At a low Blend only vehicles are affected. They are dented near
                            // Target, and Target ragdolls if the vehicle is faster than 10.
                            if (Blend < 0.2)
                            {
                                if (!IsStateEnabled(hitEntity))
                                    return;
                                if (hitVelocity.Length() > 10f)
                                    NativeCalls.SetPedToRagdoll(Target, 1000, 1000, NativeCalls.TRagdollType.try_toStand, true, true, false);
                                NativeCalls.DamageVehicle((Vehicle)hitEntity, GetEntityPosition(Target), 150d, 150d, 0d, 1d, 0.2);
                                return;
                            }

                            // This branch is taken when Target is moving or CanAct is set.
                            // Target's own velocity drives the push.
                            if (push.Length() > 1f || CanAct)
                            {
                                if (push.Length() < 10f)
                                {
                                    // Slow pushes are raised to length 10 with almost no lift, and
                                    // doubled to 20 under CanAct.
                                    push = ScaleVector(NormalizeVector(push), 10f);
                                    lift = 0.1;
                                    if (CanAct)
                                        push *= 2f;
                                }
                                // The direction blends the push with the direction from Target to
                                // the hit entity, which gets 1.5 times the weight. The result is
                                // rescaled to the push length and then multiplied by 1.5. For
                                // example, a push of 10 ends at length 15.
                                push = ScaleVector(ScaleVector(NormalizeVector(AddVectors(NormalizeVector(push), NormalizeVector(GetEntityPosition(hitEntity) - GetEntityPosition(Target)) * 1.5f)), push.Length()), 1.5f);

                                // Peds get no lift or spin here. Only the final force moves them,
                                // after they are ragdolled.
                                if (NativeCalls.IsPed(hitEntity))
                                {
                                    lift = 0d;
                                    spin = 0d;
                                    if (HasEntry(hitEntity))
                                        ArmTimer(FindEntry(hitEntity));
                                    NativeCalls.SetPedToRagdoll((Ped)hitEntity, 1000, 1000, NativeCalls.TRagdollType.try_toStand, true, true, false);
                                }
                                else if (IsStateEnabled(hitEntity))
                                {
                                    NativeCalls.DamageVehicle((Vehicle)hitEntity, hitPosition, 125d, 125d, 0d, 1d, 0.2);
                                }
                                else
                                {
                                    hitEntity.Velocity = AddVectors(GetEntityVelocity(hitEntity), push);
                                    // A resulting velocity of exactly zero means the push had no
                                    // effect on the entity, and a small explosion is used to move
                                    // it instead.
                                    if (hitEntity.Velocity.Length() == 0f)
                                        NativeCalls.AddExplosion(hitEntity.Position.Around(0.25f), NativeCalls.TExplosionType.Tanker, 0.5, 0d, false, false, null);
                                    // Striking something attached to, or within 1 of, a tracked
                                    // player arms that player's timer. The rest of the impact is
                                    // then skipped.
                                    foreach (ActionHelper helper in PedScript.playerRecords)
                                    {
                                        bool near = IsAttachedTo4(hitEntity, helper.Ped)
                                            || OffsetInWorld(hitEntity, default(Vector3)).DistanceTo(GetEntityPosition(helper.Ped)) < 1f;
                                        if (near)
                                        {
                                            ArmTimer(helper);
                                            return;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Otherwise Target is treated as standing still. A vehicle hit
                                // pins Target in place, and the push is the reverse of the hit
                                // entity's velocity.
                                if (IsStateEnabled(hitEntity))
                                {
                                    pinStart = GetNow();
                                    pinPosition = GetEntityPosition(Target);
                                }
                                push = ScaleVector(GetEntityVelocity(hitEntity), -1f);
                                if (push.Length() < 10f)
                                {
                                    push = ScaleVector(Vector3.Normalize(push), 10f);
                                    lift = 0.1;
                                }
                                // Same blend as above, with the direction toward the hit entity
                                // weighted 1.5 and the result scaled by 1.5.
                                push = ScaleVector(ScaleVector(Vector3.Normalize(AddVectors(NormalizeVector(push), ScaleVector(NormalizeVector(SubtractVectors(GetEntityPosition(hitEntity), GetEntityPosition(Target))), 1.5f))), push.Length()), 1.5f);

                                if (IsStateEnabled(hitEntity))
                                {
                                    NativeCalls.DamageVehicle((Vehicle)hitEntity, hitPosition, 125d, 125d, 0d, 1d, 0.2);
                                }
                                else if (IsActiveState(hitEntity))
                                {
                                    SetEntityVelocity(hitEntity, GetEntityVelocity(hitEntity) + push * (float)force);
                                    if (GetEntityVelocity(hitEntity).Length() == 0f)
                                        NativeCalls.AddExplosion(hitEntity.Position.Around(0.25f), NativeCalls.TExplosionType.Tanker, 0.5, 0d, false, false, null);
                                    foreach (ActionHelper helper in PedScript.playerRecords)
                                    {
                                        bool near = hitEntity.IsAttachedTo((Entity)helper.Ped)
                                            || OffsetInWorld(hitEntity, default(Vector3)).DistanceTo(((Entity)helper.Ped).Position) < 1f;
                                        if (near)
                                        {
                                            ArmTimer(helper);
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    lift = 0d;
                                    spin = 0d;
                                    foreach (ActionHelper helper in PedScript.playerRecords)
                                    {
                                        if (IsEqualObjects(hitEntity, helper.Ped))
                                        {
                                            ArmTimer(helper);
                                            return;
                                        }
                                    }
                                }
                            }

                            // Target is released as soon as the struck entity is moving at all.
                            if (GetEntityVelocity(hitEntity).Length() > 0f)
                                ReleaseEntity(Target);
                            // A vehicle on all four wheels is stopped first, so the force below
                            // sets its motion instead of adding to its current speed.
                            if (IsStateEnabled(hitEntity) && IsVehicleOnAllWheels((Vehicle)hitEntity))
                                NativeCalls.SetVelocity(hitEntity, 0, 0, 0);

                            // A strength above 0.8 needs one of the speeds to exceed 16, which is
                            // 0.8 times 20.
                            if (strength > 0.8)
                            {
                                Model model = GetEntityModel(hitEntity);
                                if (model.IsBicycle || model.IsQuadbike || hitEntity.Model.IsBike)
                                {
                                    // Riders are copied before being knocked off, because they are
                                    // no longer occupants afterwards.
                                    List<Ped> riders = new List<Ped>();
                                    riders.AddRange((IEnumerable<Ped>)NativeCalls.GetOccupants((Vehicle)hitEntity));
                                    NativeCalls.KnockOffOccupants((Vehicle)hitEntity, null, default(WeaponHash), true);
                                    foreach (Ped rider in riders)
                                    {
                                        try
                                        {
                                            NativeCalls.SetPedToRagdoll(rider, 2000, 2000, NativeCalls.TRagdollType.try_toStand, true, true, false);
                                            // Riders get the same push, lift and spin as the
                                            // vehicle, scaled by force, after a two second
                                            // ragdoll.
                                            SetEntityVelocity(rider, push * (float)force);
                                            ApplyForceWithOffset(rider, ScaleVector(AddVectors(push, ScaleVector(GetWorldUp(), 15f) * (float)lift), (float)force), ScaleVector(AddVectors(GetWorldNorth(), GetWorldEast()), (float)spin));
                                        }
                                        catch (Exception ex)
                                        {
                                            SetErrorState(ex);
                                            ClearErrorState();
                                        }
                                    }
                                }
                            }

                            ApplyForceWithOffset(hitEntity, ScaleVector(AddVectors(push, ScaleVector(GetWorldUp() * 15f, (float)lift)) * (float)force, (float)ComputeForwardForce()), ScaleVector(GetWorldNorth() + GetWorldEast(), (float)spin));

                            bool trainHit = false;
                            // A train counts as hit if it moves faster than 5, or if Target hits
                            // it faster than 20.
                            if (NativeCalls.IsVehicle(hitEntity) && GetEntityModel(hitEntity).IsTrain)
                                trainHit = GetEntityVelocity(hitEntity).Length() > 5f || GetEntityVelocity(Target).Length() > 20f;
                            if (trainHit)
                            {
                                ((NativeCalls.EffectHost)PedScript.ragdollService).Apply(hitEntity, (Ped)Target, false, false);
                                // A slow Target hit by a train is pinned, so the effect is not
                                // followed by Target drifting away.
                                if (GetEntityVelocity(Target).Length() < 5f)
                                {
                                    pinStart = GetNow();
                                    pinPosition = GetEntityPosition(Target);
                                }
                            }
                        }
                    }

                    // For 500 ms after a pin, Target's velocity is set to ten times its offset
                    // from the pin point. For example, an offset of 0.2 gives a speed of 2 back
                    // toward the pin.
                    if (mm.Now.Subtract(pinStart).TotalMilliseconds < 500d)
                        ((Entity)Target).Velocity = ScaleVector(SubtractVectors(pinPosition, GetEntityPosition(Target)), 10f);
                }
                catch (Exception ex)
                {
                    // Any failure in the scan or impact is recorded and cleared, so one bad entity
                    // cannot stop later updates.
                    SetErrorState(ex);
                    ClearErrorState();
                }
            }
        }
    }
}
