using System;
using System.Collections.Generic;
using System.Media;
using GTA;
using GTA.Math;
using GTA.Native;
using NAudio.Wave;
using DirectShowLib;
using System.Collections;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;


namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class DrunkAnimator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ProcessPeds()
            {
                bool isDrunk = State > 0;
                if (isDrunk)
                {
                    Engine.NativeCalls.InvokeFloatNative(GetPed(), GetNativeHash(45454), 1d);
                    ((PedState)Context).LastTick = GetNow();
                    ApplyStartupAnimation();
                    return;
                }

                TimeSpan ts = GetNow().Subtract(cooldownStart);
                // The sum is cast to short in a checked context, so a delay plus spawn rate above
                // 32767 throws OverflowException instead of wrapping. An active ped skips this
                // wait entirely.
                bool isTimeToAct = ts.TotalMilliseconds > checked((short)(delayTicks + ((PedScript)Target).spawnRate)) || ((PedState)Context).IsActive;
                if (!isTimeToAct)
                {
                    return;
                }

                // The cooldown restarts before the remaining checks, so a ped that is skipped
                // below still waits a full delay before it is checked again.
                cooldownStart = GetNow();
                ts = GetNow().Subtract(endedAt);
                // Nothing runs for one second after endedAt.
                if (ts.TotalMilliseconds < 1000d)
                {
                    return;
                }

                if (IsEnteringVehicle(((PedState)Context).Target))
                {
                    return;
                }

                if (IsGettingUpPed(((PedState)Context).Target))
                {
                    return;
                }

                // The controller may switch the ped to active, which is why IsActive is checked
                // again right after this call.
                TickController(Context);
                if (((PedState)Context).IsActive)
                {
                    return;
                }

                SetBlockPermanentEvents(((PedState)Context).Target, true);
                // A stumbling ped sets lastCheck, which holds off the victim search for two
                // seconds. It also shortens the delay to 50 ms.
                if (((PedState)Context).CanStumble)
                {
                    lastCheck = DateAndTime.Now;
                    delayTicks = 50;
                    return;
                }

                delayTicks = 100;
                // Health is set 100 below the maximum on each pass that reaches this point. It is
                // not lowered relative to the current value.
                SetHealth(GetPed(), checked(GetMaxHealth(GetPed()) - 100));

                if (!Engine.NativeCalls.EntityExists(Target2))
                {
                    // no target, look for one
                    ts = GetNow().Subtract(lastCheck);
                    // The victim search runs at most once every two seconds after lastCheck.
                    if (ts.TotalMilliseconds < 2000d)
                    {
                        return;
                    }

                    // Wander is reissued at most once a second. phaseStart also limits how often
                    // the go-to task is reissued further down.
                    bool canWander = !((PedState)Context).IsActive && GetNow().Subtract(phaseStart).TotalMilliseconds > 1000d;
                    if (canWander)
                    {
                        phaseStart = GetNow();
                        SetAlwaysKeepTask(((PedState)Context).Target, true);
                        ((Tasks)GetTask(((PedState)Context).Target)).WanderAround(GetPosition(((PedState)Context).Target), 15f);
                    }

                    ts = GetNow().Subtract(dropTime);
                    bool isTimeToScan = ts.TotalMilliseconds > 1000d;
                    if (!isTimeToScan)
                    {
                        return;
                    }

                    dropTime = GetNow();
                    // The capsule runs 2 units along the ped's direction of motion with radius 8.
                    // A victim found straight ahead is taken before the nearby list is scanned.
                    RaycastResult rayRaw = World.RaycastCapsule(GetPosition(((PedState)Context).Target), AddVectors(GetPosition(((PedState)Context).Target), NormalizeVector(GetVelocity(((PedState)Context).Target)) * 2f), 8f, IntersectOptions.Everything);
                    bool inRayHitsAlive = rayRaw.DitHitEntity && IsValidEntity(rayRaw.HitEntity) && IsAlive(rayRaw.HitEntity);
                    if (inRayHitsAlive && ToBool(InvertValue(CallToEntity(Target, rayRaw.HitEntity))))
                    {
                        Target2 = (Ped)rayRaw.HitEntity;
                        lastHitTime = DateAndTime.Now;
                    }

                    if (HasLoadedState(Target2))
                    {
                        return;
                    }

                    var nearby = new List<Ped>();
                    var candidates = new List<Ped>();
                    // The nearby list is copied first, so the loops below do not iterate the
                    // script's shared list directly.
                    nearby.AddRange((IEnumerable<Ped>)((PedScript)Target).nearbyPeds);
                    foreach (Ped pedX in nearby)
                    {
                        try
                        {
                            // Only peds within 17 units qualify. Exceptions for a single ped are
                            // swallowed, so one bad handle does not stop the scan.
                            bool isInRange = Engine.NativeCalls.EntityExists(pedX) && ToBool(InvertValue(CallToEntity(Target, pedX))) && Engine.NativeCalls.IsWithinRange(((PedState)Context).Target, pedX, 17);
                            if (ToBool(isInRange))
                            {
                                bool isFree = ToBool(InvertValue(InvokeTransition(Target, this, pedX)));
                                if (isFree)
                                {
                                    Target2 = pedX;
                                    SetTransition(Target, GetHandle(pedX));
                                    lastHitTime = GetNow();
                                    break;
                                }

                                // Peds that are in range but not free are kept as a fallback.
                                candidates.Add(pedX);
                            }
                        }
                        catch (Exception ex)
                        {
                            ProjectData.SetProjectError(ex);
                            ClearProjectError();
                        }
                    }

                    if (HasLoadedState(Target2))
                    {
                        return;
                    }

                    // With no in-range fallback, every nearby ped becomes a candidate.
                    if (GetPedCount(candidates) == 0)
                    {
                        candidates.AddRange(nearby);
                    }

                    foreach (Ped pedX in candidates)
                    {
                        try
                        {
                            if (HasLoadedState(pedX))
                            {
                                Target2 = pedX;
                                ((PedScript)Target).TrackVehicle(pedX.Handle);
                                lastHitTime = GetNow();
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            SetProjectError(ex);
                            ClearProjectError();
                        }
                    }

                    return;
                }

                // target kept too long, release it
                ts = DateAndTime.Now.Subtract(lastHitTime);
                // A victim held longer than 8 seconds since the last hit is released through
                // SetOwnerHandle and dropped.
                if (ts.TotalMilliseconds > 8000d)
                {
                    SetOwnerHandle(Target, ((Entity)Target2).Handle);
                    Target2 = null;
                    return;
                }

                Vector3 pedPos = GetPosition(((PedState)Context).Target);
                double distance = pedPos.DistanceTo(GetPosition(Target2));
                // Beyond 2 units the ped keeps walking. At 2 units or closer the attack is handed
                // over.
                if (distance > 2d)
                {
                    ts = DateAndTime.Now.Subtract(phaseStart);
                    if (!(ts.TotalMilliseconds > 1000d))
                    {
                        return;
                    }

                    phaseStart = GetNow();
                    CallNative(Hash.TASK_GO_TO_ENTITY, new InputArgument[] { (Ped)((PedState)Context).Target, ToPedInputArgument(Target2), DoubleToInputArgument(10d), 2d, IntToInputArgument(1073741824), IntToInputArgument(0) });
                    // At more than 10 units away, a living entity straight ahead replaces the
                    // current victim.
                    if (distance > 10d)
                    {
                        RaycastResult rayAhead = World.RaycastCapsule(GetPosition(((PedState)Context).Target), GetPosition(((PedState)Context).Target) + ScaleVector(Vector3.Normalize(GetVelocity(((PedState)Context).Target)), 2f), 8f, IntersectOptions.Everything);
                        bool aheadHitsAlive = rayAhead.DitHitEntity && IsValidEntity(rayAhead.HitEntity) && IsAlive(rayAhead.HitEntity);
                        if (aheadHitsAlive && Conversions.ToBoolean(Operators.NotObject(CallToEntity(Target, rayAhead.HitEntity))))
                        {
                            Target2 = (Ped)rayAhead.HitEntity;
                            lastHitTime = DateAndTime.Now;
                        }
                    }

                    return;
                }

                // close enough, hand over
                ((PedScript)Target).lastAlertTime = GetNow();
                if (!ToBool(CallToEntity(Target, Target2)))
                {
                    // A victim in a vehicle makes the vehicle the anchor. Otherwise the victim
                    // itself becomes the anchor while the ped is on screen.
                    if (HasLoadedState(GetCurrentVehicle(Target2)))
                    {
                        ((PedState)Context).DefaultAnchor = GetCurrentVehicle(Target2);
                        CallBnv(Context);
                    }
                    else if (!(WorldToScreen(GetPosition(((PedState)Context).Target)).X == -1f))
                    {
                        ((PedState)Context).DefaultAnchor = Target2;
                        CallBnv(Context);
                    }
                    else
                    {
                        ((PedScript)Target).UpdatePedBehavior((Ped)((PedState)Context).Target, (Ped)Target2, false);
                    }
                }

                // The victim's handle is recorded and the victim is cleared on every hand-over.
                // lastCheck restarts the two-second search wait.
                SetOwnerHandle(Target, GetHandle(Target2));
                Target2 = null;
                lastCheck = GetNow();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ApplyStartupAnimation()
            {
                bool isStarting = State == 1;
                if (isStarting)
                {
                    // A ped off screen gets no start-up animation and gets its control back at
                    // once.
                    if (!IsEntityOnScreen(GetPed()))
                    {
                        RestorePedControl();
                        return;
                    }

                    // State moves to 2 so that the animation is chosen only once, and later calls
                    // run the timed phase.
                    State = 2;
                    var anims = new List<TStartupAnim>();
                    // Each of the three animations is added three times, so each is still picked
                    // with odd 1 in 3. The loop count changes nothing unless the lists become
                    // uneven.
                    for (short i = 1; i <= 3; i++)
                    {
                        anims.Add(TStartupAnim.Drunk);
                        anims.Add(TStartupAnim.VeryDrunk);
                        anims.Add(TStartupAnim.runAndFall);
                    }

                    startupAnim = anims[((Random)PedScript.randomSource).Next(0, anims.Count)];
                    drunkFactor = NextRandomDouble(PedScript.randomSource);
                    StateStart = GetNow();
                    return;
                }

                TimeSpan ts = GetNow().Subtract(StateStart);
                // The start-up phase lasts 500 ms plus up to 500 ms more, scaled by drunkFactor.
                // For example, a factor of 0.4 gives 700 ms before control is restored.
                bool isOver = ts.TotalMilliseconds > 500d + 500d * drunkFactor;
                if (isOver)
                {
                    RestorePedControl();
                    return;
                }

                bool notRagdoll = !IsRagdoll(GetPed());
                // No animation loop runs while the ped is in ragdoll, but the timer still counts
                // toward the end of the phase.
                if (!notRagdoll)
                {
                    return;
                }

                switch (startupAnim)
                {
                    case TStartupAnim.Drunk:
                        UpdateRagdollLoop();
                        break;
                    case TStartupAnim.VeryDrunk:
                        UpdateRecoveryLoop();
                        break;
                    case TStartupAnim.runAndFall:
                        UpdateFallLoop();
                        break;
                }
            }
        }
    }
}
