using System;
using System.Runtime.CompilerServices;
using Engine;
using GTA;
using GTA.Math;
using Localization;
using Microsoft.VisualBasic;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            public partial class CarryBehaviour : PedState.TaskBase
            {
                /// <summary>
                /// Runs once per frame and drives the break-in as a numbered sequence held in
                /// carryLevel; zero or below means no sequence is running, and only the
                /// blocked-pickup wait at the end still runs.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void ProcessInteractionFrame()
                {
                    if (carryLevel > 0)
                    {
                        ((PedState)context).CanAdvance = true;
                        DateTime now = DateAndTime.Now;
                        TimeSpan elapsed = now.Subtract(startTime);
                        // Overall timeout for the sequence. Each step that resets startTime gives
                        // the next step a fresh 2000 ms, so only a step that stalls for longer
                        // than that ends the sequence.
                        if (elapsed.TotalMilliseconds > 2000d)
                        {
                            ReleaseCarry(true);
                            return;
                        }

                        if (carryLevel == 1)
                        {
                            // Step 1: walk toward the door entry point until within 2 units of the
                            // vehicle. If the move cannot be issued, the sequence is abandoned
                            // instead of waiting for the timeout.
                            if (!((PedState)context).IsWithinRange((Entity)Vehicle, 2d))
                            {
                                if (!((PedState)context).TryMoveEntity(GetWorldEntryPoint(), null, 80, 1d, true))
                                {
                                    ReleaseCarry(true);
                                    return;
                                }
                            }
                            else
                            {
                                // With nobody in the driver seat there is nothing to pull out, so
                                // the ped is warped straight in and the sequence ends.
                                bool seated;
                                if (isCarrying)
                                {
                                    seated = !NativeCalls.EntityExists(Driver);
                                }
                                else
                                {
                                    // When not carrying, the seat bone must also sit within 0.1 of
                                    // the vehicle origin before the seat counts as free.
                                    Vector3 seatBone = GetBoneCoordinate(Vehicle, GetHashKey(41038));
                                    seated = seatBone.DistanceTo(GetEntityPosition(Vehicle)) < 0.1 && !NativeCalls.EntityExists(Driver);
                                }

                                if (seated)
                                {
                                    WarpPedIntoVehicle(GetPedTask(GetContextPed()), Vehicle, VehicleSeat.Driver);
                                    ReleaseCarry(false);
                                    return;
                                }

                                // Stepping to level 2 resets the timeout window for the animation
                                // phase.
                                carryLevel = 2;
                                startTime = GetCurrentTime2();
                                AttachCarriedObject();
                            }
                        }
                        else if (carryLevel == 2)
                        {
                            AttachCarriedObject();
                            // Start phase of the break-in animation, as a fraction of its length:
                            // 0.1 by default and 0.29 when carrying, which skips the earlier part
                            // of the clip.
                            double animStart = 0.1;
                            if (isCarrying)
                            {
                                animStart = 0.29;
                            }

                            // Level 2 first starts the upper-body clip. Only after that clip is
                            // confirmed playing does it start the second clip, and only once both
                            // play does it move on, so each call may take several frames.
                            if (!NativeCalls.IsAnimPlayingBefore(GetContextPed(), HashLookup.Resolve(9852), GetHashKey(70688), 1d))
                            {
                                NativeCalls.PlayAnimation(GetContextPed(), GetHashKey(9852), GetHashKey(70688), 8d, NativeCalls.animFlags.upperBodySecondary, false, 1d, animStart, true);
                            }
                            else
                            {
                                ApplyAnimation(GetContextPed(), GetHashKey(9852), GetHashKey(70688), animStart);
                                if (!NativeCalls.IsAnimPlayingBefore(GetContextPed(), GetHashKey(8310), GetHashKey(43208), 1d))
                                {
                                    NativeCalls.PlayAnimation(GetContextPed(), GetHashKey(8310), GetHashKey(43208), 8d, NativeCalls.animFlags.unk2_air, false, 1d, 0.0905230471491814, true);
                                }
                                else
                                {
                                    carryLevel = 3;
                                    startTime = GetCurrentTime2();
                                    // Both clips are re-synced once when the step advances: the
                                    // second clip is pinned to the same start phase used to launch
                                    // it, and the main clip is sped up to 1.2.
                                    NativeCalls.SetAnimTime(GetContextPed(), GetHashKey(8310), HashLookup.Resolve(43208), 0.0905230471491814);
                                    NativeCalls.SetAnimSpeed(GetContextPed(), GetHashKey(9852), HashLookup.Resolve(70688), 1.2);
                                }
                            }
                        }
                        else if (carryLevel == 3)
                        {
                            // Levels 3 to 5 are gated on the main clip's phase passing 0.29, 0.34
                            // and 0.43 in turn. The window smash, the driver lookup and the
                            // slowdown each fire once, at their own point in the animation.
                            if (!NativeCalls.IsAnimPlayingBefore(GetContextPed(), GetHashKey(9852), GetHashKey(70688), 0.29))
                            {
                                carryLevel = 4;
                                SmashVehicleWindow(Vehicle, VehicleWindow.FrontLeftWindow);
                            }
                        }
                        else if (carryLevel == 4)
                        {
                            if (!NativeCalls.IsAnimPlayingBefore(GetContextPed(), HashLookup.Resolve(9852), GetHashKey(70688), 0.34))
                            {
                                carryLevel = 5;
                                // The driver is looked up again at this point because the seat may
                                // have changed since the check in level 1.
                                Driver = GetPedOnSeat2(Vehicle, VehicleSeat.Driver);
                                if (IsValidEntity(Driver))
                                {
                                    // The driver is kept invincible from here until level 9, so
                                    // the scripted pull-out cannot kill them partway through.
                                    SetInvincible(Driver, true);
                                    if (mode != TMode.carry)
                                    {
                                        SetPedPainType(Driver, NativeCalls.TPainType.pain_long);
                                    }
                                }
                            }
                        }
                        else if (carryLevel == 5)
                        {
                            if (!NativeCalls.IsAnimPlayingBefore(GetContextPed(), GetHashKey(9852), GetHashKey(70688), 0.43))
                            {
                                carryLevel = 6;
                                // Slowing the clip to 0.2 makes a short hold, which level 6 times
                                // out after 100 ms.
                                NativeCalls.SetAnimSpeed(GetContextPed(), GetHashKey(9852), GetHashKey(70688), 0.2);
                                startTime = GetCurrentTime2();
                            }
                        }
                        else if (carryLevel == 6)
                        {
                            now = DateAndTime.Now;
                            elapsed = now.Subtract(startTime);
                            if (elapsed.TotalMilliseconds > 100d)
                            {
                                carryLevel = 7;
                                startTime = GetCurrentTime2();
                                // The negative speed plays the clip backwards. Levels 7, 9 and 10
                                // therefore wait for the phase to drop below 0.35, 0.24 and 0.18,
                                // not to rise.
                                NativeCalls.SetAnimSpeed(GetContextPed(), HashLookup.Resolve(9852), GetHashKey(70688), -1.3);
                                if (IsValidEntity(Driver))
                                {
                                    // Collisions are switched off between the driver and both the
                                    // vehicle and the attacker, so the exit task is not blocked by
                                    // either body.
                                    NativeCalls.SetNoCollision(Driver, Vehicle, 1000);
                                    NativeCalls.SetNoCollision(Driver, GetContextPed(), 1000);
                                    ((Tasks)GetPedTask(Driver)).ClearAllImmediately();
                                    TaskExitVehicle(((Ped)Driver).Task, Vehicle);
                                    UpdateCarry();
                                }
                            }
                        }
                        else if (carryLevel == 7)
                        {
                            if (!NativeCalls.IsAnimTimeBelow(GetContextPed(), GetHashKey(9852), GetHashKey(70688), 0.35))
                            {
                                carryLevel = 8;
                                // Props of the vehicle's model within 10 units are recorded before
                                // the door is broken off. In level 8, any such prop that is not on
                                // this list is taken to be the detached door.
                                ClearList(seatHistory);
                                Prop[] props = (Prop[])GetNearbyProps(GetEntityPosition(GetContextPed()), 10f, GetEntityModel(Vehicle));
                                for (int i = 0; i < props.Length; i++)
                                {
                                    Prop prop = props[i];
                                    try
                                    {
                                        if (IsValidEntity(prop))
                                        {
                                            seatHistory.Add(((Entity)prop).Handle);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }

                                ((Vehicle)Vehicle).BreakDoor(VehicleDoor.FrontLeftDoor);
                                startTime = GetCurrentTime2();
                            }
                        }
                        else if (carryLevel == 8)
                        {
                            Prop target = null;
                            // Only props within 5 units that were not recorded before the break
                            // are considered, and the first valid one found is used.
                            Prop[] nearby = (Prop[])GetNearbyProps(GetEntityPosition(GetContextPed()), 5f, GetEntityModel(Vehicle));
                            for (int i = 0; i < nearby.Length; i++)
                            {
                                Prop candidate = nearby[i];
                                try
                                {
                                    if (IsValidEntity(candidate) && !seatHistory.Contains(GetEntityHandle(candidate)))
                                    {
                                        target = candidate;
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    RecordError(ex);
                                }
                            }

                            if (IsValidEntity(target))
                            {
                                NativeCalls.SetNoCollision(target, GetContextPed(), 1000);
                                NativeCalls.SetNoCollision(target, Vehicle, 1000);
                                // Unit vector pointing out of the vehicle's left side. The door is
                                // thrown with the vehicle's velocity plus 27 units along that
                                // vector, so it still flies clear while the car is moving.
                                Vector3 side = NormalizeVector4(SubtractVector(GetWorldOffset2(Vehicle, GetRelativeLeftVector()), ((Entity)Vehicle).Position));
                                NativeCalls.PushEntity(target, AddVector(GetEntityVelocity(Vehicle), side * 27f), 500, Bone.SKEL_ROOT, "");
                            }

                            now = DateAndTime.Now;
                            elapsed = now.Subtract(startTime);
                            bool doorCleared;
                            // For the first 50 ms the step advances only when carrying or once the
                            // door prop exists. After 50 ms it advances anyway, so a door that
                            // never appears cannot stall the sequence.
                            if (elapsed.TotalMilliseconds <= 50d)
                            {
                                doorCleared = isCarrying || NativeCalls.EntityExists(target);
                            }
                            else
                            {
                                doorCleared = true;
                            }

                            if (doorCleared)
                            {
                                carryLevel = 9;
                                startTime = GetCurrentTime2();
                            }
                        }
                        else if (carryLevel == 9)
                        {
                            if (!NativeCalls.IsAnimTimeBelow(GetContextPed(), GetHashKey(9852), GetHashKey(70688), 0.24))
                            {
                                carryLevel = 10;
                                // Level 9 removes the invincibility set in level 4 and hands the
                                // driver on according to mode: carry picks them up, grab takes
                                // hold of them, and ripOff and enterVeh throw them out to the
                                // left.
                                if (NativeCalls.EntityExists(Driver))
                                {
                                    SetInvincible(Driver, false);
                                    NativeCalls.SetNoCollision(Driver, Vehicle, 1000);
                                    NativeCalls.SetNoCollision(Driver, GetContextPed(), 1000);

                                    if (mode == TMode.carry)
                                    {
                                        ReleaseCarry(false);
                                        DetachEntity(Driver);
                                        NativeCalls.SetNoCollision(Driver, Vehicle, 1000);
                                        NativeCalls.SetNoCollision(Driver, GetContextPed(), 1000);
                                        ((Tasks)GetPedTask(Driver)).ClearAllImmediately();
                                        ((Entity)Driver).Velocity = GetEntityVelocity(Vehicle);
                                        // isBlocked and waitStart start a 1000 ms wait, after
                                        // which the pickup is issued again below in case the first
                                        // one did not hold.
                                        PickupEntity(((PedState)context).Handler, Driver, true);
                                        isBlocked = true;
                                        waitStart = GetCurrentTime2();
                                        if (!((PedState)context).IsEnabled && ((Entity)Vehicle).Velocity.Length() > 20f)
                                        {
                                            ((PedState)context).EnablePathing();
                                        }
                                    }
                                    else if (mode == TMode.ripOff || mode == TMode.grab || mode == TMode.enterVeh)
                                    {
                                        ((Entity)Driver).Detach();
                                        NativeCalls.SetNoCollision(Driver, Vehicle, 1000);
                                        NativeCalls.SetNoCollision(Driver, GetContextPed(), 1000);
                                        if (mode != TMode.grab)
                                        {
                                            // Grab skips this ragdoll and ragdolls the driver
                                            // later in its own branch, after tasks are cleared and
                                            // the vehicle's velocity is copied over.
                                            NativeCalls.SetToRagdoll(Driver, 1000, 1000, NativeCalls.TRagdollType.arms_windMill, true, true, false);
                                        }

                                        if (mode == TMode.ripOff || mode == TMode.enterVeh)
                                        {
                                            Vector3 side = NormalizeVector4(SubtractVector(GetWorldOffset2(Vehicle, Vector3.RelativeLeft), GetEntityPosition(Vehicle)));
                                            // The pull-out throw is weaker than the door throw: 15
                                            // units along the left side instead of 27, on top of
                                            // the vehicle's velocity.
                                            NativeCalls.PushEntity(Driver, AddVector(GetEntityVelocity(Vehicle), side * 15f), 300, Bone.SKEL_ROOT, "");
                                            // Pathing is only enabled once the vehicle is moving
                                            // faster than 20.
                                            if (mode == TMode.ripOff && !((PedState)context).IsEnabled && GetEntityVelocity(Vehicle).Length() > 20f)
                                            {
                                                ((PedState)context).EnablePathing();
                                            }
                                        }
                                        else
                                        {
                                            ReleaseCarry(false);
                                            ((Entity)Driver).Detach();
                                            NativeCalls.SetNoCollision(Driver, Vehicle, 1000);
                                            NativeCalls.SetNoCollision(Driver, GetContextPed(), 1000);
                                            ((Tasks)GetPedTask(Driver)).ClearAllImmediately();
                                            SetEntityVelocity(Driver, GetEntityVelocity(Vehicle));
                                            NativeCalls.SetToRagdoll(Driver, 1000, 1000, NativeCalls.TRagdollType.arms_windMill, true, true, false);
                                            ((PickupController)((PedState)context).Handler).pickup((Entity)Driver, false);
                                            isBlocked = true;
                                            waitStart = DateAndTime.Now;
                                            if (!((PedState)context).IsEnabled && GetEntityVelocity(Vehicle).Length() > 20f)
                                            {
                                                RefreshCarry(context);
                                            }
                                        }

                                        if (NativeCalls.EntityExists(Driver))
                                        {
                                            if (mode == TMode.ripOff)
                                            {
                                                // Damage is applied only when the configured amount
                                                // is above zero. The checked cast throws if the
                                                // rounded value does not fit in an int.
                                                if (((ActorData)((PedState)context).Config).WobbleAmount > 0d)
                                                {
                                                    ((PedState)context).ApplyDamage((Ped)Driver, checked((int)RoundValue(((ActorData)((PedState)context).Config).WobbleAmount)), GetContextPed(), false, -1d);
                                                }
                                            }
                                            else if (mode == TMode.enterVeh)
                                            {
                                                if (((ActorData)((PedState)context).Config).ShakeAmount > 0d)
                                                {
                                                    ((PedState)context).ApplyDamage((Ped)Driver, checked((int)RoundValue(((ActorData)((PedState)context).Config).ShakeAmount)), GetContextPed(), false, -1d);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (carryLevel == 10)
                        {
                            if (!NativeCalls.IsAnimTimeBelow(GetContextPed(), GetHashKey(9852), GetHashKey(70688), 0.18))
                            {
                                // Level 10 ends the sequence. The attacker is detached first, and
                                // in enterVeh mode then takes the driver seat.
                                DetachEntity(GetContextPed());
                                if (mode == TMode.enterVeh)
                                {
                                    WarpPedIntoVehicle(GetPedTask(GetContextPed()), Vehicle, VehicleSeat.Driver);
                                }

                                ReleaseCarry(false);
                            }
                        }
                    }

                    if (isBlocked)
                    {
                        DateTime now = DateAndTime.Now;
                        TimeSpan waited = now.Subtract(waitStart);
                        if (waited.TotalMilliseconds > 1000d)
                        {
                            isBlocked = false;
                            // After the wait, the pickup is retried only in carry or grab mode,
                            // and only if the handle is still carryable and the driver is still
                            // valid. The driver is given the attacker's velocity so the pickup
                            // does not cause a jolt.
                            if ((mode == TMode.carry || mode == TMode.grab) && IsCarryable(((PedState)context).Handle) && IsValidEntity(Driver))
                            {
                                ClearAllTasks(GetPedTask(Driver));
                                ((Entity)Driver).Velocity = ((Entity)GetContextPed()).Velocity;
                                PickupEntity(((PedState)context).Handler, Driver, mode == TMode.carry);
                            }
                        }
                    }
                }
            }
        }
    }
}
