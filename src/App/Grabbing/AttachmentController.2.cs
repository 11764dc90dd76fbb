using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Engine;
using Localization;

namespace App.Grabbing
{
    public partial class AttachmentController
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateTarget(Entity target, bool grounded = false, bool skipChecks = false, bool rejectDead = true, bool releaseCurrent = false)
        {
            IsDirty = false;
            // Releasing the held target comes first; a target that fails QueryFlagB then ends the
            // update, leaving IsDirty false.
            if (releaseCurrent)
            {
                if (CheckCarryImp(Controller))
                    ((AttachmentHandler)Controller).Release(false);
                if (!QueryFlagB(target))
                    return;
                IsDirty = true;
            }

            if (!IsEntityValid(target))
                return;

            // A flagged target that is hidden but attached marks the grab as failed, which the
            // other early returns do not do.
            if (QueryFlagC(target) && !IsEntityVisible(target) && IsEntityAttached(target))
            {
                Failed = true;
                return;
            }

            // Unless checks are skipped, a non-ragdolled ped with an obstacle within 1 unit cannot
            // be grabbed.
            if (!skipChecks && NativeCalls.HasObstacle(target, 1d, IntersectOptions.Everything, 0.5) && QueryFlagB(target) && !IsPedRagdoll((Ped)target))
                return;

            if (!IsZeroState())
                return;

            if (QueryFlagB(target) && IsEntityDead(target) && rejectDead)
                return;

            if (QueryFlagD(target) && NativeCalls.ListContainsHandle(Props, GetEntityHandle(target)))
                return;

            // When disabled, a target flagged by QueryFlagE is refused once more than 200 ms have
            // passed since LastUpdate.
            if (!IsEnabled && GetNow().Subtract(LastUpdate).TotalMilliseconds > 200d && QueryFlagE(target))
                return;

            Retries = 0;
            IsCollidable = false;
            IsGrounded2 = grounded;
            // Grounded mode is dropped for a dead ped.
            if (IsGrounded2 && QueryFlagB(target) && !IsEntityAlive(target))
                IsGrounded2 = false;

            Timeout2 = 5d;
            Target2 = target;
            IsGrounded3 = false;
            if (NativeCalls.IsEntityPed(Target2))
            {
                Vector3 head = GetPedBoneCoord((Ped)Target2, Bone.SKEL_Head);
                // Grabber and target count as level when their head bones differ in height by less
                // than 0.25.
                IsGrounded3 = AbsoluteValue(head.Z - GetPedBoneCoord(Target, Bone.SKEL_Head).Z) < 0.25;
            }

            BoneIndex = 0;
            LastCheck = GetNow();
            Failed = false;
            // The anchor lies half a unit from the target, along the unit direction from the
            // grabber to the target.
            AnchorPosition = ((Entity)Target2).Position + ScaleVector(NormalizeVector(SubtractVectors(GetEntityPosition(Target2), GetEntityPosition(Target))), 0.5f);
            HasFallen = false;
            IsEnabled2 = false;
            ApplyVehicleProfile();
            Intensity = CurrentDistance;
            IsBlocked = false;
            LastUpdateTime = DateAndTime.Now;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyVehicleProfile()
        {
            IsGrounded = false;
            IsBikeSeat = false;
            IsFrozen2 = false;
            IsFrozen = false;
            IsAttached2 = false;
            ClearState();

            Model model = GetEntityModel(Target2);
            Dimensions = model.GetDimensions();

            if (NativeCalls.IsEntityPed(Target2))
            {
                AnimDict = GetEntityByHandle(10446);
                AnimName = GetEntityByHandle(42758);
                Lifetime = 0.1233;
                BaseOffset = default(Vector3);
                IsGrounded = true;
                Opacity = 255;
            }
            else
            {
                if (QueryFlagD(Target2))
                {
                    // A flagged target with a bounding-box diagonal over 2 units is marked
                    // attached, and otherwise frozen, so exactly one of the two is set.
                    IsAttached2 = Dimensions.Length() > 2f;
                    IsFrozen = !IsAttached2;
                }

                model = GetEntityModel(Target2);
                bool isBike = model.IsBicycle || model.IsBike || model.IsQuadbike;
                if (isBike)
                {
                    AnimDict = HashLookup.Resolve(10446);
                    AnimName = GetEntityByHandle(42758);
                    Lifetime = 0.129;
                    // AnimDict is cleared straight after being resolved, so the bike profile ends
                    // up with an empty dictionary name.
                    AnimDict = "";
                    BaseOffset = default(Vector3);
                    IsBikeSeat = true;
                    Opacity = 255;
                }
                else
                {
                    // A vehicle whose bounding-box diagonal is under 5.3 counts as small, and so
                    // does a non-vehicle target flagged frozen and not attached.
                    bool isSmall = (NativeCalls.IsEntityVehicle(Target2) && Dimensions.Length() < 5.3) || (IsFrozen && !IsAttached2);
                    if (isSmall && ids)
                    {
                        AnimDict = GetEntityByHandle(10446);
                        AnimName = GetEntityByHandle(42758);
                        Lifetime = 0.164;
                        BaseOffset = AddVectors(RightVector() * 0.5f, GetRelativeBottom()) + ScaleVector(FrontVector(), 0.9f);
                        // checked makes the byte conversion throw an OverflowException when Level
                        // is outside 0 to 255, rather than wrapping.
                        Opacity = checked((byte)Level);
                        IsFrozen2 = true;
                    }
                    else
                    {
                        AnimDict = HashLookup.Resolve(10446);
                        AnimName = HashLookup.Resolve(42758);
                        Lifetime = 0.524;
                        BaseOffset = default(Vector3);
                        Opacity = checked((byte)Level);
                    }
                }
            }

            // Only the player character keeps the Level-based opacity picked above; any other
            // grabber is forced back to fully opaque.
            if (!NativeCalls.EntitiesMatch(Target, GetPlayerCharacter(GetGamePlayer())))
                Opacity = 255;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanAttach()
        {
            return BoneIndex > -1 && BoneIndex < 4 && IsEntityValid(Target2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsModeActive()
        {
            return idx > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AttachTo3(Entity target, double distance, bool armed, bool force = false, int priority = 200)
        {
            // The fallback aims ahead of the grabber when the new target is the current one or no
            // longer exists; for the player it aims 50 units along the camera.
            bool useFallback = NativeCalls.EntitiesMatch(target, Target2) || !NativeCalls.EntityExists(target);
            if (useFallback)
            {
                Priority = priority;
                Offset2 = AddVectors(GetEntityPosition(Target), NativeCalls.HeadingToDirection(GetEntityHeading(Target)));
                if (IsSameEntity(Target, GetPlayerCharacter(GetGamePlayer())))
                    Offset2 = AddVectors(GetCameraVectorA(), ScaleVector(NativeCalls.GetCameraDirection(false), 50f));
                ApplyPlacement(Offset2, distance, armed, force);
            }
            else
            {
                NativeCalls.TaskLookAtEntity(Target2, Target, 2000);
                Attacker = target;
                ApplyPlacement(ComputeOffset(target), distance, armed, force);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Vector3 ComputeOffset(Entity target)
        {
            Vector3 offset = GetOffsetInWorld(target, default(Vector3));
            if (QueryFlagB(target))
                offset = GetPedBoneCoord((Ped)target, Bone.SKEL_ROOT);
            return offset;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyPlacement(Vector3 position, double distance, bool armed, bool force = false)
        {
            // Placement runs once per grab: it needs a prepared target (BoneIndex not 0) unless
            // forced, and idx above 0 blocks it from running again.
            if ((BoneIndex == 0 && !force) || idx > 0)
                return;

            // idx is set before any early return below, so a grab that resets its offset still
            // counts as placed until idx is cleared.
            idx = 1;
            StopPropState(Config);
            ((AttachmentHandler)Controller).Release(true);
            IsDirty = false;
            if (QueryFlagB(Target2))
                UpdateEntities();
            NativeCalls.StopAnim(Target, AnimDict, AnimName, 5d);
            NativeCalls.ClearTasks(Target, 5d);

            // With the target gone, or BoneIndex under 2 and no force, the offset is cleared and
            // the grab stops after the animations were already stopped.
            bool resetOffset = !NativeCalls.EntityExists(Target2) || (BoneIndex < 2 && !force);
            if (resetOffset)
            {
                Attacker = null;
                Offset2 = ZeroVector();
                return;
            }

            Offset2 = position;
            IsArmed = armed;
            if (!IsArmed)
            {
                DictionaryName = HashLookup.Resolve(10540);
                AnimationName = HashLookup.Resolve(43114);
                BlendOutSpeed2 = 0.06;
                BlendThreshold = 0.21;
                Weight3 = 0.088;
                Jitter = 0.34;
                Bounce = 0.9;
                Spin = 1;
            }
            else
            {
                DictionaryName = GetEntityByHandle(10284);
                AnimationName = GetEntityByHandle(43148);
                BlendOutSpeed2 = 0.070863960981369;
                BlendThreshold = 0.236463263750076;
                Weight3 = 0.170863960981369;
                Jitter = 0.416463263750076;
                Bounce = 1;
                Spin = 1;
            }

            BaseDamage = GetEntityVelocity(Target).Length();
            // BoneIndex -1 makes CanAttach return false until something sets BoneIndex again.
            BoneIndex = -1;
            ico = distance;
            CallNativeFunction((Hash)6424377629148148579, new InputArgument[] { ToInputArgEntity(Target2), ToInputArgInt(200) });
            HasHit = NativeCalls.HasObstacle(Target, 2d, IntersectOptions.Everything, 0.5);
            // Turns the grabber toward Offset2 (GetVectorLengthD gives a direction's heading).
            SetEntityHeading(Target, (float)GetVectorLengthD(NormalizeVector(SubtractVectors(Offset2, GetEntityPosition(Target)))));
            StartTime = GetNow();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PlayAttachAnim(double speed)
        {
            bool notPlaying = !NativeCalls.IsPlayingAnim(Target, GetEntityByHandle(8310), GetEntityByHandle(43208), 1d);
            // When the animation is not yet playing it is started at twice the speed and false is
            // returned; once it plays, true is returned.
            if (notPlaying)
            {
                NativeCalls.PlayAnim(Target, HashLookup.Resolve(8310), GetEntityByHandle(43208), 2d * speed, NativeCalls.animFlags.unk2_air, false, 1d, 0.0928097349405289, true);
                return false;
            }

            SetFieldD(Target, GetEntityByHandle(8310), GetEntityByHandle(43208), 0d);
            return true;
        }
    }
}
