using System;
using System.Collections.Generic;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PositionSmoother
        {
            public void UpdateSmoothing()
            {
                int duration = 250;
                bool falling = target.Z < 0f;
                if (falling)
                {
                    // Falling targets get a longer window: 250 ms plus 250 ms for each unit of
                    // depth below zero, rounded. For example, Z = -2 gives 250 + 500 = 750 ms. The
                    // checked cast throws rather than wrapping if the sum exceeds int range.
                    duration = checked((int)RoundValue(duration + 250f * AbsoluteValue(target.Z)));
                }
                DateTime now = GetCurrentTime();
                TimeSpan elapsed = now.Subtract(lastUpdate);
                double progress = elapsed.TotalMilliseconds / duration;
                // Once a full duration has passed since lastUpdate, this throws instead of moving
                // anything, so callers must expect an exception to end the smoothing.
                if (progress >= 1d)
                {
                    throw new Exception((string)LookupMessage(17030));
                }
                Vector3 offset = target;
                // The offset sinks by up to 0.5 as progress runs from 0 to 1. For example, target
                // Z = -2 at progress 0.4 gives -2.2.
                offset.Z = (float)(target.Z - 0.5 * progress);
                // Each call adds 1.25% of the offset to origin, so the total drift depends on how
                // often this is called, not on elapsed time.
                origin = AddVectors(origin, ScaleVector(offset, 0.0125f));
                Engine.NativeCalls.egf(entityHandle, Engine.NativeCalls.eqv(origin), default(Vector3));
                // Intensity falls linearly from 0.3 toward 0 but is floored at 0.02. For example,
                // progress 0.95 gives 0.015, which is raised to 0.02.
                SetEntityIntensity(entityHandle, Maximum(0.02, 0.3 * (1d - progress)));
            }

            public void ReleaseTrackedEntity()
            {
                // A zero handle means no entity is tracked, so there is nothing to delete.
                if (entityHandle != 0)
                {
                    DeleteEntity(entityHandle);
                }
            }

            internal static void InitializeHost()
            {
                ScriptHost.Bootstrap.kjx();
            }

            internal static object LookupMessage(int id)
            {
                return Localization.HashLookup.kgy(id);
            }

            internal static DateTime GetCurrentTime()
            {
                return DateAndTime.Now;
            }

            internal static bool HasNoInstance() => activeInstance == null;

            internal static PositionSmoother GetInstance() => (PositionSmoother)activeInstance;

            internal static float AbsoluteValue(float value)
            {
                return Math.Abs(value);
            }

            internal static double RoundValue(double value)
            {
                return Math.Round(value);
            }

            internal static Vector3 ScaleVector(Vector3 vector, float factor)
            {
                return vector * factor;
            }

            internal static Vector3 AddVectors(Vector3 first, Vector3 second)
            {
                return first + second;
            }

            internal static double Maximum(double first, double second)
            {
                return Math.Max(first, second);
            }

            internal static void SetEntityIntensity(int handle, double value)
            {
                Engine.NativeCalls.egg(handle, value);
            }

            internal static void DeleteEntity(int handle)
            {
                Engine.NativeCalls.egm(handle);
            }
        }

        private partial class PedTracker
        {
            public List<PedTracker.EntityHelpers> TrackedPeds;
            private int relationshipGroup;
            private static object activeTracker;

            public void PruneMissingPeds()
            {
                // Iterating backwards lets RemoveAt drop the current entry without skipping the
                // next one.
                for (int index = TrackedPeds.Count - 1; index >= 0; index--)
                {
                    try
                    {
                        UpdateTrackedPed(TrackedPeds[index]);
                    }
                    catch (Exception ex)
                    {
                        // Any exception from a ped's update removes that ped. This includes the
                        // throw for a dead ped in UpdateSighting. Its blip is cleared, the entry
                        // is dropped, and the error state is reset.
                        RecordError(ex);
                        RemoveTrackedPed(TrackedPeds[index]);
                        TrackedPeds.RemoveAt(index);
                        ProjectData.ClearProjectError();
                    }
                }
            }

            internal static object LookupLabel(int id)
            {
                return Localization.HashLookup.kgy(id);
            }

            internal static bool HasNoTracker() => activeTracker == null;

            internal static PedTracker GetTracker() => (PedTracker)activeTracker;

            internal static void UpdateTrackedPed(object tracked) => ((PedTracker.EntityHelpers)tracked).UpdateSighting();

            internal static void RecordError(object error)
            {
                ProjectData.SetProjectError((Exception)error);
            }

            internal static void RemoveTrackedPed(object tracked) => ((PedTracker.EntityHelpers)tracked).remove();

            public partial class EntityHelpers
            {
                private object ownerTracker;
                private object spawnedEntity;
                private DateTime firstSightingTime;
                private DateTime lastSightingTime;
                private object targetPed;
                public bool HasLineOfSight;
                public bool IsAlerted;
                private bool isHostile;
                private List<Entity> nearbyEntities;
                private static object cache;

                public EntityHelpers(PedTracker owner, Vector3 position, double angle)
                {
                    InitializeTracking();
                    HasLineOfSight = false;
                    IsAlerted = false;
                    isHostile = true;
                    nearbyEntities = new List<Entity>();
                    ownerTracker = owner;
                    Engine.NativeCalls.eoa(position, 2d, true, true, true, "");
                    spawnedEntity = new Engine.NativeCalls.EntityHandle((string)LookupPrompt(70234), Engine.NativeCalls.EntityHandle.TEntType.Peds, position, Engine.NativeCalls.ecn(CalculateVector(angle), 0d), false, 50, (Vehicle)null, VehicleSeat.Driver);
                }

                public void UpdateSighting()
                {
                    // Dead entries are pruned from nearbyEntities only when globalCounter is a
                    // multiple of 200. Between prunes the list may hold dead peds, and those still
                    // count as claimed for other spawns.
                    if (PedScript.globalCounter % 200 == 0)
                    {
                        for (int index = nearbyEntities.Count - 1; index >= 0; index--)
                        {
                            if (!IsEntityAlive(nearbyEntities[index]))
                            {
                                RemoveListItemAt(nearbyEntities, index);
                            }
                        }
                    }

                    // An invalid entity returns quietly rather than throwing, so the entry stays
                    // in TrackedPeds.
                    if (!IsValidEntity(((Engine.NativeCalls.EntityHandle)spawnedEntity).htt))
                    {
                        return;
                    }
                    Ped self = (Ped)((Engine.NativeCalls.EntityHandle)spawnedEntity).htt;
                    if (!self.IsAlive)
                    {
                        // A dead ped throws so that PruneMissingPeds removes the entry and its
                        // blip.
                        throw new Exception((string)LookupPrompt(70272));
                    }

                    // isHostile starts true and is cleared here, so the blip, weapon and group
                    // setup runs only once per spawn.
                    if (isHostile)
                    {
                        isHostile = false;
                        self.AddBlip();
                        ((Blip)GetCurrentBlip(self)).Scale = 0.85f;
                        SetBlipColor(GetCurrentBlip(self), BlipColor.Red);
                        SetBlipName(GetCurrentBlip(self), LookupPrompt(70284));
                        ((WeaponCollection)GetPedWeapons(self)).Give(WeaponHash.HeavySniper, 1000, true, true);
                        // Registering the handle keeps every spawned ped out of the candidate
                        // lists of all spawns.
                        PedScript.pedHandles.Add(self.Handle);
                        SetRelationshipGroup(self, ((PedTracker)ownerTracker).relationshipGroup);
                        lastSightingTime = GetNow();
                    }

                    DateTime now = DateAndTime.Now;
                    TimeSpan elapsed = now.Subtract(lastSightingTime);
                    // Nothing happens until 2 seconds after the one-time setup.
                    if (elapsed.TotalMilliseconds < 2000d)
                    {
                        return;
                    }
                    now = GetNow();
                    elapsed = now.Subtract(firstSightingTime);
                    if (!(elapsed.TotalMilliseconds > 1000d))
                    {
                        return;
                    }

                    HasLineOfSight = Engine.NativeCalls.epv(self, GetPlayerCharacter(GetPlayer()), 1) || IsSameTarget(self, GetPlayerCharacter(GetPlayer()));
                    // While the ped is already shooting, the current task is left alone and the
                    // target is not re-picked.
                    if (self.IsShooting)
                    {
                        return;
                    }

                    // The target is re-chosen on every pass that gets this far. If nothing
                    // qualifies, no new task is given.
                    targetPed = null;
                    if (IsAlerted)
                    {
                        targetPed = GetPlayerCharacter(GetPlayer());
                    }
                    else
                    {
                        Ped[] nearby = World.GetNearbyPeds(self, 175f);
                        for (int index = 0; index < nearby.Length; index++)
                        {
                            Ped candidate = nearby[index];
                            try
                            {
                                bool eligible = false;
                                if (IsValidEntity(candidate) && candidate.IsAlive && !PedScript.pedHandles.Contains(candidate.Handle))
                                {
                                    // The player is a candidate only while this spawn has line of
                                    // sight to them. Other peds need only pass the checks below.
                                    if (!MatchesTarget(candidate, Game.Player.Character) || HasLineOfSight)
                                    {
                                        if (Engine.NativeCalls.eoy(self, candidate, 17))
                                        {
                                            eligible = !IsPedInVehicle(candidate);
                                        }
                                    }
                                }

                                if (eligible)
                                {
                                    bool claimed = false;
                                    // The player is never treated as claimed, so several spawns
                                    // may pick the player at once.
                                    if (!Engine.NativeCalls.eqb(candidate, GetPlayerCharacter(GetPlayer())))
                                    {
                                        foreach (EntityHelpers other in ((PedTracker)ownerTracker).TrackedPeds)
                                        {
                                            // This spawn's own claims are skipped, so it can keep
                                            // re-picking peds it already chose.
                                            if (MatchesTarget(((Engine.NativeCalls.EntityHandle)other.spawnedEntity).htt, self))
                                            {
                                                continue;
                                            }
                                            foreach (Entity entity in other.nearbyEntities)
                                            {
                                                if (Engine.NativeCalls.eqb(candidate, entity))
                                                {
                                                    claimed = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (claimed)
                                    {
                                        continue;
                                    }

                                    // The ray runs from 1 unit above this ped to 0.5 units above
                                    // the candidate and tests map geometry only. Any hit rejects
                                    // the candidate.
                                    RaycastResult ray = RaycastWorld(GetEntityPosition(self) + GetWorldUp(), AddVectors(GetEntityPosition(candidate), ScaleVector(GetWorldUp(), 0.5f)), IntersectOptions.Map);
                                    if (!ray.DitHitAnything)
                                    {
                                        targetPed = candidate;
                                        // Adding the candidate here is what marks it as claimed
                                        // for the other spawns. The handle check avoids duplicate
                                        // entries.
                                        if (!Engine.NativeCalls.emx(nearbyEntities, candidate.Handle))
                                        {
                                            nearbyEntities.Add(candidate);
                                        }
                                        // Once the player has been picked, IsAlerted stays true,
                                        // and later passes target the player directly without
                                        // scanning.
                                        if (MatchesTarget(targetPed, GetPlayerCharacter(GetPlayer())))
                                        {
                                            IsAlerted = true;
                                        }
                                    }
                                }

                                // The first accepted candidate ends the scan, so peds earlier in
                                // the nearby array win.
                                if (IsValidEntity(targetPed))
                                {
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure on one candidate is cleared and the scan continues
                                // with the next ped.
                                ProjectData.SetProjectError(ex);
                                ClearError();
                            }
                        }
                    }

                    if (!IsValidEntity(targetPed))
                    {
                        return;
                    }
                    self.BlockPermanentEvents = true;
                    if (IsEntityAlive(targetPed))
                    {
                        Vector3 aim = GetEntityPosition(targetPed);
                        // When the handle is valid, the shot is aimed at the head bone; otherwise
                        // it is aimed at the entity position.
                        if (IsHandleValid(targetPed))
                        {
                            aim = GetBoneCoord3((Ped)targetPed, Bone.SKEL_Head);
                        }
                        // The ped fires at a fixed point for 2000 ms and does not follow a moving
                        // target.
                        ShootAtTarget(GetPedTask(self), aim, 2000);
                    }
                    SetKeepTask(self, true);
                }

                public void remove()
                {
                    // The blip is removed only when the entity still exists and carries a tracked
                    // blip; otherwise nothing is done.
                    if (!Engine.NativeCalls.ecz(((Engine.NativeCalls.EntityHandle)spawnedEntity).htt))
                    {
                        return;
                    }
                    if (!IsTrackedBlip(GetCurrentBlip(((Engine.NativeCalls.EntityHandle)spawnedEntity).htt)))
                    {
                        return;
                    }
                    RemoveBlip(GetCurrentBlip(((Engine.NativeCalls.EntityHandle)spawnedEntity).htt));
                }

                internal static void InitializeTracking()
                {
                    ScriptHost.Bootstrap.kjx();
                }

                internal static object LookupPrompt(int id)
                {
                    return Localization.HashLookup.kgy(id);
                }
            }
        }
    }
}
