using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace App
{
    public partial class MediaPlayer
    {
        public partial class Squad
        {
            public partial class Combatant
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                private void Rebuild()
                {
                    if (!IsHandled && !IsHidden)
                    {
                        return;
                    }

                    List<Combatant> eligible = new List<Combatant>();
                    foreach (Combatant entry in ((Squad)owner).entries)
                    {
                        // Opposite-status members are added first, so they come before neutral
                        // members and win the pick at the end.
                        if ((IsHandled && entry.IsHidden) || (IsHidden && entry.IsHandled))
                        {
                            eligible.Add(entry);
                        }
                    }

                    foreach (Combatant entry in ((Squad)owner).entries)
                    {
                        // Members with neither flag are appended after, as a fallback only.
                        if (!entry.IsHandled && !entry.IsHidden)
                        {
                            eligible.Add(entry);
                        }
                    }

                    List<Combatant> peers = new List<Combatant>();
                    foreach (Combatant entry in ((Squad)owner).entries)
                    {
                        if (entry == this)
                        {
                            continue;
                        }
                        // Peers are other members sharing this one's status. Their Value marks a
                        // key as already claimed.
                        if ((IsHandled && entry.IsHandled) || (IsHidden && entry.IsHidden))
                        {
                            peers.Add(entry);
                        }
                    }

                    // With no eligible member, the method returns and Value keeps its previous
                    // key.
                    if (eligible.Count <= 0)
                    {
                        return;
                    }

                    List<Combatant> candidates = new List<Combatant>();
                    candidates.AddRange(eligible);

                    // The loop runs over eligible while removing from the separate candidates
                    // copy, so removal never changes the list being enumerated.
                    foreach (Combatant candidate in eligible)
                    {
                        try
                        {
                            foreach (Combatant peer in peers)
                            {
                                if (AreSame(peer.Value, candidate.Key))
                                {
                                    candidates.Remove(candidate);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            RecordError(ex);
                            ProjectData.ClearProjectError();
                        }
                    }

                    // If every candidate is claimed, the first eligible member is reused, so a key
                    // is still always stored.
                    if (CountMembers(candidates) == 0)
                    {
                        candidates.Add(eligible[0]);
                    }

                    Value = candidates[0].Key;
                }
            }
        }
    }
}
