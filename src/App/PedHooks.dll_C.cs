using GTA;
using GTA.Math;
using Microsoft.VisualBasic;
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
                private Entity FindTarget(Vector3 position, double radius, bool includeEligible, bool includeBlocked)
                {
                    // The candidate list is rebuilt only when more than 1000 ms have passed since
                    // kca; otherwise the previous scan in kcb is reused, so position and radius
                    // only take effect on a rescan tick.
                    DateTime now = GetNow();
                    TimeSpan elapsed = now.Subtract(kca);
                    if (elapsed.TotalMilliseconds > 1000.0)
                    {
                        // The stamp is taken again from DateAndTime.Now rather than reusing now,
                        // so the next window starts after this point.
                        kca = DateAndTime.Now;
                        // Clearing first means entities that left the radius or died since the
                        // last scan do not linger in kcb.
                        ClearEntities(kcb);
                        // The radius is narrowed from double to float here, so very precise radius
                        // values are rounded.
                        Ped[] peds = (Ped[])FetchNearbyPeds(position, (float)radius);
                        for (int index = 0; index < peds.Length; index = checked(index + 1))
                        {
                            // Each ped is kept as an Entity because kcb holds entities and the
                            // later checks take Entity.
                            Entity candidate = peds[index];
                            // A failing check on one ped is recorded and cleared so the rest of
                            // the scan still runs; that ped is left out of kcb.
                            try
                            {
                                // Excludes anything unavailable, Key itself, anything attached to
                                // Key, and the dead; the order stops at the first false check.
                                if (IsAvailable(candidate) && !Engine.NativeCalls.eqb(candidate, Key) && !IsAttachedToEntity(candidate, Key) && IsEntityAlive(candidate))
                                {
                                    kcb.Add(candidate);
                                }
                            }
                            catch (Exception ex)
                            {
                                RecordError(ex);
                                ClearError();
                            }
                        }
                        // Called on the rebuilt list with Key's position; the ref lets elt reorder
                        // or replace kcb, so the first match below depends on what it does.
                        Engine.NativeCalls.elt(ref kcb, ((Entity)Key).Position, true);
                    }

                    // Returns the first entity in kcb order that passes, so the order left by elt
                    // decides which target wins.
                    foreach (Entity entity in kcb)
                    {
                        // An entity passes if either requested category applies; with both flags
                        // false nothing matches and null is returned.
                        bool matches = (includeEligible && IsEligible(entity)) || (includeBlocked && IsBlocked(entity));
                        if (!matches)
                        {
                            continue;
                        }

                        // A squad lookup is made only for eligible entities; blocked-only entities
                        // always keep member as null.
                        Combatant member = null;
                        if (IsEligible(entity))
                        {
                            // kbp is searched for an entry bound to this ped; a null result means
                            // the ped has no Combatant in that squad.
                            member = (Combatant)FindMemberFor(kbp, (Ped)entity);
                        }

                        // A ped is passed over only when it belongs to the squad and is neither
                        // handled nor hidden; handled or hidden members can still be chosen.
                        bool skip = member != null && !member.IsHandled && !member.IsHidden;
                        if (!skip)
                        {
                            return entity;
                        }
                    }

                    // Null means no candidate in the current scan passed, including when kcb is
                    // empty.
                    return null;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void InitializeCombatant()
                {
                    // Only delegates to the shared bootstrap; the same call is made from
                    // MethodBinder.Initialize.
                    ScriptHost.Bootstrap.kjx();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsCombatantNull()
                {
                    // Lets callers test kcm without casting it.
                    return kcm == null;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Combatant GetCombatant()
                {
                    // The cast throws if kcm holds something that is not a Combatant; a null kcm
                    // returns null.
                    return (Combatant)kcm;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsAvailable(object o)
                {
                    return Engine.NativeCalls.ecz(o);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsBlocked(object o)
                {
                    return Engine.NativeCalls.edc(o);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool AreSame(object o, object s)
                {
                    return Engine.NativeCalls.eqb(o, s);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static int GetHandle(object o)
                {
                    // The casts in these wrappers throw InvalidCastException when given the wrong
                    // type, and a null argument throws NullReferenceException on member access.
                    return ((Entity)o).Handle;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void RecordError(object o)
                {
                    // Records the exception in the Visual Basic runtime's error state, which
                    // ClearError resets.
                    ProjectData.SetProjectError((Exception)o);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ClearError()
                {
                    ProjectData.ClearProjectError();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetPlayer()
                {
                    // Returns the player as object, so callers must cast it to Player before using
                    // GetCharacter or GetWantedLevel.
                    return Game.Player;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetCharacter(object o)
                {
                    return ((Player)o).Character;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetVehicle(object o)
                {
                    // Null when the ped is not in a vehicle.
                    return ((Ped)o).CurrentVehicle;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static int GetMaxHealth(object o)
                {
                    return ((Entity)o).MaxHealth;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsEligible(object o)
                {
                    return Engine.NativeCalls.edb(o);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetOrigin()
                {
                    return Engine.NativeCalls.epj();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetPosition(object o)
                {
                    return ((Entity)o).Position;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsEntityAlive(object o)
                {
                    return ((Entity)o).IsAlive;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static DateTime GetNow()
                {
                    // Local time is used for the rescan interval, so clock changes shift when the
                    // next scan happens.
                    return DateAndTime.Now;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void Release(object o)
                {
                    Engine.NativeCalls.epx(o);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ClearPeds(object o)
                {
                    ((List<Ped>)o).Clear();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static int CountPeds(object o)
                {
                    return ((List<Ped>)o).Count;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void RemovePedAt(object o, int s)
                {
                    ((List<Ped>)o).RemoveAt(s);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static int GetPedMaxHealth(object o)
                {
                    return ((Ped)o).MaxHealth;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool AreRelated(object o, object s)
                {
                    return Engine.NativeCalls.epw(o, s);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetTask(object o)
                {
                    return ((Ped)o).Task;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void StartFight(object o, object s, int @as)
                {
                    ((Tasks)o).FightAgainst((Ped)s, @as);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static int CountMembers(object o)
                {
                    return ((List<Combatant>)o).Count;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static int CountEntities(object o)
                {
                    return ((List<Entity>)o).Count;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsHumanPed(object o)
                {
                    return ((Ped)o).IsHuman;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsInCombatWith(object o, object s)
                {
                    return ((Ped)o).IsInCombatAgainst((Ped)s);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static int GetWantedLevel(object o)
                {
                    return ((Player)o).WantedLevel;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static int GetHealth(object o)
                {
                    return ((Entity)o).Health;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ClearEntities(object o)
                {
                    ((List<Entity>)o).Clear();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object FetchNearbyPeds(Vector3 o, float s)
                {
                    // Returns an array typed as object; FindTarget casts it back to Ped[].
                    return World.GetNearbyPeds(o, s);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsAttachedToEntity(object o, object s)
                {
                    return ((Entity)o).IsAttachedTo((Entity)s);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object FindMemberFor(object o, object s)
                {
                    // Null when the squad has no entry for this ped; FindTarget relies on that.
                    return ((Squad)o).FindEntry((Ped)s);
                }
            }

            /// <summary>
            /// Numbering starts at 1, so the default value 0 is not one of the named team types.
            /// </summary>
            public enum TTeamType
            {
                ally = 1,
                enemy,
                killer
            }
        }

        /// <summary>
        /// Stopped is 0 and is the default for an unassigned value.
        /// </summary>
        public enum PlayState
        {
            Stopped,
            Paused,
            Running,
            Init
        }

        private delegate void ChangeCallback();
    }
}
