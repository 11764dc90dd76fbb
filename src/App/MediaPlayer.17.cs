using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic.CompilerServices;

namespace App
{
    public partial class MediaPlayer
    {
        public partial class Squad
        {
            public partial class Combatant
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                public bool ScanEntity(Entity o)
                {
                    try
                    {
                        bool add = IsBlocked(o);
                        // When IsBlocked(o) is true, o is cast to Vehicle and each ped that eke
                        // returns for it is checked. One excluded ped rejects the whole vehicle
                        // before the vehicle itself is checked.
                        if (add)
                        {
                            foreach (Ped current in Engine.NativeCalls.eke((Vehicle)o))
                            {
                                if (AreSame(current, anchor) || Engine.NativeCalls.emx(nearbyEntities, GetHandle(current)) || (IsHandled && ((Squad)owner).blacklistIds.Contains(GetHandle(current))) || (IsHidden && ((Squad)owner).blockedIds.Contains(current.Handle)))
                                {
                                    return false;
                                }
                            }
                        }

                        // The entity is excluded if it is the anchor, if emx matches it against
                        // nearbyEntities, or if it is on the squad's blacklistIds (when IsHandled)
                        // or blockedIds (when IsHidden).
                        bool excluded = AreSame(o, anchor) || Engine.NativeCalls.emx(nearbyEntities, GetHandle(o)) || (IsHandled && ((Squad)owner).blacklistIds.Contains(o.Handle)) || (IsHidden && ((Squad)owner).blockedIds.Contains(GetHandle(o)));
                        return !excluded;
                    }
                    catch (Exception ex2)
                    {
                        RecordError(ex2);
                        ClearError();
                        return false;
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void UpdateTarget(bool o)
                {
                    allowAll = o;
                    if (IsHandled)
                    {
                        anchor = GetCharacter(GetPlayer());
                    }

                    if (!UpdateEngagement())
                    {
                        return;
                    }

                    // A ped target that is in a vehicle is swapped for its vehicle, and the ped is
                    // kept in previousCandidate so it can be restored at the end.
                    if (Engine.NativeCalls.edb(Value) && Engine.NativeCalls.ecz(((Ped)Value).CurrentVehicle))
                    {
                        previousCandidate = Value;
                        Value = GetVehicle((Ped)Value);
                    }

                    double num = baseRange;
                    double num2 = rangeScale;
                    // Targets with under 300 max health, or that fail IsEligible, use a factor of
                    // 1.0 on both distance limits instead of baseRange and rangeScale. For
                    // example, with baseRange 2.5 the target limit is 500 units, but a 200-health
                    // target drops back to 200.
                    if (IsAvailable(Value) && (GetMaxHealth(Value) < 300 || !IsEligible(Value)))
                    {
                        num = 1.0;
                        num2 = 1.0;
                    }

                    if (!allowAll && IsAvailable(Value))
                    {
                        Vector3 position = ((Entity)Value).Position;
                        bool tooFar = position.DistanceTo(GetOrigin()) > 200.0 * num || GetPosition(Key).DistanceTo(GetOrigin()) > 200.0 * num2;
                        // When IsHidden is set, the target is kept even past the limit if it, or
                        // the ped it replaced, is the player's character.
                        if (tooFar && (!IsHidden || (!AreSame(Value, GetCharacter(GetPlayer())) && !AreSame(previousCandidate, GetCharacter(GetPlayer())))))
                        {
                            Value = null;
                            previousCandidate = null;
                        }
                    }

                    // A target that fails ecz falls back to the anchor.
                    if (!Engine.NativeCalls.ecz(Value))
                    {
                        Value = anchor;
                        previousCandidate = null;
                    }

                    // A dead target is cleared unless allowAll is set, and lastScanTime is reset.
                    if (IsAvailable(Value) && !IsEntityAlive(Value) && !allowAll)
                    {
                        Value = null;
                        previousCandidate = null;
                        lastScanTime = GetNow();
                    }

                    if (IsEligible(Value) && IsAvailable(GetVehicle((Ped)Value)))
                    {
                        previousCandidate = Value;
                        Value = ((Ped)Value).CurrentVehicle;
                    }

                    // Only squads that are neither handled nor hidden search on their own. They
                    // search within 200 units with the flags (true, false) first and retry with
                    // (false, true) only if nothing is found.
                    if (!IsAvailable(Value) && !IsHandled && !IsHidden)
                    {
                        previousCandidate = null;
                        Value = FindTarget(GetOrigin(), 200.0, true, false);
                        if (!IsAvailable(Value))
                        {
                            Value = FindTarget(GetOrigin(), 200.0, false, true);
                        }
                    }

                    // If the remembered ped is no longer in the vehicle that eqb compares against
                    // the target, the target goes back to the ped itself.
                    if (IsAvailable(Value) && IsAvailable(previousCandidate) && !Engine.NativeCalls.eqb(GetVehicle((Ped)previousCandidate), Value))
                    {
                        Value = previousCandidate;
                        previousCandidate = null;
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                private List<Ped> FindPedsByFilter()
                {
                    List<Ped> found = new List<Ped>();
                    foreach (Entity entity in Engine.NativeCalls.edh())
                    {
                        try
                        {
                            // Because of the break, this returns at most one ped: the first
                            // tracked, living ped that edh yields.
                            if (Engine.NativeCalls.ecz(entity) && Engine.NativeCalls.edb(entity) && entity.IsAlive && ((IsHandled && ((Squad)owner).blacklistIds.Contains(entity.Handle)) || (IsHidden && ((Squad)owner).blockedIds.Contains(entity.Handle))))
                            {
                                found.Add((Ped)entity);
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one entity is recorded and then cleared, so the scan
                            // moves on to the next entity.
                            ProjectData.SetProjectError(ex);
                            ProjectData.ClearProjectError();
                        }
                    }

                    return found;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                private List<Ped> FindPedsByTracking()
                {
                    List<Ped> found = new List<Ped>();
                    foreach (Entity entity in Engine.NativeCalls.edh())
                    {
                        try
                        {
                            bool tracked;
                            if (Engine.NativeCalls.ecz(entity) && Engine.NativeCalls.edb(entity) && entity.IsAlive)
                            {
                                // Note that this checks the reverse pairing from FindPedsByFilter:
                                // blacklistIds for hidden squads, and blockedIds or excludedIds
                                // for handled squads.
                                tracked = (IsHidden && ((Squad)owner).blacklistIds.Contains(entity.Handle)) || (IsHandled && ((Squad)owner).blockedIds.Contains(entity.Handle)) || (IsHandled && ((Squad)owner).excludedIds.Contains(entity.Handle));
                            }
                            else
                            {
                                tracked = false;
                            }

                            if (tracked)
                            {
                                found.Add((Ped)entity);
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            ProjectData.SetProjectError(ex);
                            ProjectData.ClearProjectError();
                        }
                    }

                    return found;
                }
            }
        }
    }
}
