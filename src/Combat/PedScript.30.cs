using GTA;
using System;
using GTA.Math;
using GTA.Native;
using NAudio.Wave;
using DirectShowLib;
using System.Media;
using System.Management;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Engine;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void UpdateFollowLogic()
            {
                bool hasCharges = Charges > 0;
                if (!hasCharges)
                {
                    return;
                }
                IsAttacking = true;
                CanAdvance = true;
                // LastUpdate and now are read separately, so they can differ slightly.
                LastUpdate = GetNow();
                DateTime now = GetNow();
                TimeSpan elapsed = now.Subtract(SpawnTime);
                bool timedOut;
                if (elapsed.TotalMilliseconds > 3000)
                {
                    timedOut = true;
                }
                else if (IsValidEntity(LastTarget) || PedScript.IsLocked)
                {
                    timedOut = false;
                }
                else
                {
                    timedOut = !IsDirty;
                }
                // Gives up when the phase has run past 3000 ms, or when there is no valid target,
                // no lock and IsDirty is false.
                if (timedOut)
                {
                    ResetTarget(true);
                    return;
                }
                // An obstruction check 2 units out with radius 0.5 against map geometry. When
                // obstructed, the character is treated as not moving.
                bool blocked = NativeCalls.IsObstructed(Target, 2d, IntersectOptions.Map, 0.5);
                bool canMove;
                if (IsBelowHeight())
                {
                    canMove = true;
                }
                else
                {
                    canMove = IsDirty;
                }
                bool moving;
                if (blocked)
                {
                    moving = false;
                }
                else
                {
                    moving = canMove;
                }
                // The value 1 is the approach phase. Reaching the goal moves it to 2, and the next
                // call then takes the release branch.
                bool on = Charges == 1;
                if (on)
                {
                    double range = 2d;
                    if (!moving)
                    {
                        range = 4d;
                    }
                    Vector3 destination = default(Vector3);
                    if (IsValidEntity(LastTarget))
                    {
                        destination = GetEntityPosition(LastTarget);
                    }
                    else if (IsActive && IsEnabled)
                    {
                        destination = Direction4;
                    }
                    else
                    {
                        destination = ComputeDirection(AddVectors(((Entity)Target).GetOffsetInWorldCoords(ScaleVector(Vector3.RelativeFront, 0.5f)), Vector3.WorldUp));
                    }
                    bool far;
                    // With a live target, the range is the stop threshold: 2 when moving, 4
                    // otherwise. Without one, the goal counts as reached within 1.5 units.
                    if (IsValidEntity(LastTarget) && !IsWithinRange((Entity)LastTarget, range))
                    {
                        far = true;
                    }
                    else if (IsValidEntity(LastTarget))
                    {
                        far = false;
                    }
                    else
                    {
                        far = GetEntityPosition(Target).DistanceTo(destination) > 1.5;
                    }
                    if (far)
                    {
                        // Unit direction toward the goal, stored so later steps can reuse the
                        // heading.
                        Position = NormalizeVector(destination - GetEntityPosition(Target));
                        if (Level == 4 || Level == 6)
                        {
                            // Base speed is 140 times the current impulse. For example, an impulse
                            // of 0.5 gives 70, and the push force uses 1.1 times that, 77.
                            double speed = 140d;
                            speed *= GetImpulse();
                            ApplyPushForce(speed * 1.1, false);
                            if (Level == 6)
                            {
                                // Level 6 closes only a tenth of the gap to the desired velocity
                                // each tick. For example, current 0 and desired 70 gives 7 this
                                // call.
                                SetEntityVelocity(Target, AddVectors(GetEntityVelocity((Ped)Target), ScaleVector(SubtractVectors(ScaleVector(Position, (float)speed), GetEntityVelocity(Target)), 0.1f)));
                            }
                            else
                            {
                                // Level 4 sets the full desired velocity at once. Other levels
                                // still get the heading but are given no force.
                                SetEntityVelocity(Target, ScaleVector(Position, (float)speed));
                            }
                        }
                    }
                    else
                    {
                        // Starting the phase-2 timer here makes the 3000 ms timeout count from
                        // arrival, not from the original spawn.
                        Charges = 2;
                        if (IsValidEntity(LastTarget))
                        {
                            // Matching the target's velocity keeps the follower from overshooting
                            // once it is close.
                            SetEntityVelocity(Target, GetEntityVelocity(LastTarget));
                        }
                        SpawnTime = GetNow();
                    }
                }
                else
                {
                    // Only the value 2 reaches the release branch; any other value is left
                    // untouched this tick.
                    if (Charges != 2)
                    {
                        return;
                    }
                    Entity entity = (Entity)LastTarget;
                    if (IsValidEntity(entity))
                    {
                        // Drift keeps its earlier value when the target is no longer valid.
                        Drift = GetEntityVelocity(entity);
                    }
                    // Read before ResetTarget, which clears per-chase state; the hand-off choice
                    // below needs the value from before the reset.
                    bool wasDirty = IsDirty2;
                    ResetTarget(false);
                    ShowNotices();
                    // A character that cannot move inherits the captured drift instead of stopping
                    // dead.
                    if (!moving)
                    {
                        SetEntityVelocity(Target, Drift);
                    }
                    bool resetFlight;
                    if (blocked)
                    {
                        resetFlight = moving;
                    }
                    else
                    {
                        resetFlight = true;
                    }
                    // The flight state is reset unless the path is blocked and the character
                    // cannot move.
                    if (resetFlight)
                    {
                        UpdateFlightState(true, false);
                    }
                    Distance3 = 0d;
                    bool follow = false;
                    if (moving && (NativeCalls.IsEntityActive(entity) || canMove))
                    {
                        // Camera following is chosen when IsDirty2 was false before the reset or
                        // the entity is no longer valid; otherwise a valid entity goes to the
                        // current task.
                        follow = !wasDirty || !IsValidEntity(entity);
                    }
                    if (follow)
                    {
                        ((CameraFollower)formation).FollowEntity(entity, 2d);
                    }
                    else if (IsValidEntity(entity))
                    {
                        ((TaskBase)Current).ResolveTarget(ref entity, default(Vector3), true);
                        ((TaskBase)Current).ClearEntries(entity, default(Vector3));
                        ((TaskBase)Current).IsQueued = true;
                        ((TaskBase)Current).IsPending = true;
                    }
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ResetTasks()
            {
                // The collections are emptied before SyncEntries and SelectActiveItem run, so
                // those work on empty state.
                Entries.Clear();
                ClearRecords(Selected2);
                Candidates3.Clear();
                ActiveItems.Clear();
                SyncEntries();
                SelectActiveItem();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ResetTarget(bool force)
            {
                // Zero or negative counts mean nothing is active, so a repeat call is a no-op.
                bool hasCharges;
                if (Charges <= 0)
                {
                    hasCharges = false;
                }
                else
                {
                    hasCharges = true;
                }
                if (hasCharges)
                {
                    Charges = 0;
                    IsDirty = false;
                    LastTarget = null;
                    bool stopFlight;
                    if (force)
                    {
                        // Only a forced reset while enabled stops flight. The release branch
                        // handles flight itself.
                        stopFlight = IsEnabled;
                    }
                    else
                    {
                        stopFlight = false;
                    }
                    if (stopFlight)
                    {
                        UpdateFlightState(true, false);
                    }
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void EnablePathing()
            {
                bool inactive;
                if (!IsPending)
                {
                    inactive = true;
                }
                else
                {
                    inactive = false;
                }
                if (inactive)
                {
                    IsPending = true;
                }
            }
        }
    }
}
