using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace App.Grabbing
{
    public partial class AttachmentController
    {
        /// <summary>
        /// Per-tick state machine keyed on BoneIndex: 0 closes in on Target2, 1 starts the grab
        /// animation, 2 waits for the hit point, 3 lifts and attaches, 4 holds the victim. Any
        /// exception resets BoneIndex to -1 and drops Target2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunBehaviorLoop()
        {
            // A positive idx means this controller is not the one driving the loop, so the whole
            // tick is skipped.
            if (idx > 0)
            {
                return;
            }

            try
            {
                // IsEngineOn mirrors the holding stage; it is recomputed at the start of every
                // tick before any early return.
                IsEngineOn = BoneIndex == 4;
                if (!IsEntityValid(Target2))
                {
                    return;
                }

                // Refreshed every tick with 2000, so Target2 keeps this value for as long as the
                // loop keeps running.
                SetValueI(Target2, 2000);
                // Horizontal facing and pull direction from Target toward Target2, shared by
                // stages 0 and 2.
                Vector3 direction = NormalizeVector(((Entity)Target2).Position - GetEntityPosition(Target));

                if (BoneIndex == 0)
                {
                    DateTime now = GetNow();
                    TimeSpan elapsed = now.Subtract(LastUpdateTime);
                    // Approach timeout: if Target has not reached Target2 within Rank milliseconds
                    // of LastUpdateTime, the grab is abandoned and IsBlocked marks it.
                    if (elapsed.TotalMilliseconds > Rank)
                    {
                        IsBlocked = true;
                        HandleFailure();
                        return;
                    }

                    // Reach scales with Strength; a vehicle uses 30% of its Dimensions length
                    // instead, for example 5 m long gives 1.5 m.
                    double reach = 1d * Strength;
                    if (Engine.NativeCalls.IsVehicle(Target2))
                    {
                        reach = Dimensions.Length() * 0.3;
                    }

                    Vector3 targetPosition = GetEntityPosition(Target2);
                    double distance = targetPosition.DistanceTo(((Entity)Target).Position);
                    // Beyond Strength metres an anchor point is placed 0.5 m past Target2 on the
                    // line from Target, so stage entry can also trigger once Target is closer to
                    // that anchor than to Target2.
                    if (distance > 1d * Strength)
                    {
                        AnchorPosition = AddVectors(GetEntityPosition(Target2),
                            ScaleVector(NormalizeVector(SubtractVectors(GetEntityPosition(Target2), GetEntityPosition(Target))), 0.5f));
                    }

                    // Any one of these counts as reaching the victim; IsEnabled forces it on the
                    // first eligible tick.
                    bool reached = IsEnabled
                                   || distance < reach
                                   || AnchorPosition.DistanceTo(GetEntityPosition(Target)) < distance
                                   || IsEntityTouching(Target, Target2)
                                   || IsEntityTouching(Target2, Target);
                    if (!reached)
                    {
                        // Fallback contact test: a 0.3 m capsule swept 2 m ahead of Target toward
                        // Target2 also counts as reaching it.
                        RaycastResult hit = RaycastCapsuleToEntity(((Entity)Target).Position,
                            AddVectors(GetEntityPosition(Target),
                                ScaleVector(NormalizeVector(SubtractVectors(((Entity)Target2).Position, GetEntityPosition(Target))), 2f)),
                            0.3f, IntersectOptions.Everything, Target);
                        if (hit.DitHitEntity && IsSameEntity(hit.HitEntity, Target2))
                        {
                            reached = true;
                        }
                    }

                    if (!reached)
                    {
                        // Keeps the victim from ragdolling while Target is still closing in.
                        if (QueryFlagB(Target2))
                        {
                            ((Ped)Target2).CanRagdoll = false;
                        }

                        // Intensity ramps up by Fade per tick until it reaches Duration, so the
                        // pull accelerates over time.
                        if (Intensity < Duration)
                        {
                            Intensity += 1d * Fade;
                        }

                        if (IsReady)
                        {
                            ApplyBlend();
                        }

                        Vector3 currentPosition = GetEntityPosition(Target);
                        // Within 5 m the pull continues only while IsReady; farther away it always
                        // continues.
                        bool keepPulling = currentPosition.DistanceTo(GetEntityPosition(Target2)) <= 5f ? IsReady : true;
                        if (keepPulling)
                        {
                            Vector3 pull = direction;
                            // Ground probe 2 m ahead and 3 m down; its hit height is used to keep
                            // Target about 0.9 m above the ground while moving.
                            RaycastResult ground = RaycastWorld(GetEntityPosition(Target),
                                GetOffsetInWorld(Target, ScaleVector(Vector3.RelativeFront, 2f)) + ScaleVector(Vector3.WorldDown, 3f),
                                IntersectOptions.Map);
                            if (ground.DitHitAnything && !IsPedRagdoll(Target))
                            {
                                pull.Z = (float)((GetEntityPosition(Target).Z - 0.9 - ground.HitCoords.Z) * -1d);
                            }

                            // Low-pass filter on vertical speed, moving 10% toward the new value
                            // each tick, to avoid jitter over uneven ground.
                            pulseRate += (pull.Z - pulseRate) * 0.1;
                            pull.Z = (float)pulseRate;
                            SetEntityVelocity(Target, ScaleVector(pull, (float)Intensity) * (float)Pitch);
                        }

                        // Faces the victim (the double overload of ScaleVector turns a direction into
                        // a rotation).
                        SetEntityRotation(Target, ScaleVector(direction, 0d));
                        return;
                    }

                    IsEnabled = false;
                    // A frozen victim cannot be stopped, so Target matches its velocity instead of
                    // both being zeroed.
                    if (!Engine.NativeCalls.IsPositionFrozen(Target2))
                    {
                        ((Entity)Target).Velocity = ZeroVector();
                        SetEntityVelocity(Target2, ZeroVector());
                    }
                    else
                    {
                        ((Entity)Target).Velocity = ((Entity)Target2).Velocity;
                    }

                    // Clears Target's tasks so the grab animation can start, unless a trigger just
                    // fired or a fall is in progress.
                    if (!WasTriggeredRecently() && !IsFalling)
                    {
                        ClearAllTasks(GetPedTask(Target));
                    }

                    IsActive = false;
                    // Chooses the grab animation and its timing values: Radius is the hit phase
                    // for stage 2, Offset the end phase for stage 3, Timeout the playback rate,
                    // Height the start phase, Distance the blend-in.
                    if (IsGrounded3)
                    {
                        SourcePoint = GetEntityByHandle(9636);
                        TargetPoint = Localization.HashLookup.Lookup(43332);
                        Radius = 0.25;
                        Offset = 0.24;
                        Height = 0.33;
                        IsActive = true;
                        // Timeout -1 here marks this grounded variant.
                        Timeout = -1d;
                    }
                    else
                    {
                        bool useMountedGrab;
                        // Peds, flagged unattached targets and two-wheeled or quad vehicles use
                        // the mounted grab; other vehicles use the generic set.
                        if (Engine.NativeCalls.IsPed(Target2) || (QueryFlagD(Target2) && !IsAttached2))
                        {
                            useMountedGrab = true;
                        }
                        else
                        {
                            Model model = GetEntityModel(Target2);
                            useMountedGrab = model.IsBike;
                            if (!useMountedGrab)
                            {
                                model = GetEntityModel(Target2);
                                useMountedGrab = model.IsBicycle;
                            }

                            if (!useMountedGrab)
                            {
                                model = ((Entity)Target2).Model;
                                useMountedGrab = model.IsQuadbike;
                            }
                        }

                        if (useMountedGrab)
                        {
                            // A right-hand attach bone selects its own dictionary and timing.
                            if (AttachBone == Bone.SKEL_R_Hand || AttachBone == Bone.PH_R_Hand || AttachBone == Bone.IK_R_Hand)
                            {
                                SourcePoint = GetEntityByHandle(10706);
                                TargetPoint = GetEntityByHandle(43364);
                                Radius = 0.174;
                                Offset = 0.598;
                                Timeout = 2d;
                                Height = 0d;
                                Distance = 8d;
                            }
                            else
                            {
                                SourcePoint = GetEntityByHandle(9852);
                                TargetPoint = GetEntityByHandle(43400);
                                Height = 0.36;
                                Radius = 0.4;
                                Offset = 0.46;
                                Timeout = 1d;
                                Distance = 4d;
                            }
                        }
                        else
                        {
                            SourcePoint = Localization.HashLookup.Lookup(10388);
                            TargetPoint = Localization.HashLookup.Lookup(43432);
                            Radius = 0.617;
                            Offset = 0.94;
                            Timeout = 2d;
                            Height = 0d;
                            Distance = 8d;
                        }
                    }

                    // Restarts the timer so stage 1 gets its own window of Rank * 2 milliseconds.
                    LastUpdateTime = GetNow();
                    ApplyImpulse();
                    BoneIndex = 1;
                    // A falling grab skips the animation stages and goes straight to attach.
                    if (IsFalling)
                    {
                        BoneIndex = 3;
                    }
                }
                else if (BoneIndex == 1)
                {
                    DateTime now = DateAndTime.Now;
                    TimeSpan elapsed = now.Subtract(LastUpdateTime);
                    // Checked multiply throws on overflow, which the outer catch turns into a
                    // reset.
                    if (elapsed.TotalMilliseconds > checked(Rank * 2))
                    {
                        HandleFailure();
                        return;
                    }

                    // Reissues the play request every tick until the animation is confirmed as
                    // playing, then advances.
                    bool replay = IsFalling || !Engine.NativeCalls.IsPlayingAnim(Target, SourcePoint, TargetPoint, 1d);
                    if (replay)
                    {
                        Engine.NativeCalls.PlayAnim(Target, SourcePoint, TargetPoint, Distance,
                            Engine.NativeCalls.animFlags.unk2_air, false, 1d, Height, true);
                    }
                    else
                    {
                        BoneIndex = 2;
                    }
                }
                else if (BoneIndex == 2)
                {
                    // Playback rate combines the profile's Timeout with Weight and BlendRatio.
                    Engine.NativeCalls.SetAnimSpeed(Target, SourcePoint, TargetPoint, Timeout * Weight * BlendRatio);
                    Vector3 currentPosition = GetEntityPosition(Target);
                    // Keeps pushing Target toward the victim while more than 2 m away and not
                    // touching it.
                    if (currentPosition.DistanceTo(((Entity)Target2).Position) > 2f && !((Entity)Target).IsTouching((Entity)Target2))
                    {
                        ((Entity)Target).Velocity = ScaleVector(ScaleVector(direction, (float)Delay), (float)Pitch);
                    }

                    SetEntityRotation(Target, ScaleVector(direction, 0d));

                    bool animDone;
                    if (IsFalling)
                    {
                        animDone = true;
                    }
                    else if (IsActive)
                    {
                        // Grounded grabs wait for the phase given by Radius; the others wait until
                        // the animation stops playing at that phase.
                        animDone = !Engine.NativeCalls.HasAnimReached(Target, SourcePoint, TargetPoint, Radius);
                    }
                    else
                    {
                        animDone = !Engine.NativeCalls.IsPlayingAnim(Target, SourcePoint, TargetPoint, Radius);
                    }

                    if (animDone)
                    {
                        // Attachable targets get a sound and hand effects (both hands when flag C
                        // is set); others get a neck effect.
                        bool attachable = QueryFlagC(Target2) || QueryFlagD(Target2);
                        if (attachable)
                        {
                            Engine.NativeCalls.PlaySoundFromEntity(-1, GetEntityByHandle(40856), Target2, "");
                            Engine.NativeCalls.StartParticleFxOnBone(Target, (int)AttachBone, GetEntityByHandle(43448),
                                GetEntityByHandle(7594), default(Vector3), default(Vector3), 1d, 1d);
                            if (QueryFlagC(Target2))
                            {
                                Engine.NativeCalls.StartParticleFxOnBone(Target, (int)Bone.SKEL_L_Hand, GetEntityByHandle(43448),
                                    GetEntityByHandle(7594), default(Vector3), default(Vector3), 1d, 1d);
                            }
                        }
                        else
                        {
                            SetFieldI(-1, GetEntityByHandle(40930), Target2, GetEntityByHandle(40962));
                            Engine.NativeCalls.StartParticleFxOnBone(Target2, (int)Bone.SKEL_Neck_1, Localization.HashLookup.Lookup(43476),
                                GetEntityByHandle(43526), Vector3.Zero, ZeroVector(), 1d, 1d);
                        }

                        Model model = ((Entity)Target2).Model;
                        bool onBike = model.IsBicycle;
                        if (!onBike)
                        {
                            model = ((Entity)Target2).Model;
                            onBike = model.IsBike;
                        }

                        // Grabbing a bike or bicycle also ejects and ragdolls the occupants of
                        // every vehicle within 20 m of the camera.
                        if (onBike)
                        {
                            Vehicle[] vehicles = (Vehicle[])GetNearbyVehicles(GetGameplayCameraPosition(), 20f);
                            for (int index = 0; index < vehicles.Length; index++)
                            {
                                Vehicle vehicle = vehicles[index];
                                // Each vehicle and each occupant is wrapped separately so one
                                // failure does not stop the rest of the sweep.
                                try
                                {
                                    if (Engine.NativeCalls.HasOccupants(vehicle))
                                    {
                                        foreach (Ped occupant in Engine.NativeCalls.GetOccupants(vehicle))
                                        {
                                            try
                                            {
                                                if (IsEntityValid(occupant))
                                                {
                                                    CallNativeFunction(Hash.TASK_LEAVE_VEHICLE, new InputArgument[]
                                                    {
                                                        (InputArgument)ToInputArgPed(occupant),
                                                        (InputArgument)ToInputArgVehicle(vehicle),
                                                        (InputArgument)ToInputArgInt(16)
                                                    });
                                                    // Yields one frame so the leave-vehicle task is
                                                    // applied before the ragdoll.
                                                    Script.Wait(0);
                                                    Engine.NativeCalls.SetToRagdoll(occupant, 1000, 1000,
                                                        (Engine.NativeCalls.TRagdollType)(-666), true, true, false);
                                                }
                                            }
                                            catch (Exception occupantError)
                                            {
                                                ProjectData.SetProjectError(occupantError);
                                                ProjectData.ClearProjectError();
                                            }
                                        }
                                    }
                                }
                                catch (Exception vehicleError)
                                {
                                    ProjectData.SetProjectError(vehicleError);
                                    ClearError();
                                }
                            }
                        }

                        // Upward force plus a new timestamp start the lift stage.
                        ApplyEntityForce(Target2, GetWorldUp());
                        LastUpdateTime = GetNow();
                        BoneIndex = 3;
                    }
                }
                else if (BoneIndex == 3)
                {
                    bool animDone;
                    if (IsFalling)
                    {
                        animDone = true;
                    }
                    else if (IsActive)
                    {
                        // Stage 3 waits for the Offset phase instead of Radius.
                        animDone = !Engine.NativeCalls.HasAnimReached(Target, SourcePoint, TargetPoint, Offset);
                    }
                    else
                    {
                        animDone = !Engine.NativeCalls.IsPlayingAnim(Target, SourcePoint, TargetPoint, Offset);
                    }

                    if (animDone)
                    {
                        // The victim is detached and its alpha reset here.
                        IsFalling = false;
                        ClearAnimation2(GetPedTask(Target), SourcePoint, TargetPoint);
                        if (QueryFlagB(Target2))
                        {
                            ((Tasks)GetPedTask((Ped)Target2)).ClearAllImmediately();
                        }

                        LastCheckTime = GetNow();
                        DetachEntity(Target2);
                        ((Entity)Target2).ResetAlpha();
                        // Ownership of the victim goes to the carry handler when dirty, or to the
                        // prop state when completed.
                        if (IsDirty)
                        {
                            ((AttachmentHandler)Controller).IsReady = IsEnabled;
                            CarryObject(Controller);
                        }
                        else if (IsCompleted)
                        {
                            PropStateAction(Config);
                        }

                        bool release = !PropStateSetFlag(Config, false) && !CheckCarryImp(Controller);
                        if (release)
                        {
                            UpdateEntities();
                        }
                        else if (PropStateSetFlag(Config, true))
                        {
                            ((GrabController)Config).IsGrabbed = true;
                            PropStateStop(Config);
                        }

                        IsCollidable = true;
                        Engine.NativeCalls.SetNoCollision(Target2, Target, true);
                        // If Target2 is not attached after the hand-off and the grab is not
                        // reversed, the whole grab fails.
                        if (!((Entity)Target2).IsAttached() && !IsReversed)
                        {
                            HandleFailure();
                            return;
                        }

                        // Pushes Target down to settle after the lift.
                        SetEntityVelocity(Target, GetWorldDown());
                        BoneIndex = 4;
                        // endTime marks entry into the holding stage.
                        endTime = DateAndTime.Now;
                    }
                    else if (IsEntityValid(Target2))
                    {
                        Vector3 rotationOffset = QueryVectorB(GetEntityRotation(Target));
                        // Until the animation finishes, the victim is pulled toward a point 1.9 m
                        // along Target's facing and 2.2 m above the attach bone.
                        SetEntityVelocity(Target2,
                            AddVectors(GetPedBoneCoord(Target, AttachBone) + ScaleVector(rotationOffset, 1.9f), ScaleVector(GetWorldUp(), 2.2f))
                            - GetEntityPosition(Target2));
                    }
                }
                else if (BoneIndex == 4)
                {
                    // 255 means fully opaque, so alpha is only set when a lower opacity is
                    // configured.
                    if (Opacity != 255)
                    {
                        SetEntityAlpha(Target2, Opacity);
                    }

                    if (!IsEntityVisible(Target2))
                    {
                        ((Entity)Target2).IsVisible = true;
                    }

                    DateTime now = GetNow();
                    // For the first 200 ms after StartedAt, or while Target moves faster than 4
                    // m/s off a bike seat and unfrozen, the idle pose is used.
                    bool recentStart = now.Subtract(StartedAt).TotalMilliseconds < 200d;
                    Vector3 velocity = GetEntityVelocity(Target);
                    // Stored for the next tick and also used by the idle choice below.
                    PreviousFlag = velocity.Length() > 4f && !IsBikeSeat && !IsFrozen ? true : recentStart;

                    // Knock-down, extra grabbing and the handler limit each take over this tick
                    // and skip animation upkeep.
                    bool checkRelease = TryKnockDown();
                    if (!checkRelease && CanGrabMore(true))
                    {
                        ((GrabController)Config).UpdateHandPose();
                        checkRelease = true;
                    }

                    if (!checkRelease && ((AttachmentHandler)Controller).IsBelowLimit())
                    {
                        checkRelease = true;
                    }

                    if (!checkRelease)
                    {
                        bool useIdle = PreviousFlag || recentStart;
                        if (useIdle)
                        {
                            string idleDict = Localization.HashLookup.Lookup(11016);
                            string idleName = (string)GetEntityByHandle(43552);
                            // An empty idle pair means no idle animation; AnimDict being empty
                            // later suppresses the main animation.
                            bool clearIdle = QueryFlagB(Target2) || (recentStart && (IsBikeSeat || IsFrozen));
                            if (clearIdle)
                            {
                                idleDict = "";
                                idleName = "";
                            }

                            // When the pose changes, the old animation is stopped with a 1.5 blend
                            // before the new pair is stored.
                            bool changed = CompareStrings(AnimName, idleName, false) != 0
                                           || Operators.CompareString((string)AnimDict, idleDict, false) != 0;
                            if (changed)
                            {
                                Engine.NativeCalls.StopAnim(Target, AnimDict, AnimName, 1.5);
                                IsCollidable = true;
                                UpdateEntities();
                            }

                            AnimDict = idleDict;
                            AnimName = idleName;
                        }
                        else
                        {
                            string previousDict = (string)AnimDict;
                            string previousName = (string)AnimName;
                            // Lets the vehicle profile pick AnimDict and AnimName, then stops the
                            // previous pair if it changed.
                            ApplyVehicleProfile();
                            bool changed = CompareStrings(AnimName, previousName, false) != 0
                                           || Operators.CompareString((string)AnimDict, previousDict, false) != 0;
                            if (changed)
                            {
                                Engine.NativeCalls.StopAnim(Target, previousDict, previousName, 1.5);
                                IsCollidable = true;
                                UpdateEntities();
                            }
                        }

                        // Replays the victim's own animation when it is not playing and the grab
                        // is still in its first phase.
                        bool restartGrab = IsGrounded2 && QueryFlagB(Target2) && Phase == 0 && IsInvincible;
                        if (restartGrab)
                        {
                            bool notPlaying = !Engine.NativeCalls.IsPlayingAnim(Target2, Localization.HashLookup.Lookup(7970),
                                GetEntityByHandle(43310), 1d);
                            if (notPlaying)
                            {
                                Engine.NativeCalls.PlayAnim((Ped)Target2, GetEntityByHandle(7970), GetEntityByHandle(43310), 8d,
                                    (Engine.NativeCalls.animFlags)9, false, 1d, 0d, true);
                            }
                        }

                        string hitDict = (string)GetEntityByHandle(7970);
                        string hitName = (string)GetEntityByHandle(43580);
                        Engine.NativeCalls.animFlags hitFlags = (Engine.NativeCalls.animFlags)9;
                        now = DateAndTime.Now;
                        // For 200 ms after EndedAt the hit animation plays from phase 0.899 at
                        // 0.05 speed; after that it is stopped once.
                        bool recentEnd = now.Subtract(EndedAt).TotalMilliseconds < 200d;
                        if (recentEnd)
                        {
                            double hitSpeed = 0.05;
                            double hitStart = 0.899;
                            if (!WasTriggeredRecently())
                            {
                                if (!Engine.NativeCalls.IsPlayingAnim(Target, hitDict, hitName, 1d))
                                {
                                    Engine.NativeCalls.PlayAnim(Target, hitDict, hitName, 3d, hitFlags, false, 1d, hitStart, true);
                                    isQueued = true;
                                    wasActive = true;
                                }
                                else if (hitSpeed != 1d)
                                {
                                    Engine.NativeCalls.SetAnimSpeed(Target, hitDict, hitName, hitSpeed * BlendRatio);
                                }
                            }
                        }
                        else if (isQueued)
                        {
                            isQueued = false;
                            Engine.NativeCalls.StopAnim(Target, hitDict, hitName, 1.5);
                        }

                        // A ped victim only gets the main animation when IsSelected.
                        bool playMain;
                        if (IsSelected)
                        {
                            playMain = !WasTriggeredRecently();
                        }
                        else if (Engine.NativeCalls.IsPed(Target2))
                        {
                            playMain = false;
                        }
                        else
                        {
                            playMain = !WasTriggeredRecently();
                        }

                        if (playMain && CompareStrings(AnimDict, "", false) != 0 && Phase == 0)
                        {
                            if (!Engine.NativeCalls.IsPlayingAnim(Target, AnimDict, AnimName, 1d))
                            {
                                Engine.NativeCalls.PlayAnim(Target, AnimDict, AnimName, 8d,
                                    (Engine.NativeCalls.animFlags)57, false, 1d, 0d, true);
                                wasActive = true;
                            }
                            else if (Lifetime != -1d)
                            {
                                SetFieldD(Target, AnimDict, AnimName, 0.001);
                                SetFieldE(Target, AnimDict, AnimName, Lifetime);
                            }
                        }
                    }

                    bool released;
                    // Attached means held; detached above the handler limit means released;
                    // detached below it means released only after 1000 ms since the handler's last
                    // check.
                    if (IsEntityAttached(Target2))
                    {
                        released = false;
                    }
                    else if (!((AttachmentHandler)Controller).IsBelowLimit())
                    {
                        released = true;
                    }
                    else
                    {
                        now = GetNow();
                        released = now.Subtract(((AttachmentHandler)Controller).LastCheck).TotalMilliseconds > 1000d;
                    }

                    if (released)
                    {
                        // A release that is not reversed fails the grab.
                        if (!IsReversed)
                        {
                            HandleFailure();
                            return;
                        }

                        if (Phase == 0)
                        {
                            IsCollidable = true;
                            Retries = checked(Retries + 1);
                            // Every 50th retry a dead or negative-health ped victim is detached,
                            // ragdolled and killed instead of regrabbed.
                            bool destroy = Retries % 50 == 0
                                           && Engine.NativeCalls.IsPed(Target2)
                                           && (!((Entity)Target2).IsAlive || GetEntityHealth(Target2) < 0);
                            if (destroy)
                            {
                                DetachEntity(Target2);
                                CallNativeFunction(unchecked((Hash)(-8247553802756056626L)), new InputArgument[] { (Entity)Target2 });
                                CallNativeFunction((Hash)8195582117541601333L, new InputArgument[] { (InputArgument)ToInputArgEntity(Target2) });
                                ClearAllTasks(GetPedTask((Ped)Target2));
                                Engine.NativeCalls.SetToRagdoll((Ped)Target2, 1000, 1000,
                                    (Engine.NativeCalls.TRagdollType)(-666), true, true, false);
                                SetEntityHealth(Target2, -1);
                                KillPed((Ped)Target2);
                                LastCheckTime = GetNow();
                                return;
                            }

                            bool drop = !CanGrabMore(true) && !CheckCarryImp(Controller);
                            if (drop)
                            {
                                UpdateEntities();
                            }
                            else if (PropStateSetFlag(Config, true))
                            {
                                ((GrabController)Config).UpdateHandPose();
                            }

                            // After 200 retries the counter resets and the main loop is restarted.
                            if (Retries > 200)
                            {
                                Retries = 0;
                                RunMainLoop(true, true, true, false, false);
                                return;
                            }
                        }
                    }
                    else if (HasDriver)
                    {
                        // A vehicle with a driver is kept as a mission entity while held.
                        Engine.NativeCalls.SetMissionEntity(Target2, true, true);
                    }
                }

                // Runs after every stage that did not return early, so Target and Target2 never
                // collide during the grab.
                Engine.NativeCalls.SetNoCollision(Target2, Target, true);
                // From stage 3 on, exceeding the handler limit ragdolls a ped victim indefinitely.
                bool knockOver = BoneIndex > 2 && !((AttachmentHandler)Controller).IsBelowLimit();
                if (!knockOver)
                {
                    return;
                }

                if (!Engine.NativeCalls.IsPed(Target2))
                {
                    return;
                }

                Ped victim = (Ped)Target2;
                Engine.NativeCalls.SetToRagdoll(victim, -1, -1, (Engine.NativeCalls.TRagdollType)(-666), true, true, false);
            }
            catch (Exception ex)
            {
                SetError(ex);
                // -1 matches no stage, so later ticks do nothing until the state is reset.
                BoneIndex = -1;
                // Cleanup errors are swallowed so Target2 is always cleared.
                try
                {
                    if (IsEntityValid(Target2))
                    {
                        DetachEntity(Target2);
                        ResetEntityAlpha(Target2);
                    }
                }
                catch (Exception cleanupError)
                {
                    ProjectData.SetProjectError(cleanupError);
                    ProjectData.ClearProjectError();
                }

                Target2 = null;
                ClearError();
            }
        }
    }
}
