using System;
using System.Collections.Generic;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic;

namespace App
{
    public partial class MediaPlayer
    {
        public partial class Squad
        {
            public partial class Combatant
            {
                /// <summary>
                /// Picks this combatant's target at most once a second; returns false only when
                /// throttled, true after any scan (or when a held target is kept under allowAll).
                /// Value may end up null when no candidate survives the filters.
                /// </summary>
                private bool UpdateEngagement()
                {
                    // A dropped target is kept in cachedState for 9 seconds so it is not picked
                    // again right away; after that it becomes eligible again.
                    bool expired = false;
                    if (hasCache)
                    {
                        DateTime checkTime = GetNow();
                        expired = checkTime.Subtract(spawnTime).TotalSeconds > 9d;
                    }
                    if (expired)
                    {
                        hasCache = false;
                        cachedState = null;
                    }

                    // Throttle: scans closer than 1000 ms apart are skipped, so the expensive
                    // world-entity sweep runs at most once per second.
                    DateTime now = GetNow();
                    if (now.Subtract(lastScanTime).TotalMilliseconds < 1000d)
                    {
                        return false;
                    }
                    lastScanTime = GetNow();

                    if (IsAvailable(Value))
                    {
                        bool retarget;
                        // Weak targets (max health under 300) are rotated after 10 seconds unless
                        // allowAll is set; everything else is held for 30 seconds. This check
                        // reads DateAndTime.Now while the others use GetNow, so the two clocks
                        // must agree.
                        if (GetMaxHealth(Value) < 300 && DateAndTime.Now.Subtract(lastCheck).TotalMilliseconds > 10000d && !allowAll)
                        {
                            retarget = true;
                        }
                        else
                        {
                            retarget = GetNow().Subtract(lastCheck).TotalMilliseconds > 30000d;
                        }

                        if (retarget)
                        {
                            lastCheck = GetNow();
                            Release(Key);
                            // Only a visible target with max health under 1000 is remembered as
                            // recently dropped; stronger or hidden ones may be re-picked on the
                            // very next scan.
                            if (!IsHidden && GetMaxHealth(Value) < 1000)
                            {
                                cachedState = Value;
                                spawnTime = DateAndTime.Now;
                                hasCache = true;
                            }
                            Value = null;
                            isVisible = true;
                        }

                        // With allowAll, a target that survived the timeout is kept and no new
                        // scan runs; after a retarget Value is null so the scan proceeds.
                        if (allowAll && IsAvailable(Value))
                        {
                            return true;
                        }
                    }

                    // Combat settings are reapplied to the player character on every scan that
                    // gets this far, not only when a target is chosen.
                    Engine.NativeCalls.ApplyCombatSettings(((Player)GetPlayer()).Character, 100d, true, true, 100, -1d, true);
                    List<Entity> entities = Engine.NativeCalls.GetWorldEntities();
                    Engine.NativeCalls.SortEntitiesByDistance(ref entities, GetOrigin(), true);

                    // Handled combatants search around anchor; the other branch searches around
                    // Key and may include the player.
                    if (IsHandled)
                    {
                        bool anchorIsNew = false;
                        if (Engine.NativeCalls.Exists(anchor))
                        {
                            // The anchor is added to the squad blacklist once, so the later world
                            // sweep never offers it as a target.
                            anchorIsNew = !((Squad)owner).blacklistIds.Contains(GetHandle(anchor));
                        }
                        if (anchorIsNew)
                        {
                            ((Squad)owner).blacklistIds.Add(GetHandle(anchor));
                        }

                        ClearPeds(nearbyPeds);
                        List<Ped> candidates = new List<Ped>();
                        List<Ped> closePeds = new List<Ped>();
                        candidates.AddRange(FindPedsByTracking());
                        nearbyPeds.AddRange(candidates);

                        // Walks backwards so RemovePedAt does not shift indices still to be
                        // visited. Dead peds and peds farther than 50 from anchor are dropped;
                        // dropped ones within 5 of anchor are set aside in closePeds as a
                        // fallback.
                        for (int i = CountPeds(nearbyPeds) - 1; i >= 0; i--)
                        {
                            bool drop;
                            if (!IsEntityAlive(nearbyPeds[i]))
                            {
                                drop = true;
                            }
                            else
                            {
                                Vector3 current = nearbyPeds[i].Position;
                                drop = current.DistanceTo(((Entity)anchor).Position) > 50f;
                            }

                            if (drop)
                            {
                                Vector3 position = GetPosition(nearbyPeds[i]);
                                if (position.DistanceTo(GetPosition(anchor)) < 5f)
                                {
                                    closePeds.Add(nearbyPeds[i]);
                                }
                                RemovePedAt(nearbyPeds, i);
                            }
                        }

                        // Second pass measured from Key. Note a ped farther than 50 can never also
                        // be within 5, so this pass only removes and adds nothing to closePeds.
                        if (nearbyPeds.Count == 0)
                        {
                            nearbyPeds.AddRange(candidates);
                            for (int j = CountPeds(nearbyPeds) - 1; j >= 0; j--)
                            {
                                Vector3 position = GetPosition(nearbyPeds[j]);
                                if (position.DistanceTo(GetPosition(Key)) > 50f)
                                {
                                    position = GetPosition(nearbyPeds[j]);
                                    bool keep = false;
                                    if (position.DistanceTo(GetPosition(Key)) < 5f)
                                    {
                                        keep = !Engine.NativeCalls.ContainsHandle(closePeds, GetHandle(nearbyPeds[j]));
                                    }
                                    if (keep)
                                    {
                                        closePeds.Add(nearbyPeds[j]);
                                    }
                                    nearbyPeds.RemoveAt(j);
                                }
                            }
                        }

                        // The close-but-dropped peds are used only when nothing better remains.
                        if (CountPeds(nearbyPeds) == 0 && CountPeds(closePeds) > 0)
                        {
                            nearbyPeds.AddRange(closePeds);
                        }

                        // Full world sweep runs only when every tracked source came up empty and
                        // isEnabled is false; isEnabled is reset just after, so a set flag
                        // suppresses this sweep for one scan only.
                        if (CountPeds(nearbyPeds) == 0 && !isEnabled)
                        {
                            ClearPeds(candidates);
                            foreach (Entity entity in Engine.NativeCalls.GetWorldEntities())
                            {
                                if (IsAvailable(entity) && IsEligible(entity) && IsEntityAlive(entity) && !((Squad)owner).blacklistIds.Contains(GetHandle(entity)))
                                {
                                    candidates.Add((Ped)entity);
                                }
                            }

                            // Peds near anchor are preferred; peds near Key are tried only if none
                            // were near anchor.
                            foreach (Ped ped in candidates)
                            {
                                if (Engine.NativeCalls.IsNearby(anchor, ped))
                                {
                                    nearbyPeds.Add(ped);
                                }
                            }

                            if (CountPeds(nearbyPeds) == 0)
                            {
                                foreach (Ped ped in candidates)
                                {
                                    if (Engine.NativeCalls.IsNearby(Key, ped))
                                    {
                                        nearbyPeds.Add(ped);
                                    }
                                }
                            }
                        }

                        isEnabled = false;

                        // Untracked peds take priority; tracked ones are used only when no
                        // untracked ped is left. Example: 2 tracked + 1 untracked gives a list of
                        // just the 1 untracked ped.
                        if (CountPeds(nearbyPeds) > 0)
                        {
                            List<Ped> tracked = new List<Ped>();
                            List<Ped> untracked = new List<Ped>();
                            foreach (Ped ped in nearbyPeds)
                            {
                                if (IsEntityTracked(ped))
                                {
                                    tracked.Add(ped);
                                }
                                else
                                {
                                    untracked.Add(ped);
                                }
                            }

                            nearbyPeds.Clear();
                            if (CountPeds(untracked) == 0)
                            {
                                nearbyPeds.AddRange(tracked);
                            }
                            else
                            {
                                nearbyPeds.AddRange(untracked);
                            }

                            // The recently dropped ped is removed from the pick list, which can
                            // empty it; then Value stays as it was (null after a retarget).
                            bool cachedPresent = false;
                            if (hasCache && IsAvailable(cachedState))
                            {
                                cachedPresent = Engine.NativeCalls.ContainsHandle(nearbyPeds, GetHandle(cachedState));
                            }
                            if (cachedPresent)
                            {
                                for (int k = nearbyPeds.Count - 1; k >= 0; k--)
                                {
                                    if (AreSame(nearbyPeds[k], cachedState))
                                    {
                                        nearbyPeds.RemoveAt(k);
                                    }
                                }
                            }

                            if (CountPeds(nearbyPeds) > 0)
                            {
                                // After sorting by distance to anchor, index 0 is the nearest; an
                                // attack order lasting 20000 ms is issued only without allowAll
                                // and only for an eligible ped.
                                Engine.NativeCalls.SortPedsByDistance(ref nearbyPeds, GetPosition(anchor), true);
                                Value = nearbyPeds[0];
                                bool attack = false;
                                if (!allowAll && Engine.NativeCalls.Exists(Value))
                                {
                                    attack = IsEligible(Value);
                                }
                                if (attack)
                                {
                                    ((Ped)Key).Task.FightAgainst((Ped)Value, 20000);
                                }
                            }
                        }

                        return true;
                    }
                    else
                    {
                        ClearPeds(nearbyPeds);
                        List<Ped> found = new List<Ped>();
                        List<Ped> distant = new List<Ped>();
                        found.AddRange(FindPedsByTracking());
                        nearbyPeds.AddRange(found);
                        // The player character is a candidate here, so in this branch the
                        // combatant may turn on the player.
                        nearbyPeds.Add((Ped)GetCharacter(GetPlayer()));

                        for (int m = CountPeds(nearbyPeds) - 1; m >= 0; m--)
                        {
                            // Eligible peds with max health 300 or more get their 50 and 5
                            // distance limits scaled by spawnRadius and minDistance; others use
                            // the plain limits. Example: spawnRadius 2 gives a 100 cut-off instead
                            // of 50.
                            double radiusScale = spawnRadius;
                            double distanceScale = minDistance;
                            bool unscaled = false;
                            if (Engine.NativeCalls.Exists(nearbyPeds[m]))
                            {
                                unscaled = GetPedMaxHealth(nearbyPeds[m]) < 300 || !IsEligible(nearbyPeds[m]);
                            }
                            if (unscaled)
                            {
                                radiusScale = 1d;
                                distanceScale = 1d;
                            }

                            Vector3 position = GetPosition(nearbyPeds[m]);
                            // A ped is dropped when beyond the scaled outer limit; it is kept as
                            // fallback in distant only when also inside the scaled inner limit,
                            // which needs minDistance large relative to spawnRadius.
                            if (position.DistanceTo(GetPosition(Key)) > 50d * radiusScale)
                            {
                                position = GetPosition(nearbyPeds[m]);
                                if (position.DistanceTo(GetPosition(Key)) < 5d * distanceScale)
                                {
                                    distant.Add(nearbyPeds[m]);
                                }
                                nearbyPeds.RemoveAt(m);
                            }
                        }

                        if (CountPeds(nearbyPeds) == 0 && CountPeds(distant) > 0)
                        {
                            nearbyPeds.AddRange(distant);
                        }

                        bool addPlayer = false;
                        // A hidden combatant with nothing else to pick targets the player, if the
                        // player character is alive.
                        if (IsHidden && nearbyPeds.Count == 0 && CountPeds(distant) == 0)
                        {
                            addPlayer = IsEntityAlive(GetCharacter(GetPlayer()));
                        }
                        if (addPlayer)
                        {
                            nearbyPeds.Add(Game.Player.Character);
                        }

                        // World sweep filters on the squad's blockedIds (not blacklistIds as in
                        // the handled branch) and keeps only peds related to Key.
                        if (nearbyPeds.Count == 0)
                        {
                            ClearPeds(found);
                            foreach (Entity entity in Engine.NativeCalls.GetWorldEntities())
                            {
                                if (IsAvailable(entity) && IsEligible(entity) && entity.IsAlive && !((Squad)owner).blockedIds.Contains(GetHandle(entity)))
                                {
                                    found.Add((Ped)entity);
                                }
                            }

                            foreach (Ped ped in found)
                            {
                                if (AreRelated(Key, ped))
                                {
                                    nearbyPeds.Add(ped);
                                }
                            }
                        }

                        if (CountPeds(nearbyPeds) > 0)
                        {
                            List<Ped> tracked = new List<Ped>();
                            List<Ped> untracked = new List<Ped>();
                            foreach (Ped ped in nearbyPeds)
                            {
                                if (IsEntityTracked(ped))
                                {
                                    tracked.Add(ped);
                                }
                                else
                                {
                                    untracked.Add(ped);
                                }
                            }

                            nearbyPeds.Clear();
                            if (CountPeds(untracked) == 0)
                            {
                                nearbyPeds.AddRange(tracked);
                            }
                            else
                            {
                                nearbyPeds.AddRange(untracked);
                            }

                            bool cachedPresent = false;
                            if (hasCache && IsAvailable(cachedState))
                            {
                                cachedPresent = Engine.NativeCalls.ContainsHandle(nearbyPeds, GetHandle(cachedState));
                            }
                            if (cachedPresent)
                            {
                                for (int n = CountPeds(nearbyPeds) - 1; n >= 0; n--)
                                {
                                    if (Engine.NativeCalls.IsSamePed(nearbyPeds[n], cachedState))
                                    {
                                        RemovePedAt(nearbyPeds, n);
                                    }
                                }
                            }

                            // Same pick as the handled branch, but nearest to Key rather than to
                            // anchor.
                            if (CountPeds(nearbyPeds) > 0)
                            {
                                Engine.NativeCalls.SortPedsByDistance(ref nearbyPeds, ((Entity)Key).Position, true);
                                Value = nearbyPeds[0];
                                bool attack = false;
                                if (!allowAll && IsAvailable(Value))
                                {
                                    attack = IsEligible(Value);
                                }
                                if (attack)
                                {
                                    StartFight(GetTask(Key), (Ped)Value, 20000);
                                }
                            }
                        }

                        return true;
                    }
                }
            }
        }
    }
}
