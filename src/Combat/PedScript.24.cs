using GTA;
using GTA.Math;
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Engine;
using Localization;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            /// <summary>
            /// Lowers the blend value by the given amount, never going below zero.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ReduceBlend(double o)
            {
                // The amount is scaled by ZoomLevel before subtracting, so a negative ZoomLevel or
                // amount raises the blend instead.
                Blend -= o * ((ActorData)Config).ZoomLevel;

                if (Blend < 0d)
                {
                    Blend = 0d;
                }
            }

            /// <summary>
            /// Raises the blend value depending on the time of day and the height of the target.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void UpdateBlend()
            {
                // Any of these conditions forces full blend, but the early return below still
                // applies afterwards.
                var full = (globalFlag12 && IsActive) || (globalFlag13 && IsDisabled) || (globalFlag14 && !IsDisabled);

                if (full)
                {
                    Blend = 1d;
                }

                bool held;
                // Once blend passes 0.5 a stumble-capable state counts as held, which stops
                // further growth.
                if (CanStumble && Blend > 0.5)
                {
                    held = true;
                }
                else
                {
                    held = IsHeld;
                }

                if (held)
                {
                    return;
                }

                var dayTime = GetDayTime();
                // checked arithmetic throws OverflowException on overflow; Hours is 0..23, so hour
                // ranges from -12 to 11 and never overflows here.
                var hour = checked(dayTime.Hours - 12);
                var step = 0.0001;

                // Only hours 5 through 20 (hour -7..8) get a time-based rate; outside that window
                // the step stays at the fixed 0.0001.
                if (hour > -8 && hour < 9)
                {
                    byte span = 9;
                    if (hour < 0)
                    {
                        span = 8;
                    }

                    // Height adds Z/3000 clamped to 0..5, so a target at Z 1500 adds 0.5 and
                    // anything at or below zero adds nothing.
                    double height = MinFloat(5f, MaxFloat(0f, ((Entity)Target).Position.Z / 3000f));
                    // Rate is the distance from the window edge scaled to 0..1 plus the height
                    // bonus. At hour 0 (noon), span 9 gives 9/9 = 1; at hour 8, span 9 gives 1/9,
                    // about 0.11; at hour -7, span 8 gives 1/8 = 0.125.
                    var rate = (double)AbsInt(checked(AbsInt(hour) - span)) / (double)span + height;
                    step = rate * 0.001;
                }

                // Blend can still pass 1 on the step that crosses it, because the increment is not
                // clamped.
                if (Blend < 1d)
                {
                    var elapsed = GetNow().Subtract(StartTime);

                    // Blend does not grow during the first 500 ms after StartTime.
                    if (elapsed.TotalMilliseconds > 500d)
                    {
                        Blend += step * ((ActorData)Config).FocusDistance;
                    }
                }
            }

            /// <summary>
            /// Stores the current time as the last update time.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void StampUpdateTime()
            {
                LastUpdate3 = DateAndTime.Now;
            }

            /// <summary>
            /// Returns the forward force for the current blend.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private double ComputeForwardForce()
            {
                // Blend acts as a floor of SideSpeed: the larger of the two is used before
                // scaling.
                return MaxDouble(((ActorData)Config).SideSpeed, Blend) * ((ActorData)Config).ContrastLevel;
            }

            /// <summary>
            /// Returns the side force for the current blend.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private double ComputeSideForce()
            {
                return MaxDouble(((ActorData)Config).VerticalSpeed, Blend) * ((ActorData)Config).ExposureLevel;
            }

            /// <summary>
            /// Returns the lift force for the current blend.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private double ComputeLiftForce()
            {
                return MaxDouble(((ActorData)Config).ClimbRate, Blend);
            }

            /// <summary>
            /// Applies a push value to the target, clamped unless the raw value is requested.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ApplyPushForce(double o, bool s = false)
            {
                // Clamps the value to at least AnkleAngle and at most SpineTwist; if AnkleAngle
                // exceeds SpineTwist the result is always SpineTwist.
                var value = MinDouble(((ActorData)Config).SpineTwist, MaxDouble(o, ((ActorData)Config).AnkleAngle));

                // The raw flag discards the clamped value entirely.
                if (s)
                {
                    value = o;
                }

                ApplyDoubleSetting(Target, value);
            }

            /// <summary>
            /// Registers the given entity as the blast source.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void Initialize(Entity o)
            {
                Source2 = o;
                // A new source always restarts with scale 1 and radius 0.3, overwriting earlier
                // values.
                ForceScale = 1d;
                BlastRadius = 0.3d;
                scriptBlips.Add(new NativeCalls.ForceEntry(o, (Ped)Target));
            }

            /// <summary>
            /// Explodes the blast source, throws nearby peds away and leaves effects behind.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void TriggerBlastEffects()
            {
                if (!IsValidEntity(Source2))
                {
                    return;
                }

                var velocity = GetEntityVelocity(Source2);

                // Sources slower than 20 units per second are dropped without a blast, so each
                // source is checked at most until it slows down.
                if (velocity.Length() < 20f)
                {
                    Source2 = null;
                    return;
                }

                // Start and end are the same point, so this tests overlap within a radius of 1
                // around the source, ignoring the source itself.
                var hit = CapsuleCastAgainst(GetEntityPosition(Source2), GetEntityPosition(Source2), 1f,
                    IntersectOptions.Everything, Source2);

                bool blocked;

                if (hit.DitHitAnything)
                {
                    if (hit.DitHitEntity)
                    {
                        // Attached entities and the target itself do not count as a hit, so the
                        // blast fires only against something independent.
                        blocked = !hit.HitEntity.IsAttached() && !IsEqualObjects(hit.HitEntity, Target);
                    }
                    else
                    {
                        blocked = true;
                    }
                }
                else
                {
                    blocked = false;
                }

                // With nothing hit the source is kept and checked again on the next call.
                if (!blocked)
                {
                    return;
                }

                NativeCalls.elb(GetEntityPosition(Source2), NativeCalls.TExplosionType.Tanker, BlastRadius, 0.35, false,
                    true, (Entity)Target);

                var peds = (Ped[])FindNearbyPeds(GetEntityPosition(Source2), 6f);

                for (var i = 0; i < peds.Length; i++)
                {
                    var ped = peds[i];

                    // One failing ped records its error and the loop continues with the rest.
                    try
                    {
                        if (NativeCalls.ecz(ped) && !IsEqualObjects(ped, Source2) && !NativeCalls.eqb(ped, Target))
                        {
                            NativeCalls.ecy(ped, 1000, 1000, NativeCalls.TRagdollType.arms_windMill, true, true, false);
                            // Pushing away from a point one unit above each ped's position makes
                            // the direction point outward and slightly upward.
                            var direction = NormalizeVector(SubtractVectors(AddVectors(((Entity)ped).Position, GetWorldUp()),
                                GetEntityPosition(Source2)));
                            ApplyImpulse(ped, direction * 15f);
                            NativeCalls.ece(ped, ScaleVector(direction, 15f), 250, Bone.SKEL_ROOT, "");
                            ApplyDamage(ped, 200, (Ped)Target, true, -1d);
                        }
                    }
                    catch (Exception ex)
                    {
                        SetErrorState(ex);
                        ClearErrorState();
                    }
                }

                // Outside an active session the physical blast still happens but no particles or
                // decals are made.
                if (!IsSessionActive())
                {
                    Source2 = null;
                    return;
                }

                // Steps of 45 degrees from 0 through 360 inclusive give nine emissions; 0 and 360
                // overlap.
                for (var angle = 0d; angle <= 360d; angle += 45d)
                {
                    NativeCalls.efv(NativeCalls.dzr, LookupValue(47116), LookupValue(45392), NativeCalls.eqv(hit.HitCoords),
                        new Vector3(90f, (float)angle, 0f), 2d * ForceScale, 1d);
                }

                var ground = ComputeDirection(AddVectors(GetEntityPosition(Source2), ScaleVector(GetWorldUp(), 0.5f)));
                var decalScale = 1d;
                // Ground effects appear only when the source is less than 1.5 units above the
                // computed ground point.
                var nearGround = ((Entity)Source2).Position.Z - ground.Z < 1.5;

                if (nearGround)
                {
                    NativeCalls.eir(ground, NativeCalls.TDecalTypes.bang_concrete_bang, 2.5 * decalScale, 2.5 * decalScale,
                        20d, 1d, 0.1, 0.1, 0.1);
                    NativeCalls.eir(ground, NativeCalls.TDecalTypes.bang_concrete_bang2, 2.5 * decalScale, 2.5 * decalScale,
                        20d, 1d, 0.1, 0.1, 0.1);
                    NativeCalls.efv(NativeCalls.dzr, HashLookup.kgy(47144), LookupValue(45392),
                        ComputeOffset(ground + ScaleVector(Vector3.WorldUp, 0.25f)), new Vector3(0f, 0f, 0f), 2d, 1d);
                    NativeCalls.efv(NativeCalls.dzr, HashLookup.kgy(47174), LookupValue(45282),
                        ComputeOffset(AddVectors(ground, ScaleVector(GetWorldUp(), 0.25f))), new Vector3(0f, 0f, 0f),
                        1d * ForceScale, 1d);
                }

                // The source is cleared after any blast, so each source explodes at most once.
                Source2 = null;
            }

            /// <summary>
            /// Clears the anchor when it is still valid, otherwise falls back to the default anchor.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ResetAnchor()
            {
                // A valid anchor is cleared and an invalid one is replaced by the default, so
                // calling this twice can alternate the two.
                if (IsValidEntity(Anchor))
                {
                    Anchor = null;
                }
                else
                {
                    Anchor = DefaultAnchor;
                }
            }

            /// <summary>
            /// Refreshes the state flags and runs every queued task.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UpdateSegments()
            {
                // An invalid target throws before any flags change, leaving the previous flag
                // values in place.
                if (!IsValidEntity(Target))
                {
                    throw new Exception((string)LookupValue(47240));
                }

                CanStumble = IsFlightReady();
                IsHeld = CanActivate();
                UpdateTargets();

                // The enumerator is disposed in the finally block even when a task throws partway
                // through.
                var tasks = Candidates2.GetEnumerator();

                try
                {
                    while (tasks.MoveNext())
                    {
                        tasks.Current.UpdateAim();
                    }
                }
                finally
                {
                    tasks.Dispose();
                }

                UpdatePowers();
            }

            /// <summary>
            /// Returns whether the active or the default task is at pain level one.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool HasActiveSegment()
            {
                bool active;
                // The active handler is checked first; the default action counts only when the
                // active one is missing or not at level one.
                if (ActiveHandler != null)
                {
                    active = ((TaskBase)ActiveHandler).PainLevel == 1;
                }
                else
                {
                    active = false;
                }

                if (active)
                {
                    return true;
                }

                bool fallback;
                if (DefaultAction != null)
                {
                    fallback = ((TaskBase)DefaultAction).PainLevel == 1;
                }
                else
                {
                    fallback = false;
                }

                if (fallback)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
