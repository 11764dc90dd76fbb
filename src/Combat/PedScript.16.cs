using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using GTA;
using GTA.Math;
using GTA.Native;
using Engine;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class AimTracker
        {
            /// <summary>
            /// Constructor: records the ped, finds the weapon prop attached to it, and takes a prop
            /// handle from the shared pool or makes a new one. With deferred set it stops after the
            /// basic state is reset.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public AimTracker(Ped ped, Boolean deferred = false) : base()
            {
                Prop[] nearbyProps;
                Int32 index;
                Prop candidate;
                Boolean isHeldWeapon;
                Model model;
                ResetState();
                Pedestrians = new List<Int32>();
                Owner = null;
                ExcludedEntity = null;
                Context = null;
                IsActive = true;
                ExcludedEntity = ped;
                if (deferred)
                {
                    return;
                }

                if (!IsGameReady())
                {
                    return;
                }

                // Only props within 1 unit of the ped count; the first match wins.
                nearbyProps = (Prop[])GetNearbyProps(GetEntityPosition(ExcludedEntity), 1f);
                for (index = 0; index < nearbyProps.Length; index++)
                {
                    candidate = nearbyProps[index];
                    try
                    {
                        isHeldWeapon = false;
                        if (NativeCalls.EntityExists(candidate))
                        {
                            model = GetEntityModel(candidate);
                            Int32 propHash = model.Hash;
                            // The held weapon model is read again for each candidate, so a weapon
                            // switch during the scan changes the match.
                            model = GetWeaponModel(((WeaponCollection)GetPedWeapons(ExcludedEntity)).Current);
                            if (propHash == model.Hash)
                            {
                                // A prop with the same model that is not attached to the ped is
                                // skipped.
                                isHeldWeapon = IsAttachedTo3(candidate, ExcludedEntity);
                            }
                        }

                        if (isHeldWeapon)
                        {
                            Owner = candidate;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing candidate is skipped and the scan goes on to the next prop.
                        ProjectData.SetProjectError(ex);
                        ClearProjectError();
                    }
                }

                // With no held weapon found, Context stays null and Execute will never take the
                // active branch's prop path.
                if (!IsEntityValid(Owner))
                {
                    return;
                }

                Position = ((Entity)Owner).Position;
                Context = null;
                // Handles come back into entityList when Execute ends, so pooled ones are reused
                // before a new one is created.
                if (GetHandleCount(PedScript.entityList) > 0)
                {
                    Context = PedScript.entityList[0];
                    RemoveHandleAt(PedScript.entityList, 0);
                }

                if (Context == null)
                {
                    Context = new NativeCalls.EntityHandle((string)NativeCalls.DefaultModelName, NativeCalls.EntityHandle.TEntType.Props, default(Vector3), default(Vector3), false, 50, (Vehicle)null, VehicleSeat.Driver);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private Prop GetCurrentProp()
            {
                Prop current;
                Boolean hasContext;
                // Returns null until Context is set, so callers must pass the result through
                // IsEntityValid first.
                hasContext = Context != null;
                if (hasContext)
                {
                    current = (Prop)((NativeCalls.EntityHandle)Context).Target;
                }
                else
                {
                    current = null;
                }

                return current;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Execute()
            {
                try
                {
                    // The first pass that has a valid prop launches it; every pass after that
                    // moves it.
                    Boolean active = IsActive;
                    if (active)
                    {
                        if (IsEntityValid(GetCurrentProp()))
                        {
                            // Cleared before the effects start, so this setup runs at most once
                            // for this tracker.
                            IsActive = false;
                            SetEntityVisible(GetCurrentProp(), false);
                            ((Entity)GetCurrentProp()).AttachTo((Entity)NativeCalls.PlayerEntity, 0, GetOffsetFromWorld(NativeCalls.PlayerEntity, Position), ZeroVector());
                            Vector3 launch = ScaleVectorNative(Vector3.Normalize(SubtractVectors(GetOffsetInWorld(Owner, RightVector()), ((Entity)Owner).GetOffsetInWorldCoords(ZeroVector()))), 0d) + new Vector3(-2.8f, 0f, 3f);
                            Origin = NativeCalls.AdjustVector(launch);
                            Pedestrians.Add(NativeCalls.StartParticleLoop(GetCurrentProp(), GetNativeHash(45686), GetNativeHash(45724), ZeroVector(), ZeroVector(), 0.0001, 5d, false, 1500, (Entity)GetPlayerCharacter(GetPlayer()), -1d, -1d, true));
                            Pedestrians.Add(NativeCalls.StartParticleLoop(GetCurrentProp(), GetNativeHash(45750), GetNativeHash(45392), ZeroVector(), ZeroVector(), 0.35, 0.5, false, 1500, (Entity)GetPlayerCharacter(GetPlayer()), -1d, -1d, true));
                            // Colours index Pedestrians by position, which only holds while the
                            // two particle loops above are the first entries.
                            DrawGreenMarker(Pedestrians[0], 50d, 255d, 50d);
                            DrawGreenMarker(Pedestrians[1], 50d, 200d, 50d);
                            // The one-second flight limit is measured from this time.
                            Timestamp = GetCurrentTime();
                        }
                        else
                        {
                            NativeCalls.EntityHandle.TStatus status = ((NativeCalls.EntityHandle)Context).Status;
                            // A default status means the handle is still pending, so the check is
                            // tried again on the next pass.
                            if (status != default(NativeCalls.EntityHandle.TStatus) && status != NativeCalls.EntityHandle.TStatus.Success)
                            {
                                Context = null;
                                throw new Exception((string)GetNativeHash(45790));
                            }
                        }

                        return;
                    }

                    DateTime now = GetCurrentTime();
                    TimeSpan elapsed = now.Subtract(Timestamp);
                    Double milliseconds = elapsed.TotalMilliseconds;
                    // Flight ends with an exception once 1000 ms have passed; the catch block does
                    // the cleanup.
                    if (!(milliseconds < 1000d))
                    {
                        throw new Exception((string)GetNativeHash(17030));
                    }

                    // Each pass moves the prop two Origin lengths, so a unit Origin gives 2 units
                    // per pass.
                    Position = AddVectors(Position, Origin * 2f);
                    AttachEntity(GetCurrentProp(), NativeCalls.PlayerEntity, 0, ((Entity)NativeCalls.PlayerEntity).GetOffsetFromWorldCoords(Position), ZeroVector());
                    // A short ray ahead is cast first; the capsule check runs only if the ray
                    // finds nothing usable.
                    RaycastResult hit = RaycastWorld(Position, AddVectors(Position, Origin * 0.3f), IntersectOptions.Everything, Owner);
                    List<Vector3> impacts = new List<Vector3>();
                    // Hits within 1 unit of the weapon are ignored so the thrower's hand does not
                    // set off a blast.
                    if (hit.DitHitAnything && hit.HitCoords.DistanceTo(GetEntityPosition(Owner)) > 1f)
                    {
                        impacts.Add(hit.HitCoords);
                    }
                    else
                    {
                        hit = RaycastCapsule(Position, Position, 0.2f, IntersectOptions.Everything, Owner);
                        if (hit.DitHitAnything && hit.HitCoords.DistanceTo(GetEntityPosition(Owner)) > 1f)
                        {
                            impacts.Add(hit.HitCoords);
                        }
                    }

                    foreach (Vector3 impact in impacts)
                    {
                        ProcessBlast(impact, true, false);
                    }

                    if (GetVectorCount(impacts) > 0)
                    {
                        // Any blast ends the flight by way of the shared cleanup below.
                        throw new Exception((string)GetNativeHash(45820));
                    }
                }
                catch (Exception auto001)
                {
                    SetProjectError(auto001);
                    var ex = auto001;
                    if (IsEntityValid(GetCurrentProp()))
                    {
                        if (Context != null)
                        {
                            PedScript.entityList.Add((NativeCalls.EntityHandle)Context);
                        }

                        SetEntityVisible(GetCurrentProp(), false);
                        AttachToEntity(GetCurrentProp(), NativeCalls.PlayerEntity, 0);
                    }

                    foreach (Int32 ar in Pedestrians)
                    {
                        // -1 marks a loop that never started and is skipped.
                        if (ar == -1)
                        {
                            continue;
                        }

                        SetNativeMode(ar);
                    }

                    throw new Exception((string)GetExceptionMessage(ex));
                }
            }
        }
    }
}
