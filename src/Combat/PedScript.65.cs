using System;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using GTA.Math;
using NAudio.Midi;
using NAudio.Wave;

namespace Combat
{
    public partial class PedScript : GTA.Script
    {
        private partial class PedState
        {
            internal partial class AimAssist : TaskBase
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public override void UpdateAim()
                {
                    base.UpdateAim();
                    PedState owner = (PedState)Owner;
                    target = owner.Target;

                    // Once the attacking ped is ragdolled or dead the move cannot continue, so the
                    // task ends through ApplyFlag with true before anything is pushed or animated.
                    if (IsPedRagdoll(target) || !IsEntityAlive(target))
                    {
                        ApplyFlag(this, true);
                        return;
                    }

                    Destination = default(Vector3);
                    if (!(PainLevel > 0))
                    {
                        return;
                    }

                    ((global::App.Grabbing.AttachmentController)owner.Handle).SetStrength(true, 1d);

                    if (PainLevel < 3 && IsValidEntity(Target))
                    {
                        Offset = GetPosition4(Target);
                    }

                    Vector3 direction = NormalizeVector2(SubtractVectors(Offset, GetPosition4(target)));
                    if (owner.IsActive && !IsValidEntity(Target))
                    {
                        direction = PedScript.GetAimDirection();
                    }
                    // A direction stored in aimPoint at stage 1 takes priority over the freshly
                    // computed one, which keeps the move heading the same way once it has started.
                    if (VectorNotEquals(aimPoint, default(Vector3)))
                    {
                        direction = aimPoint;
                    }
                    // AimDirection closes 10% of its gap to the chosen direction each tick, so a
                    // jump from 0 to 1 reads 0.1, 0.19, 0.271, leaving no snap in facing.
                    AimDirection = AimDirection + ScaleVector8(direction - AimDirection, 0.1f);

                    if (VectorNotEquals(Destination, default(Vector3)) && PainLevel < 3)
                    {
                        aimOffset = Destination;
                    }

                    if (PainLevel > 1)
                    {
                        // From stage 2 on, passing 2000 ms since the last stage change ends the
                        // move, but stage 3 is exempt because it has its own 700 ms and 1000 ms
                        // exits.
                        TimeSpan sinceCheck = GetCurrentTime9().Subtract(lastCheckTime);
                        if (sinceCheck.TotalMilliseconds > 2000d && PainLevel != 3)
                        {
                            ApplyFlag(this, true);
                            return;
                        }
                        owner.CanAdvance = true;
                        owner.IsEngaged = true;
                        owner.IsLocked2 = true;
                    }

                    if (PainLevel > 3)
                    {
                        owner.LastResetTime = GetCurrentTime9();
                    }

                    if (PainLevel == 1)
                    {
                        aimPoint = direction;
                        lookDirection = default(Vector3);
                        // Stage 1 latches the approach direction into aimPoint; later stages only
                        // read it, so the facing and the stage 3 offset stay fixed to the first
                        // approach.
                        owner.UpdateHeading(aimPoint, false, 2d);
                        // Beyond 11 units the ped flies toward a point 4 units above the victim; a
                        // failed move ends the task rather than leaving it stuck in stage 1.
                        if (IsValidEntity(Target) && !owner.IsWithinRange((Entity)Target, 11d))
                        {
                            if (!owner.TryMoveEntity(AddVectors(GetPosition4(Target), GetWorldUp() * 4f), null, 40, 1d, true))
                            {
                                ApplyFlag(this, true);
                                return;
                            }
                        }
                        else
                        {
                            // Within range, or with no valid victim, the move goes to the grab
                            // stage, and the ped's velocity is set to the victim's (or zero) so it
                            // arrives without overshooting.
                            PainLevel = 2;
                            if (Engine.NativeCalls.EntityExists(Target))
                            {
                                SetEntityVelocity(target, ((Entity)Target).Velocity);
                            }
                            else
                            {
                                SetEntityVelocity(target, default(Vector3));
                            }
                            lastCheckTime = GetCurrentTime9();
                        }
                    }
                    else if (PainLevel == 2)
                    {
                        lookDirection = default(Vector3);
                        owner.UpdateHeading(aimPoint, false, 2d);
                        Engine.NativeCalls.ResetPed(target, 10d);
                        // Stage 2 keeps asking for the clip until IsAnimationPlaying reports it,
                        // and only then moves to stage 3, so the later timing calls always act on
                        // a clip that is running.
                        if (!Engine.NativeCalls.IsAnimationPlaying(target, Localization.HashLookup.Lookup(8104), InvokeNativeGetter(72006), 1d))
                        {
                            Engine.NativeCalls.PlayAnimation(target, InvokeNativeGetter(8104), InvokeNativeGetter(72006), 2d, Engine.NativeCalls.animFlags.unk2_air, false, 1d, 0.04, true);
                        }
                        else
                        {
                            PainLevel = 3;
                            RunHelperWithValue(target, InvokeNativeGetter(8104), Localization.HashLookup.Lookup(72006), 1d);
                            lastCheckTime = GetCurrentTime9();
                        }
                    }
                    else if (PainLevel == 3)
                    {
                        aimOffset = new Vector3(-45f, 0f, 0f);
                        if (!Engine.NativeCalls.IsAnimationPlaying(target, InvokeNativeGetter(8104), InvokeNativeGetter(72006), 0.08))
                        {
                            // A small random amount (at most 0.0015) is added to the hold point so
                            // that repeated grabs do not freeze on exactly the same frame.
                            RunAlternateHelper(target, Localization.HashLookup.Lookup(8104), InvokeNativeGetter(72006), 0.08 + NextRandomDouble(PedScript.randomSource) * 0.0015);
                        }
                        if (IsValidEntity(Target))
                        {
                            Offset = GetPosition4(Target);
                        }
                        // The ped is pulled toward a point 10 units back along aimPoint and 15
                        // units up from Offset, at twice the gap per second, scaled by the owner's
                        // state value.
                        SetEntityVelocity(target, ScaleVector8(ScaleVector8(AddVectors(Offset - ScaleVector8(aimPoint, 10f), GetWorldUp() * 15f) - GetPosition4(target), 2f), (float)GetStateValue(Owner)));

                        TimeSpan sinceCheck = GetCurrentTime9().Subtract(lastCheckTime);
                        // Stage 3 lasts 700 ms once hasStarted is set, and is capped at 1000 ms
                        // since LastUpdate so the move cannot hang while waiting.
                        if ((sinceCheck.TotalMilliseconds > 700d && hasStarted) || GetCurrentTime9().Subtract(LastUpdate).TotalMilliseconds > 1000d)
                        {
                            PainLevel = 4;
                            lastCheckTime = GetCurrentTime9();
                        }
                    }
                    else if (PainLevel == 4)
                    {
                        aimOffset = new Vector3(-35f, 0f, 0f);
                        if (Engine.NativeCalls.EntityExists(Target))
                        {
                            Offset = GetPosition4(Target);
                        }
                        // The dive speed is 80 units/s times blendWeight, which goes up 0.15 per
                        // tick until it reaches at least 1 (0, 0.15, ..., 1.05), giving a ramped
                        // rather than instant launch.
                        SetEntityVelocity(target, ScaleVector8(ScaleVector8(ScaleVector8(NormalizeVector2(SubtractVectors(Offset, GetPosition4(target))), 80f), (float)blendWeight), (float)GetStateValue(Owner)));
                        if (blendWeight < 1d)
                        {
                            blendWeight += 0.15;
                        }
                        if (!Engine.NativeCalls.IsAnimationPlaying(target, InvokeNativeGetter(8462), InvokeNativeGetter(47680), 1d))
                        {
                            Engine.NativeCalls.PlayAnimation(target, InvokeNativeGetter(8462), InvokeNativeGetter(47680), 4d, Engine.NativeCalls.animFlags.unk2_air, false, 1d, 0.265200005471707, true);
                        }
                        else
                        {
                            RunAlternateHelper(target, InvokeNativeGetter(8462), InvokeNativeGetter(47680), 0.265200005471707);
                        }
                        hasHit = owner.IsWithinRange((Entity)Target, 2d);
                        Vector3 targetPosition = ((Entity)target).Position;
                        // Contact is counted when the ped is within 1.5 units of Offset or within
                        // 1 unit of the victim; a small downward velocity is then set so the ped
                        // settles instead of bouncing.
                        if (targetPosition.DistanceTo(Offset) < 1.5 || owner.IsWithinRange((Entity)Target, 1d))
                        {
                            PainLevel = 5;
                            SetEntityVelocity(target, ScaleVector8(GetWorldDown(), 2f));
                            lastCheckTime = GetCurrentTime9();
                        }
                    }
                    else if (PainLevel == 5)
                    {
                        aimOffset = default(Vector3);
                        // While held, the ped is pulled 0.5 units below Offset at 15 times the gap
                        // per second, scaled by the owner's impulse, which keeps the pair
                        // attached.
                        SetEntityVelocity(target, ScaleVector8(ScaleVector8(SubtractVectors(Offset + Vector3.WorldDown * 0.5f, GetPosition4(target)), 15f), (float)owner.GetImpulse()));
                        if (!Engine.NativeCalls.IsAnimationPlaying(target, InvokeNativeGetter(8462), InvokeNativeGetter(47680), 1d))
                        {
                            Engine.NativeCalls.PlayAnimation(target, InvokeNativeGetter(8462), InvokeNativeGetter(47680), 8d, Engine.NativeCalls.animFlags.unk2_air, false, 1d, 0.265200005471707, true);
                        }
                        else
                        {
                            PainLevel = 6;
                            RunAlternateHelper(target, InvokeNativeGetter(8462), InvokeNativeGetter(47680), 0.265200005471707);
                            RunHelperWithValue(target, InvokeNativeGetter(8462), InvokeNativeGetter(47680), 2d);
                            lastCheckTime = Microsoft.VisualBasic.DateAndTime.Now;
                        }
                    }
                    else if (PainLevel == 6)
                    {
                        ((Entity)target).Velocity = ScaleVector8(ScaleVector8(SubtractVectors(AddVectors(Offset, GetWorldDown() * 0.5f), GetPosition4(target)), 15f), (float)owner.GetImpulse());
                        if (!Engine.NativeCalls.IsAnimationPlaying(target, InvokeNativeGetter(8462), InvokeNativeGetter(47680), 0.337617418766022))
                        {
                            RunAlternateHelper(target, InvokeNativeGetter(8462), InvokeNativeGetter(47680), 0.337617418766022 + NextRandomDouble(PedScript.randomSource) * 0.0025);
                            // isLocked lets the response and the nearby-entity pass run only once
                            // per grab, even though this block runs on every tick in which the
                            // clip is off its hold point.
                            if (isLocked)
                            {
                                isLocked = false;
                                TriggerResponse(200);
                                ProcessNearbyEntities();
                            }
                        }
                        TimeSpan sinceCheck = GetCurrentTime9().Subtract(lastCheckTime);
                        // The victim is held for 600 ms, and the clip then blends out over 0.8
                        // before release.
                        if (sinceCheck.TotalMilliseconds > 600d)
                        {
                            PainLevel = 7;
                            Engine.NativeCalls.StopAnimation(target, Localization.HashLookup.Lookup(8462), InvokeNativeGetter(47680), 0.8);
                            lastCheckTime = Microsoft.VisualBasic.DateAndTime.Now;
                        }
                    }
                    else if (PainLevel == 7)
                    {
                        SetEntityVelocity(target, ScaleVector8(GetWorldDown(), 2f));
                        TimeSpan sinceCheck = GetCurrentTime9().Subtract(lastCheckTime);
                        // During the last 300 ms the ped is pressed downward; ApplyFlag is called
                        // with false here, unlike the abort paths, which call it with true.
                        if (sinceCheck.TotalMilliseconds > 300d)
                        {
                            ApplyFlag(this, false);
                        }
                    }

                    // From stage 3 on, lookDirection eases 10% per tick toward the stage's pitch
                    // offset (-45, then -35, then zero) and is added to the flattened aim so that
                    // the ped tilts smoothly.
                    if (PainLevel > 2)
                    {
                        lookDirection = AddVectors(lookDirection, SubtractVectors(aimOffset, lookDirection) * 0.1f);
                        Vector3 flatAim = aimPoint;
                        flatAim.Z = 0f;
                        Engine.NativeCalls.FaceTowards(target, AddVectors(ComputeScaledPosition(flatAim, 0d), lookDirection), 2, true);
                    }
                }
            }
        }
    }
}
