using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic;
using NativeFunctions = Engine.NativeCalls;
using NativeHash = Localization.HashLookup;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            internal partial class BlastEffectRoutine : TaskBase
            {
                /// <summary>
                /// Per-frame step of a staged sequence keyed by PainLevel, running phases 1 through
                /// 8 in order. The routine is released early on ragdoll, death, a failed move, or a
                /// stall.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public override void UpdateAim()
                {
                    base.UpdateAim();
                    PedState owner = (PedState)Owner;
                    body = owner.Target;

                    // Release first when the held body ragdolls or dies, so no velocity or
                    // animation is applied to it afterwards.
                    bool released = IsRagdolling(body) || !IsEntityAlive(body);
                    if (released)
                    {
                        TickState(this, true);
                        return;
                    }

                    // Destination is cleared every frame before it is read below. As the shown
                    // code stands, the followDestination branch therefore never copies it into
                    // spawnOffset.
                    Destination = default(Vector3);
                    // PainLevel 0 or below means the sequence has not started. Nothing past this
                    // point runs until it has.
                    if (!(PainLevel > 0))
                    {
                        return;
                    }

                    ((global::App.Grabbing.AttachmentController)owner.Handle).SetStrength(true, 1d);

                    // The offset keeps tracking the target only in the early phases (below 3) and
                    // only while the target has not been seized (isDone).
                    if (PainLevel < 3 && !isDone && IsValidEntity(Target))
                    {
                        Offset = ComputeOffset(false, 1d);
                    }

                    Vector3 aimDirection = NormalizeVector9(GetPosition3(Target) - GetPosition3(body));
                    // With no valid target, an active owner falls back to the global aim
                    // direction.
                    if (owner.IsActive && !IsValidEntity(Target))
                    {
                        aimDirection = PedScript.GetAimDirection();
                    }

                    // Eases AimDirection 10% of the way toward the new direction each frame. From
                    // 0 toward 1 it goes 0.1, 0.19, 0.271 and so on, instead of snapping.
                    if (!isDone)
                    {
                        AimDirection = AimDirection + SubtractVectors(aimDirection, AimDirection) * 0.1f;
                    }

                    bool followDestination = NotEqual(Destination, default(Vector3)) && PainLevel < 3;
                    if (followDestination)
                    {
                        spawnOffset = Destination;
                    }

                    // From phase 2 onward the owner is flagged as advancing, engaged and locked. A
                    // phase left idle for more than 2000 ms since lastTickTime releases the
                    // routine, except phase 3, which has its own timeout below.
                    if (PainLevel > 1)
                    {
                        DateTime now = DateAndTime.Now;
                        TimeSpan sinceTick = now.Subtract(lastTickTime);
                        if (sinceTick.TotalMilliseconds > 2000d && PainLevel != 3)
                        {
                            TickState(this, true);
                            return;
                        }

                        owner.CanAdvance = true;
                        owner.IsEngaged = true;
                        owner.IsLocked2 = true;
                    }

                    if (PainLevel > 3)
                    {
                        owner.LastResetTime = GetCurrentTime8();
                    }

                    // Heading uses only the horizontal part of the aim, so turning never tilts the
                    // body.
                    cachedPosition = AimDirection;
                    cachedPosition.Z = 0f;

                    switch (PainLevel)
                    {
                        case 1:
                        {
                            currentOffset = default(Vector3);
                            owner.UpdateHeading(cachedPosition, false, 2d);
                            isDone = false;

                            // Phase 1 approaches the target. It moves toward it while farther than
                            // 2 units and gives up when the move is blocked.
                            bool outOfRange = IsValidEntity(Target) && !owner.IsWithinRange((Entity)Target, 2d);
                            if (outOfRange)
                            {
                                bool blocked = !owner.TryMoveEntity(ComputeOffset(false, 1d), null, 80, 1d, true);
                                if (blocked)
                                {
                                    TickState(this, true);
                                    return;
                                }
                            }
                            else
                            {
                                PainLevel = 2;
                                // Stores the body's position relative to the target, pushed out by
                                // 15%. For example, 2 units away becomes 2.3.
                                BasePosition = ScaleVector7(GetOffsetFromWorld(Target, GetPosition3(body)), 1.15f);
                                if (IsValidEntity(Target))
                                {
                                    // Matching the target's velocity keeps the pair from
                                    // separating at the moment of contact.
                                    SetVelocity(body, ((Entity)Target).Velocity);
                                    bool tracking = HasDetectedTarget && IsTrackable(Target);
                                    if (tracking)
                                    {
                                        // A detected, trackable target is ragdolled, and from then
                                        // on it counts as seized. Its position is frozen into
                                        // Offset, so later phases stop re-reading it.
                                        NativeFunctions.ecy((Ped)Target, 1000, 1000, (NativeFunctions.TRagdollType)(-666), true, true, false);
                                        isDone = true;
                                        Offset = GetPosition3(Target);
                                    }
                                }
                                else
                                {
                                    SetVelocity(body, default(Vector3));
                                }

                                // Each phase change restamps lastTickTime, and every timeout is
                                // measured from it.
                                lastTickTime = DateAndTime.Now;
                            }

                            break;
                        }
                        case 2:
                        {
                            currentOffset = default(Vector3);
                            if (isDone)
                            {
                                owner.SpawnEffect((Entity)Target, Bone.SKEL_Spine3);
                            }

                            owner.UpdateHeading(cachedPosition, false, 2d);
                            NativeFunctions.een(body, 10d);
                            // Pulls the body toward the computed point at 10 times the remaining
                            // gap per frame, which acts as a stiff spring.
                            SetVelocity(body, ScaleVector7(ComputeOffset(true, 1d) - GetPosition3(body), 10f));

                            // The animation is started while it is not yet playing. Once it
                            // reports playing, the routine moves on to phase 3.
                            bool notPlaying = !NativeFunctions.efc(body, NativeHash.kgy(8104), ResolveHash(72006), 1d);
                            if (notPlaying)
                            {
                                NativeFunctions.eeo(body, ResolveHash(8104), NativeHash.kgy(72006), 8d, NativeFunctions.animFlags.unk2_air, false, 1d, 0.014, true);
                            }
                            else
                            {
                                PainLevel = 3;
                                ApplyDamping(body, NativeHash.kgy(8104), ResolveHash(72006), 1d);
                                lastTickTime = GetCurrentTime8();
                            }

                            break;
                        }
                        case 3:
                        {
                            spawnOffset = new Vector3(-45f, 0f, 0f);
                            if (isDone)
                            {
                                owner.SpawnEffect((Entity)Target, Bone.SKEL_Spine3);
                            }

                            // springApplied is true only on frames where the clip had stopped and
                            // was restarted. Only those frames can advance the phase.
                            bool springApplied = false;
                            bool notPlaying = !NativeFunctions.efc(body, ResolveHash(8104), NativeHash.kgy(72006), 0.08);
                            if (notPlaying)
                            {
                                // Adds a small random jitter of up to 0.0015 to the restart point,
                                // so repeated loops do not line up exactly.
                                ApplySpring(body, NativeHash.kgy(8104), ResolveHash(72006), 0.08 + NextRandom(PedScript.randomSource) * 0.0015);
                                springApplied = true;
                            }

                            if (IsValidEntity(Target) && !isDone)
                            {
                                Offset = ComputeOffset(true, 1d);
                                if (IsTrackable(Target) && HasControl(Target))
                                {
                                    Offset = AddVectors(Offset, GetWorldUp());
                                }
                            }

                            SetVelocity(body, ScaleVector7(ScaleVector7(SubtractVectors(Offset, GetPosition3(body)), 2f), (float)GetWeight(Owner)));

                            bool advance = false;
                            if (springApplied)
                            {
                                DateTime now = GetCurrentTime8();
                                // Advances after 200 ms once initialized. Otherwise it advances
                                // when LastUpdate is more than 2000 ms old.
                                if (now.Subtract(lastTickTime).TotalMilliseconds > 200d && hasInitialized)
                                {
                                    advance = true;
                                }
                                else
                                {
                                    now = GetCurrentTime8();
                                    advance = now.Subtract(LastUpdate).TotalMilliseconds > 2000d;
                                }
                            }

                            if (advance)
                            {
                                PainLevel = 4;
                                DateTime now = GetCurrentTime8();
                                // heightOffset is the time since lastSpawnTime in seconds, capped
                                // at 2. For example, 3500 ms gives 2 and 800 ms gives 0.8.
                                heightOffset = Minimum(2d, now.Subtract(lastSpawnTime).TotalMilliseconds / 1000d);
                                lastTickTime = GetCurrentTime8();
                            }

                            break;
                        }
                        case 4:
                        {
                            spawnOffset = new Vector3(-35f, 0f, 0f);
                            if (!isDone && IsValidEntity(Target))
                            {
                                Offset = GetPosition3(Target);
                            }

                            // Launches the body along a unit direction at 80, scaled by
                            // accumulatedDistance and the owner's impulse. accumulatedDistance
                            // rises by 0.15 per frame and stops once it reaches 1 or more, so the
                            // speed ramps up over about 7 frames.
                            SetVelocity(body, ScaleVector7(ScaleVector7(ScaleVector7(NormalizeVector9(SubtractVectors(ComputeOffset(true, 1d), GetPosition3(body))), 80f), (float)accumulatedDistance), (float)owner.GetImpulse()));

                            if (accumulatedDistance < 1d)
                            {
                                accumulatedDistance += 0.15;
                            }

                            isArmed = owner.IsWithinRange((Entity)Target, 2d);

                            Vector3 position = GetPosition3(body);
                            // Arrival is reached within 1.5 units of Offset or within 1 unit of
                            // the target.
                            bool arrived = position.DistanceTo(Offset) < 1.5 || owner.IsWithinRange((Entity)Target, 1d);
                            if (arrived)
                            {
                                PainLevel = 5;
                                // A downward push of 2 starts the landing phase.
                                SetVelocity(body, ScaleVector7(GetWorldDown(), 2f));
                                lastTickTime = GetCurrentTime8();
                            }

                            break;
                        }
                        case 5:
                        {
                            spawnOffset = default(Vector3);
                            SetVelocity(body, ScaleVector7(ScaleVector7(SubtractVectors(AddVectors(ComputeOffset(true, 1d), ScaleVector7(GetWorldDown(), 0.5f)), GetPosition3(body)), 15f), (float)GetWeight(Owner)));

                            // A detected target gets a slightly earlier blend point, 0.205 instead
                            // of 0.235.
                            double blendSpeed = 0.235037602186203;
                            if (HasDetectedTarget)
                            {
                                blendSpeed = 0.205037602186203;
                            }

                            bool notPlaying = !NativeFunctions.efc(body, ResolveHash(8462), ResolveHash(47680), 1d);
                            if (notPlaying)
                            {
                                NativeFunctions.eeo(body, ResolveHash(8462), ResolveHash(47680), 8d, NativeFunctions.animFlags.unk2_air, false, 1d, blendSpeed, true);
                            }
                            else
                            {
                                PainLevel = 6;
                                ApplySpring(body, ResolveHash(8462), ResolveHash(47680), blendSpeed);
                                ApplyDamping(body, NativeHash.kgy(8462), ResolveHash(47680), 0.2);
                                lastTickTime = DateAndTime.Now;
                            }

                            break;
                        }
                        case 6:
                        {
                            // Phase 6 is a fixed 100 ms hold before the strike phase begins.
                            int delay = 100;
                            DateTime now = DateAndTime.Now;
                            if (now.Subtract(lastTickTime).TotalMilliseconds > delay)
                            {
                                PainLevel = 7;
                                lastTickTime = DateAndTime.Now;
                                ApplyDamping(body, ResolveHash(8462), NativeHash.kgy(47680), 2d);
                            }

                            break;
                        }
                        case 7:
                        {
                            SetVelocity(body, ScaleVector7(SubtractVectors(AddVectors(ComputeOffset(true, 1d), ScaleVector7(GetWorldDown(), 0.5f)), GetPosition3(body)) * 15f, (float)GetWeight(Owner)));

                            bool notPlaying = !NativeFunctions.efc(body, ResolveHash(8462), NativeHash.kgy(47680), 0.337617418766022);
                            if (notPlaying)
                            {
                                ApplySpring(body, NativeHash.kgy(8462), ResolveHash(47680), 0.337617418766022 + NextRandom(PedScript.randomSource) * 0.0025);
                                // The response and blast effects fire only once, because isEngaged
                                // is cleared on first use.
                                if (isEngaged)
                                {
                                    isEngaged = false;
                                    TriggerResponse(100);
                                    ApplyBlastEffects();
                                }
                            }

                            // Phase 7 ends as soon as the effects have fired, or after 600 ms
                            // either way.
                            bool finished = !isEngaged || GetCurrentTime8().Subtract(lastTickTime).TotalMilliseconds > 600d;
                            if (finished)
                            {
                                PainLevel = 8;
                                ApplyDamping(body, ResolveHash(8462), ResolveHash(47680), 0.8);
                                lastTickTime = GetCurrentTime8();
                            }

                            break;
                        }
                        case 8:
                        {
                            ((Entity)body).Velocity = ScaleVector7(GetWorldDown(), 2f);
                            DateTime now = GetCurrentTime8();
                            if (now.Subtract(lastTickTime).TotalMilliseconds > 300d)
                            {
                                // Passing false here marks a normal finish, unlike the early
                                // releases, which pass true.
                                TickState(this, false);
                            }

                            break;
                        }
                        default:
                            break;
                    }

                    if (PainLevel > 2)
                    {
                        // Moves currentOffset 10% of the way toward spawnOffset each frame. This
                        // smooths the pitch changes between the -45, -35 and 0 phase targets.
                        currentOffset = currentOffset + ScaleVector7(spawnOffset - currentOffset, 0.1f);
                        Vector3 flatPosition = cachedPosition;
                        flatPosition.Z = 0f;
                        NativeFunctions.epf(body, AddVectors(ScaleByDistance(flatPosition, 0d), currentOffset), 2, true);
                    }
                }
            }
        }
    }
}
