using GTA;
using GTA.Math;
using System.Runtime.CompilerServices;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ShowNotices()
            {
                // Clears state only when Level is above zero, so repeated calls after a reset do
                // nothing.
                if (Level > 0)
                {
                    Level = 0;
                    IsDirty2 = false;
                    IsDirty = false;
                    PreviousVelocity = 0.0;
                    if (IsActive)
                    {
                        Engine.NativeCalls.SetEnabled(false);
                    }

                    ReleaseThrusters();
                    Distance2 = 0.0;
                    Delay = 0.0;
                    IsAlerted = false;
                    HasCooldown = false;
                    IsCleanupNeeded = false;
                    IsAirborne2 = false;
                    IsLoaded = false;
                    Multiplier = 1.0;
                    LastPosition2 = default(Vector3);
                    LastHitTime = GetNow();
                    if (HasTarget2)
                    {
                        // The animations are stopped only while HasTarget2 is still true, before
                        // it is cleared below.
                        Engine.NativeCalls.StopAnimation(Target, Headline, Body, 1.5);
                        Engine.NativeCalls.StopAnimation(Target, LookupValue(8104), Localization.HashLookup.Get(43268), 1.5);
                        Engine.NativeCalls.StopAnimation(Target, LookupValue(8104), LookupValue(43208), 1.5);
                        Engine.NativeCalls.StopAnimation(Target, LookupValue(8104), LookupValue(47798), 1.5);
                        Engine.NativeCalls.StopAnimation(Target, Localization.HashLookup.Get(8104), LookupValue(48624), 1.5);
                        Engine.NativeCalls.StopAnimation(Target, Localization.HashLookup.Get(48672), LookupValue(45538), 1.5);
                        Engine.NativeCalls.StopAnimation(Target, LookupValue(7992), LookupValue(43046), 1.5);
                        Engine.NativeCalls.StopAnimation(Target, LookupValue(8374), LookupValue(47656), 1.5);
                        Engine.NativeCalls.StopAnimation(Target, LookupValue(8400), LookupValue(47680), 1.5);
                        ApplyEffects();
                    }

                    HasTarget2 = false;
                    // HitCount is applied only if the ped was busy, and before IsBusy is cleared.
                    if (IsBusy && HitCount > 0)
                    {
                        ApplyIntSetting(HitCount);
                    }

                    IsBusy = false;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void RefreshProximity()
            {
                // Runs only once per reset, since Charges becomes 1 and later calls skip this
                // block.
                if (Charges == 0)
                {
                    Charges = 1;
                    Records.Clear();
                    LastTarget = DefaultAnchor;
                    HasCooldown = true;
                    IsCleanupNeeded = true;
                    if (IsValidEntity(DefaultAnchor))
                    {
                        Vector3 anchorPosition = ((Entity)DefaultAnchor).Position;
                        // Two thresholds: more than 30 units away from the anchor sets
                        // IsAirborne2, within 15 units sets IsLoaded, so a distance of 20 sets
                        // neither.
                        IsAirborne2 = anchorPosition.DistanceTo(((Entity)Target).Position) > 30f;
                        anchorPosition = GetEntityPosition(DefaultAnchor);
                        IsLoaded = anchorPosition.DistanceTo(GetEntityPosition(Target)) < 15f;
                    }
                    else
                    {
                        // With no valid anchor the stored Direction4 position stands in for the
                        // anchor.
                        IsAirborne2 = Direction4.DistanceTo(((Entity)Target).Position) > 30f;
                        IsLoaded = Direction4.DistanceTo(GetEntityPosition(Target)) < 15f;
                    }

                    bar = GetNow();
                    SpawnTime = GetNow();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SyncEntries()
            {
                if (Current == null || Level == 0)
                {
                    if (GetRecordCount(Entries) == 0)
                    {
                        foreach (TaskBase task in Candidates2)
                        {
                            if (task.isVisible)
                            {
                                Entries.Add(task);
                            }
                        }

                        if (Entries.Count == 0)
                        {
                            Entries.Add((TaskBase)FirstPart);
                        }
                    }

                    // Walks backward so RemoveRecordAt does not shift indices still to be visited;
                    // entries with slot -1 have no sequencer binding and are always kept.
                    for (int index = checked(Entries.Count - 1); index >= 0; index = checked(index - 1))
                    {
                        if (Entries[index].slot == -1)
                        {
                            continue;
                        }

                        object binding = GetSequencerValue(Context, Entries[index].slot);
                        // A missing binding counts the same as a disabled one, and the entry is
                        // also dropped from the pending random order so it cannot be picked later.
                        if (binding == null || !((Engine.NativeCalls.ActionBinding.AttackEntry)binding).IsEnabled)
                        {
                            if (Selected2.Contains(Entries[index]))
                            {
                                Selected2.Remove(Entries[index]);
                            }

                            RemoveRecordAt(Entries, index);
                        }
                    }

                    // If every entry was removed, FirstPart is the fallback, so Entries is never
                    // empty when picking and Selected2[0] below always exists.
                    if (GetRecordCount(Entries) == 0)
                    {
                        Entries.Add((TaskBase)FirstPart);
                    }

                    // Only reshuffles once the previous order is used up, so each visible attack
                    // is chosen once before any repeats.
                    if (Selected2.Count == 0)
                    {
                        // Fills Selected2 with every entry in random order by retrying until each
                        // one is drawn; this ends only because Entries holds no duplicate
                        // references, or duplicates are still counted once too few.
                        while (GetRecordCount(Selected2) < GetRecordCount(Entries))
                        {
                            int pick = NextRandomInt(PedScript.randomSource, 0, Entries.Count);
                            if (!Selected2.Contains(Entries[pick]))
                            {
                                Selected2.Add(Entries[pick]);
                            }
                        }
                    }

                    // Takes the next attack and removes it from the queue; Current persists while
                    // Level is nonzero and Current is set.
                    Current = Selected2[0];
                    RemoveRecordAt(Selected2, 0);
                }

                ActiveHandler = Current;
            }
        }
    }
}
