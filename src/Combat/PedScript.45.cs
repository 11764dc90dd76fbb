using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            public partial class ActivityState
            {
                /// <summary>
                /// Per-tick state machine for the grab-and-launch routine. States run 1 (grab and
                /// animate), 2 (rise to the anchor), 3 (carry toward the target), 4 (one-tick
                /// pause), 5 (descend to landing) and 6 (linger, then finish). Each state returns
                /// after its own work, so exactly one state runs per call.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void RunRoutine()
                {
                    // State 0 means the routine is idle, so nothing is touched, not even the
                    // target.
                    if (activeState == 0)
                    {
                        return;
                    }
                    PedState pedState = (PedState)owner;
                    Ped ped = (Ped)pedState.Target;
                    // A dead or missing target ends the routine at once from any state, before
                    // camera or timeout logic can act on it.
                    if (!IsEntityAlive(ped))
                    {
                        Execute();
                        return;
                    }

                    // The camera is built on one tick and only aimed and rendered on later ticks,
                    // so it first shows on the tick after creation.
                    if (pedState.IsActive)
                    {
                        if (activeCamera == null)
                        {
                            activeCamera = CreateCamera(GetGameplayCameraPosition(), GameplayCamera.Rotation, GetGameplayFieldOfView());
                        }
                        else
                        {
                            PointCameraAt(activeCamera, ped);
                            World.RenderingCamera = (Camera)activeCamera;
                            // Shake is restarted only when it has stopped, so the hand shake is
                            // not reset every frame.
                            if (!IsCameraShaking(activeCamera))
                            {
                                ShakeCamera(activeCamera, CameraShake.Hand, 2f);
                            }
                        }
                    }

                    // Watchdog: if no state has refreshed lastUpdate for 3 s, the routine is
                    // treated as stalled and ended. State 3 is exempt because its flight can
                    // legitimately take up to 4 s plus a 1 s hold.
                    if (activeState != 3 && GetCurrentTime().Subtract(lastUpdate).TotalMilliseconds > 3000d)
                    {
                        Engine.NativeCalls.ehd(ped, true, true);
                        Execute();
                        return;
                    }

                    if (activeState == 1)
                    {
                        // The grab needs the owner to be airborne; if it is not, a message is
                        // shown (only when active) and the routine ends.
                        if (!pedState.IsAirborne)
                        {
                            if (pedState.IsActive)
                            {
                                Engine.NativeCalls.edu(GetLocalizedString(70354), 3000);
                            }
                            Execute();
                            return;
                        }
                        if (pedState.IsEnabled)
                        {
                            pedState.UpdateFlightState(false, false);
                        }
                        // The two animations play in order. Each tick returns early until the
                        // first is playing, then until the second is, so the launch only runs once
                        // both are active.
                        if (!Engine.NativeCalls.efc(ped, Localization.HashLookup.kgy(8134), Localization.HashLookup.kgy(70408), 1d))
                        {
                            Engine.NativeCalls.eeo(ped, Localization.HashLookup.kgy(8134), GetLocalizedString(70408), 4d, (Engine.NativeCalls.animFlags)48, false, 1d, 0.01, true);
                            return;
                        }
                        ApplyEffect(ped, GetLocalizedString(8134), GetLocalizedString(70408), 0.01);
                        if (!Engine.NativeCalls.efc(ped, Localization.HashLookup.kgy(8232), GetLocalizedString(46316), 1d))
                        {
                            Engine.NativeCalls.eeo(ped, Localization.HashLookup.kgy(8232), GetLocalizedString(46316), 8d, Engine.NativeCalls.animFlags.unk2_air, false, 1d, 0.439153574109078, true);
                            return;
                        }

                        // Everything below runs once, on the tick that moves state 1 to 2.
                        // lastUpdate is refreshed so the 3 s watchdog restarts for the rise.
                        activeState = 2;
                        lastUpdate = DateAndTime.Now;
                        isLocked = true;
                        ApplyEffect(ped, GetLocalizedString(8232), Localization.HashLookup.kgy(46316), 0.439153574109078);
                        // The anchor is fixed 100 units straight above where the target stood when
                        // launched. State 2 flies toward this point.
                        anchorPoint = AddVectors(GetEntityPosition(ped), Vector3.WorldUp * 100f);
                        Engine.NativeCalls.ehd(ped, false, true);

                        double blendIn = 0.1;
                        double blendOut = 0.5;
                        // The same effect is attached at seven bone IDs with identical timing, so
                        // every listed bone gets it.
                        Engine.NativeCalls.egc(ped, 57005, GetLocalizedString(47424), GetLocalizedString(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);
                        Engine.NativeCalls.egc(ped, 18905, GetLocalizedString(47424), GetLocalizedString(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);
                        Engine.NativeCalls.egc(ped, 52301, GetLocalizedString(47424), GetLocalizedString(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);
                        Engine.NativeCalls.egc(ped, 14201, GetLocalizedString(47424), Localization.HashLookup.kgy(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);
                        Engine.NativeCalls.egc(ped, 31086, GetLocalizedString(47424), GetLocalizedString(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);
                        Engine.NativeCalls.egc(ped, 45509, GetLocalizedString(47424), GetLocalizedString(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);
                        Engine.NativeCalls.egc(ped, 40269, GetLocalizedString(47424), Localization.HashLookup.kgy(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);

                        Engine.NativeCalls.ekx(string.Concat(GetPlayer(), GetLocalizedString(48422)), GetEntityPosition(ped), false, 0.5, 150d, false, false, 0d);
                        Engine.NativeCalls.ekx(ConcatStrings(Engine.NativeCalls.eas(), Localization.HashLookup.kgy(48854)), GetEntityPosition(ped), false, 0.7, 150d, false, false, 0d);
                        if (IsPlayerAvailable())
                        {
                            // Loop bounds include both 0 and 360, so nine bursts are spawned, with
                            // the first and last at the same angle.
                            for (double angle = 0d; angle <= 360d; angle += 45d)
                            {
                                Engine.NativeCalls.efv(Engine.NativeCalls.dzr, GetLocalizedString(47116), GetLocalizedString(45392), TransformPoint(GetEntityPosition(ped) + ScaleVector(GetWorldDown(), 0.5f)), new Vector3(90f, (float)angle, 0f), 2d, 1d);
                            }
                        }
                        return;
                    }

                    if (activeState == 2)
                    {
                        // The overhead check runs only until it first hits map geometry. Clearing
                        // isLocked makes the ceiling effect fire at most once per launch.
                        if (isLocked)
                        {
                            RaycastResult hit = RaycastWorld(GetEntityPosition(ped), AddVectors(ped.Position, GetWorldUp()), IntersectOptions.Map, ped);
                            if (hit.DitHitAnything)
                            {
                                isLocked = false;
                                if (Engine.NativeCalls.equ())
                                {
                                    for (double angle = 0d; angle <= 360d; angle += 45d)
                                    {
                                        Engine.NativeCalls.efv(Engine.NativeCalls.dzr, GetLocalizedString(47116), GetLocalizedString(45392), Engine.NativeCalls.eqv(hit.HitCoords), new Vector3((float)angle, 180f, 0f), 2d, 1d);
                                    }
                                }
                            }
                        }
                        // Speed is re-aimed at the anchor every tick at a fixed 100 units/s, so
                        // drift or collisions are corrected each frame.
                        Vector3 direction = NormalizeVector(SubtractVectors(anchorPoint, ped.Position));
                        Engine.NativeCalls.erh(ped, 2000d);
                        SetEntityVelocity(ped, ScaleVector(direction, 100f));
                        // Horizontal unit direction toward the target. Z is zeroed after
                        // normalizing, so its length can be under 1 when the target is far above
                        // or below.
                        pedState.Position = Vector3.Normalize(SubtractVectors(targetPosition, ped.Position));
                        pedState.Position.Z = 0f;
                        SetEntityHeading(ped, (float)GetDistance(pedState.Position));
                        // A 2-unit arrival radius keeps the 100 units/s steering from overshooting
                        // and oscillating around the anchor.
                        if (ped.Position.DistanceTo(anchorPoint) < 2f)
                        {
                            activeState = 3;
                            lastUpdate = GetCurrentTime();
                            if (pedState.IsEnabled)
                            {
                                pedState.UpdateFlightState(false, false);
                            }
                            if (activeCamera != null)
                            {
                                StopCameraPointing(activeCamera);
                            }
                            // The sound and slow motion play only for long throws, more than 400
                            // units horizontally.
                            if (GetEntityPosition(ped).DistanceTo2D(targetPosition) > 400f)
                            {
                                if (activeCamera != null)
                                {
                                    Engine.NativeCalls.ekx(ConcatStrings(Engine.NativeCalls.eas(), GetLocalizedString(48854)), GetCameraPosition(activeCamera) + ScaleVector(GetWorldUp(), 5f), false, 0.5, 150d, false, false, 0d);
                                }
                                else
                                {
                                    Engine.NativeCalls.ekx(ConcatStrings(GetPlayer(), GetLocalizedString(48854)), GetEntityPosition(ped) + ScaleVector(GetWorldUp(), 5f), false, 0.5, 150d, false, false, 0d);
                                }
                                pedState.UpdateSlowMotion();
                            }
                        }
                        return;
                    }

                    if (activeState == 3)
                    {
                        // Flight time scales with distance and is capped. For example, 1500 units
                        // gives 1.5 and 3000 ms, while 2000 or more units gives 4000 ms.
                        double distance = GetEntityPosition(ped).DistanceTo2D(targetPosition) / 1000f;
                        double flightTime = MinDouble(4000d, 2000d * distance);
                        if (GetCurrentTime().Subtract(lastUpdate).TotalMilliseconds < flightTime)
                        {
                            SetEntityHeading(ped, (float)GetDistance(pedState.Position));
                            // Horizontal speed is the remaining 2D distance, capped at 150, so the
                            // target slows as it nears the spot.
                            ped.Velocity = ScaleVector(pedState.Position, MinFloat(150f, GetEntityPosition(ped).DistanceTo2D(targetPosition)));
                            return;
                        }
                        // A flightTime of 1000 ms or less still waits until 1 s has passed before
                        // landing starts.
                        if (GetCurrentTime().Subtract(lastUpdate).TotalMilliseconds <= 1000d)
                        {
                            return;
                        }

                        activeState = 4;
                        SetEntityVelocity(ped, default(Vector3));
                        lastUpdate = GetCurrentTime();
                        // The target is teleported 50 units above the spot and frozen, and frames
                        // are waited so the world around the spot can stream in before the ground
                        // probe.
                        Engine.NativeCalls.eru(ped, AddVectors(targetPosition, ScaleVector(Vector3.WorldUp, 50f)), false);
                        ped.FreezePosition = true;
                        WaitFrames(100);

                        int attempt = 1;
                        // The ground probe is retried up to 30 times. Z equal to 0 is treated as
                        // no ground found, and each retry lifts the target another 50 units. If
                        // every attempt fails, targetPosition keeps its earlier value.
                        while (true)
                        {
                            Vector3 ground = ProjectToGround(AddVectors(GetEntityPosition(ped), ScaleVector(GetWorldUp(), 200f)));
                            if (ground.Z != 0f)
                            {
                                // The landing point sits 2 units above the found ground so the
                                // descent in state 5 stops before touching it.
                                targetPosition = ground + ScaleVector(GetWorldUp(), 2f);
                                break;
                            }
                            Engine.NativeCalls.eru(ped, GetEntityPosition(ped) + ScaleVector(GetWorldUp(), 50f), false);
                            WaitFrames(10);
                            attempt++;
                            if (attempt > 30)
                            {
                                break;
                            }
                        }

                        Engine.NativeCalls.eru(ped, targetPosition + ScaleVector(Vector3.WorldUp, 50f), false);
                        if (pedState.IsEnabled)
                        {
                            pedState.UpdateFlightState(false, false);
                        }
                        pedState.Cleanup();
                        if (activeCamera != null)
                        {
                            // The camera is placed on the ground at a random point within 10 units
                            // of the landing spot, lifted 1 unit, and aimed at the target.
                            SetCameraPosition(activeCamera, AddVectors(ProjectToGround(AddVectors(targetPosition.Around(10f), ScaleVector(GetWorldUp(), 20f))), GetWorldUp()));
                            PointCameraAt(activeCamera, ped);
                        }
                        Engine.NativeCalls.ehd(ped, true, true);
                        SetEntityVisible(ped, true);
                        ped.ResetAlpha();
                        Engine.NativeCalls.eef(ped, GetLocalizedString(8134), Localization.HashLookup.kgy(70408), 1.5);

                        double blendIn = 0.2;
                        double blendOut = 0.5;
                        Engine.NativeCalls.egc(ped, 57005, GetLocalizedString(47424), GetLocalizedString(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);
                        Engine.NativeCalls.egc(ped, 18905, Localization.HashLookup.kgy(47424), GetLocalizedString(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);
                        Engine.NativeCalls.egc(ped, 52301, GetLocalizedString(47424), GetLocalizedString(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);
                        Engine.NativeCalls.egc(ped, 14201, Localization.HashLookup.kgy(47424), Localization.HashLookup.kgy(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);
                        Engine.NativeCalls.egc(ped, 31086, Localization.HashLookup.kgy(47424), GetLocalizedString(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);
                        Engine.NativeCalls.egc(ped, 45509, Localization.HashLookup.kgy(47424), GetLocalizedString(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);
                        Engine.NativeCalls.egc(ped, 40269, Localization.HashLookup.kgy(47424), Localization.HashLookup.kgy(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d * blendIn, 1d * blendOut, 2000, ped, -1d, -1d, true);
                        return;
                    }

                    if (activeState == 4)
                    {
                        // State 4 only adds one tick of delay after the teleport before the frozen
                        // target is released.
                        activeState = 5;
                        lastUpdate = GetCurrentTime();
                        return;
                    }

                    if (activeState == 5)
                    {
                        ped.FreezePosition = false;
                        Vector3 direction = NormalizeVector(targetPosition - GetEntityPosition(ped));
                        SetEntityOpacity(ped, 2000d);
                        SetEntityVelocity(ped, ScaleVector(direction, 100f));
                        // The target falls at 100 units/s toward the point 2 units above ground
                        // and switches state within 3 units of it.
                        if (ped.Position.DistanceTo(targetPosition) < 3f)
                        {
                            activeState = 6;
                            lastUpdate = GetCurrentTime();
                            Engine.NativeCalls.ehd(ped, true, true);
                        }
                        return;
                    }

                    // After landing, the target lingers 1 s before the routine ends. The 3 s
                    // watchdog cannot fire first, since lastUpdate was just set.
                    if (activeState == 6 && GetCurrentTime().Subtract(lastUpdate).TotalMilliseconds > 1000d)
                    {
                        Execute();
                    }
                }
            }
        }
    }
}
