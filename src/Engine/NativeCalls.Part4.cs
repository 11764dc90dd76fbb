using System;
using System.Collections.Generic;
using GTA;
using GTA.Math;
using GTA.Native;

// The members that the rest of src/Combat calls (part 4). One helper often goes by several names;
// each group below keeps those names and shares one body.
namespace Engine
{
    internal static partial class NativeCalls
    {
        // ---- vectors: headings and rotations (degrees; heading 0 = north, counter-clockwise) ----

        // Unit direction on the ground plane for a heading.
        internal static Vector3 DirectionFromHeading(double p0)
        {
            double h = p0 * Math.PI / 180d;
            return new Vector3((float)-Math.Sin(h), (float)Math.Cos(h), 0f);
        }
        internal static Vector3 CreateVector(double p0) { return DirectionFromHeading(p0); }
        internal static Vector3 GetDirectionVector(double p0) { return DirectionFromHeading(p0); }

        // Heading of a direction, 0 to 360.
        internal static double MeasureVector(Vector3 p0)
        {
            double h = Math.Atan2(-p0.X, p0.Y) * 180d / Math.PI;
            return h < 0d ? h + 360d : h;
        }

        // Rotation (pitch X, roll Y, yaw Z) that looks along a direction, with the given roll.
        internal static Vector3 DirectionToRotation(Vector3 p0, double p1)
        {
            Vector3 d = Vector3.Normalize(p0);
            double pitch = Math.Atan2(d.Z, Math.Sqrt(d.X * d.X + d.Y * d.Y)) * 180d / Math.PI;
            double yaw = Math.Atan2(-d.X, d.Y) * 180d / Math.PI;
            return new Vector3((float)pitch, (float)p1, (float)yaw);
        }
        internal static Vector3 RotateVector(Vector3 p0, double p1) { return DirectionToRotation(p0, p1); }
        internal static Vector3 Scale(Vector3 p0, double p1) { return DirectionToRotation(p0, p1); }
        internal static Vector3 ScaleByDistance(Vector3 p0, double p1) { return DirectionToRotation(p0, p1); }
        internal static Vector3 ScaleToLength(Vector3 p0, double p1) { return DirectionToRotation(p0, p1); }
        internal static Vector3 ComputeScaledPosition(Vector3 p0, double p1) { return DirectionToRotation(p0, p1); }

        // Unit direction a rotation looks along (the reverse of DirectionToRotation).
        internal static Vector3 RotationToDirection(object p0)
        {
            Vector3 r = (Vector3)p0;
            double pitch = r.X * Math.PI / 180d, yaw = r.Z * Math.PI / 180d;
            return new Vector3((float)(-Math.Sin(yaw) * Math.Cos(pitch)), (float)(Math.Cos(yaw) * Math.Cos(pitch)), (float)Math.Sin(pitch));
        }
        internal static Vector3 ComputeLocation(Vector3 p0) { return RotationToDirection(p0); }

        // Signed difference of two headings, -180 to 180.
        internal static double GetAngleDifference(double p0, double p1)
        {
            double d = (p0 - p1) % 360d;
            if (d > 180d) d -= 360d;
            if (d < -180d) d += 360d;
            return d;
        }

        // ---- ground and obstacle checks ----

        // The point on the ground below a position; Z is 0 where no ground is found.
        internal static Vector3 ProjectToGround(Vector3 p0)
        {
            OutputArgument groundZ = new OutputArgument();
            float z = Function.Call<bool>(Hash.GET_GROUND_Z_FOR_3D_COORD, p0.X, p0.Y, p0.Z, groundZ, false) ? groundZ.GetResult<float>() : 0f;
            return new Vector3(p0.X, p0.Y, z);
        }
        internal static Vector3 ClampToWorld(Vector3 p0) { return ProjectToGround(p0); }
        internal static Vector3 ComputeDirection(Vector3 p0) { return ProjectToGround(p0); }
        internal static Vector3 GetGroundPosition(Vector3 p0) { return ProjectToGround(p0); }
        internal static Vector3 ProjectVector(Vector3 p0) { return ProjectToGround(p0); }
        internal static Vector3 ProjectToSurface(Vector3 p0) { return ProjectToGround(p0); }
        internal static object AdjustPosition(Vector3 p0) { return ProjectToGround(p0); }
        internal static object ToGround(Vector3 p0) { return ProjectToGround(p0); }

        // The position an effect takes for a world point (part 3's eqv): every caller passes it
        // to an effect, next to eqv with the same effects and points.
        internal static Vector3 ComputeOffset(Vector3 p0) { return eqv(p0); }
        internal static Vector3 Project(Vector3 p0) { return eqv(p0); }

        // Whether anything of the given kinds lies within a distance below the entity: a capsule of
        // the given radius cast straight down from its position, the entity itself left out.
        internal static bool ProbeGround(Entity p0, double p1, object p2, double p3)
        {
            if (!Entity.Exists(p0)) return false;
            return World.RaycastCapsule(p0.Position, p0.Position + Vector3.WorldDown * (float)p1, (float)p3, (IntersectOptions)p2, p0).DitHitAnything;
        }
        internal static bool CheckClearance(object p0, double p1, object p2, double p3) { return ProbeGround(Part4Support.EntityOf(p0), p1, p2, p3); }
        internal static bool IsTouchingSurface(object p0, double p1, object p2, double p3) { return ProbeGround(Part4Support.EntityOf(p0), p1, p2, p3); }

        // Whether the ped is higher above the ground than the given clearance.
        internal static bool CheckGroundClearance(Ped p0, double p1)
        {
            return Entity.Exists(p0) && p0.HeightAboveGround > p1;
        }

        // ---- entity checks ----

        internal static bool IsValidEntity(object p0) { return Entity.Exists(Part4Support.EntityOf(p0)); }
        internal static bool IsEntityValid(object p0) { return IsValidEntity(p0); }

        // Kind checks: a ped, a vehicle, a prop (object).
        internal static bool IsInjured(object p0) { return Part4Support.EntityOf(p0) is Ped && IsValidEntity(p0); }
        internal static bool CheckTrackedEntity(object p0) { return IsInjured(p0); }
        internal static bool CheckFlag(object p0) { return IsInjured(p0); }
        internal static bool IsTrackable(object p0) { return IsInjured(p0); }
        internal static bool IsValidTarget(object p0) { return IsInjured(p0); }
        internal static bool IsStateEnabled(object p0) { return Part4Support.EntityOf(p0) is Vehicle && IsValidEntity(p0); }
        internal static bool CheckEntityState(Entity p0) { return IsStateEnabled(p0); }
        internal static bool CheckFlagAlt(object p0) { return IsStateEnabled(p0); }
        internal static bool IsActiveState(object p0) { return Part4Support.EntityOf(p0) is Prop && IsValidEntity(p0); }

        // A living ped.
        internal static bool IsPedAvailable(object p0) { return IsInjured(p0) && !Part4Support.EntityOf(p0).IsDead; }

        // A ped that is not ragdolling.
        internal static bool HasControl(object p0)
        {
            return IsInjured(p0) && !Function.Call<bool>(Hash.IS_PED_RAGDOLL, Part4Support.EntityOf(p0));
        }

        internal static bool IsPlayerEntity(object p0) { return IsSameEntity(p0, Game.Player.Character); }

        // Same entity (by handle); two nulls are not the same entity.
        internal static bool IsSameEntity(object p0, object p1)
        {
            Entity a = Part4Support.EntityOf(p0), b = Part4Support.EntityOf(p1);
            return a != null && b != null && a.Handle == b.Handle;
        }
        internal static bool ObjectsEqual(object p0, object p1) { return IsSameEntity(p0, p1); }

        internal static bool IsEntityAttached(object p0) { return Function.Call<bool>(Hash.IS_ENTITY_ATTACHED, Part4Support.EntityOf(p0)); }

        // Two peds of the same relationship group.
        internal static bool AreRelated(object p0, object p1)
        {
            Ped a = Part4Support.EntityOf(p0) as Ped, b = Part4Support.EntityOf(p1) as Ped;
            return a != null && b != null && a.RelationshipGroup == b.RelationshipGroup;
        }

        internal static Vector3 GetPosition(object p0) { return Part4Support.EntityOf(p0).Position; }
        internal static Vector3 edq(object p0) { return GetPosition(p0); }

        // ---- particle effects (looped ones return a handle; the gates say whether effects play) ----

        // Particle effects are on; nothing in the mod turns them off.
        internal static bool EffectsEnabled() { return true; }
        internal static bool IsEffectsEnabled() { return EffectsEnabled(); }
        internal static bool IsSessionActive() { return EffectsEnabled(); }
        internal static bool NotificationsEnabled() { return EffectsEnabled(); }

        // Never set by the mod: the owner passed with coordinate effects and the prop model of
        // SpawnEffect.
        internal static object DefaultAsset { get; set; }
        internal static object DefaultParticleAsset { get; set; }
        internal static object EffectPropModel { get; set; }
        internal static object ParticleAsset { get; set; }
        internal static object ParticleDictionary { get; set; }

        // A one-shot effect at a position: (owner, effect, asset, position, rotation, scale, alpha).
        internal static void StartParticleFxAtCoord(object p0, object p1, object p2, Vector3 p3, Vector3 p4, double p5, double p6)
        {
            Part4Support.UseAsset(p2);
            Function.Call(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, (string)p1, p3.X, p3.Y, p3.Z, p4.X, p4.Y, p4.Z, (float)p5, false, false, false);
        }
        internal static void StartParticleFx(object p0, object p1, object p2, object p3, Vector3 p4, double p5, double p6) { StartParticleFxAtCoord(p0, p1, p2, (Vector3)p3, p4, p5, p6); }
        internal static void PlayEffectAtPosition(object p0, object p1, object p2, object p3, Vector3 p4, double p5, double p6) { StartParticleFxAtCoord(p0, p1, p2, (Vector3)p3, p4, p5, p6); }
        internal static void SpawnParticle(object p0, string p1, object p2, object p3, Vector3 p4, double p5, double p6) { StartParticleFxAtCoord(p0, p1, p2, (Vector3)p3, p4, p5, p6); }

        // A one-shot effect on a ped bone: (ped, bone id, effect, asset, offset, rotation, scale, alpha).
        internal static void StartParticleFxOnPedBone(object p0, int p1, object p2, object p3, Vector3 p4, Vector3 p5, double p6, double p7)
        {
            Part4Support.UseAsset(p3);
            Function.Call(Hash.START_PARTICLE_FX_NON_LOOPED_ON_PED_BONE, (string)p2, Part4Support.EntityOf(p0), p4.X, p4.Y, p4.Z, p5.X, p5.Y, p5.Z, p1, (float)p6, false, false, false);
        }
        internal static void StartBoneEffect(object p0, int p1, object p2, object p3, Vector3 p4, Vector3 p5, double p6, double p7) { StartParticleFxOnPedBone(p0, p1, p2, p3, p4, p5, p6, p7); }
        internal static void AttachPropToBone(object p0, int p1, object p2, object p3, Vector3 p4, Vector3 p5, double p6, double p7) { StartParticleFxOnPedBone(p0, p1, p2, p3, p4, p5, p6, p7); }

        // A looped effect on a ped bone: (ped, bone id, effect, asset, offset, rotation, scale, alpha,
        // stop after ms (-1 never), entity whose removal also stops it, -1, -1, bool). Returns its handle.
        internal static object StartLoopedBoneEffect(object p0, int p1, object p2, object p3, Vector3 p4, Vector3 p5, double p6, double p7, int p8, object p9, double p10, double p11, bool p12)
        {
            Part4Support.UseAsset(p3);
            int handle = Function.Call<int>(Hash.START_PARTICLE_FX_LOOPED_ON_PED_BONE, (string)p2, Part4Support.EntityOf(p0), p4.X, p4.Y, p4.Z, p5.X, p5.Y, p5.Z, p1, (float)p6, false, false, false);
            return Part4Support.Looped(handle, p7, p8, p9);
        }
        internal static object StartLoopedParticleOnBone(object p0, int p1, object p2, object p3, Vector3 p4, Vector3 p5, double p6, double p7, int p8, object p9, double p10, double p11, bool p12) { return StartLoopedBoneEffect(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12); }
        internal static void StartParticleFxOnPedBone(object p0, int p1, object p2, object p3, Vector3 p4, Vector3 p5, double p6, double p7, int p8, Entity p9, double p10, double p11, bool p12) { StartLoopedBoneEffect(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12); }

        // A looped effect on an entity: (entity, effect, asset, offset, rotation, scale, alpha, bool,
        // stop after ms, entity, -1, -1, bool). Returns its handle.
        internal static object StartLoopedEntityEffect(object p0, object p1, object p2, Vector3 p3, Vector3 p4, double p5, double p6, bool p7, int p8, object p9, double p10, double p11, bool p12)
        {
            Part4Support.UseAsset(p2);
            int handle = Function.Call<int>(Hash.START_PARTICLE_FX_LOOPED_ON_ENTITY, (string)p1, Part4Support.EntityOf(p0), p3.X, p3.Y, p3.Z, p4.X, p4.Y, p4.Z, (float)p5, false, false, false);
            return Part4Support.Looped(handle, p6, p8, p9);
        }

        // Stops a looped effect after the given ms, or sooner when the entity is gone.
        internal static void StopEffectLater(object p0, object p1, int p2, double p3, double p4, bool p5) { StopParticleAfter(p0, Part4Support.EntityOf(p1), p2, p3, p4, p5); }
        internal static void RemoveAfter(object p0, object p1, int p2, double p3, double p4, bool p5) { StopEffectLater(p0, p1, p2, p3, p4, p5); }
        internal static void RemoveParticleLater(object p0, object p1, int p2, double p3, double p4, bool p5) { StopEffectLater(p0, p1, p2, p3, p4, p5); }

        // The handle of the looped effect started last (GetLastEffect).
        internal static int eqh() { return GetLastEffect(); }
        internal static int GetActiveCount() { return eqh(); }

        internal static void egn(int p0, bool p1) { Function.Call(Hash.STOP_PARTICLE_FX_LOOPED, p0, p1); }
        internal static void ApplyVectorSetting(int p0, double p1, double p2, double p3) { Function.Call(Hash.SET_PARTICLE_FX_LOOPED_COLOUR, p0, (float)p1, (float)p2, (float)p3, false); }

        // A number from 0 to 1 that varies the amount of an effect.
        internal static double est() { return Part4Support.Random.NextDouble(); }

        // Decal on the ground at a position: (position, type, width, height, seconds, alpha, r, g, b).
        internal static void AddDecal(Vector3 p0, TDecalTypes p1, double p2, double p3, double p4, double p5, double p6, double p7, double p8)
        {
            Function.Call(Hash.ADD_DECAL, (int)p1, p0.X, p0.Y, p0.Z, 0f, 0f, -1f, 0f, 1f, 0f, (float)p2, (float)p3, (float)p6, (float)p7, (float)p8, (float)p5, (float)p4, false, false, false);
        }

        // The point origin that following screen draws are placed from.
        internal static void GetProjectedPosition(Vector3 p0) { Function.Call(Hash.SET_DRAW_ORIGIN, p0.X, p0.Y, p0.Z, 0); }

        // A light of the given colour on the entity for this frame.
        internal static void FlashEntity(Entity p0, int p1, int p2, int p3)
        {
            Function.Call(Hash.DRAW_LIGHT_WITH_RANGE, p0.Position.X, p0.Position.Y, p0.Position.Z, p1, p2, p3, 5f, 5f);
        }

        // ---- camera ----

        // Shakes the gameplay camera: (shake type, amplitude).
        internal static void ApplyScaledSetting(int p0, double p1) { GameplayCamera.Shake((CameraShake)p0, (float)p1); }
        internal static void PlaySoundEffect(int p0, double p1) { ApplyScaledSetting(p0, p1); }

        // Shakes the gameplay camera for an impact at a position: the amplitude falls off to nothing
        // at 50 units from the camera. True when the camera shook.
        internal static bool TriggerImpact(int p0, double p1, Vector3 p2)
        {
            double d = GameplayCamera.Position.DistanceTo(p2);
            if (d >= 50d) return false;
            ApplyScaledSetting(p0, p1 * (1d - d / 50d));
            return true;
        }
        internal static bool ApplyImpulse(int p0, double p1, Vector3 p2) { return TriggerImpact(p0, p1, p2); }
        internal static bool RequestMoveTo(int p0, double p1, Vector3 p2) { return TriggerImpact(p0, p1, p2); }

        // Ends the vision modes' screen effects.
        internal static void CommitPending() { Function.Call(Hash._STOP_ALL_SCREEN_EFFECTS); }

        internal static void SetGlobalMode(int p0) { Function.Call(Hash.SET_FOLLOW_PED_CAM_VIEW_MODE, p0); }

        // ---- animations (entity, dictionary, clip, value) ----

        // Playing the clip, and, for a phase below 1, not yet past that phase.
        internal static bool IsAnimPlaying(object p0, object p1, object p2, double p3)
        {
            ResetSceneA();
            Entity e = Part4Support.EntityOf(p0);
            if (!Function.Call<bool>(Hash.IS_ENTITY_PLAYING_ANIM, e, (string)p1, (string)p2, 3)) return false;
            return p3 >= 1d || Function.Call<float>(Hash.GET_ENTITY_ANIM_CURRENT_TIME, e, (string)p1, (string)p2) < p3;
        }
        internal static bool IsAnimPlayingBefore(object p0, object p1, object p2, double p3) { return IsAnimPlaying(p0, p1, p2, p3); }
        internal static bool IsAnimRunningBefore(object p0, object p1, object p2, double p3) { return IsAnimPlaying(p0, p1, p2, p3); }
        internal static bool IsAnimBeforeTime(object p0, object p1, object p2, double p3) { return IsAnimPlaying(p0, p1, p2, p3); }
        internal static bool IsAnimTimeBelow(Ped p0, object p1, object p2, double p3) { return IsAnimPlaying(p0, p1, p2, p3); }
        internal static bool IsAnimAtTime(object p0, object p1, object p2, double p3) { return IsAnimPlaying(p0, p1, p2, p3); }
        internal static bool HasAnimPassed(object p0, object p1, object p2, double p3) { return IsAnimPlaying(p0, p1, p2, p3); }
        internal static bool IsEntityPlayingAnim(object p0, object p1, object p2, double p3) { return IsAnimPlaying(p0, p1, p2, p3); }
        internal static bool IsAnimationPlaying(object p0, object p1, object p2, double p3) { return IsAnimPlaying(p0, p1, p2, p3); }
        internal static bool efd(object p0, object p1, object p2, double p3) { return IsAnimPlaying(p0, p1, p2, p3); }

        // Playing the clip and already past the phase.
        internal static bool IsAnimTimeAbove(Ped p0, object p1, object p2, double p3)
        {
            return IsAnimPlaying(p0, p1, p2, 1d) && ComputeWeightedValue(p0, p1, p2) > p3;
        }

        // The clip's phase, 0 to 1.
        internal static double ComputeWeightedValue(object p0, object p1, object p2)
        {
            return Function.Call<float>(Hash.GET_ENTITY_ANIM_CURRENT_TIME, Part4Support.EntityOf(p0), (string)p1, (string)p2);
        }

        // Moves the clip to a phase.
        internal static void SetAnimTime(object p0, object p1, object p2, double p3)
        {
            Function.Call(Hash.SET_ENTITY_ANIM_CURRENT_TIME, Part4Support.EntityOf(p0), (string)p1, (string)p2, (float)p3);
        }
        internal static void ScheduleEffect(object p0, object p1, object p2, double p3) { SetAnimTime(p0, p1, p2, p3); }
        internal static void ApplyWeightedEffect(object p0, object p1, object p2, double p3) { SetAnimTime(p0, p1, p2, p3); }
        internal static void ApplySpring(object p0, object p1, object p2, double p3) { SetAnimTime(p0, p1, p2, p3); }
        internal static void RunAlternate(object p0, object p1, object p2, double p3) { SetAnimTime(p0, p1, p2, p3); }
        internal static void StopBlend(object p0, object p1, object p2, double p3) { SetAnimTime(p0, p1, p2, p3); }

        // Sets the clip's playback rate (below 0 it runs backward).
        internal static void SetAnimationSpeed(object p0, object p1, object p2, double p3)
        {
            Function.Call(Hash.SET_ENTITY_ANIM_SPEED, Part4Support.EntityOf(p0), (string)p1, (string)p2, (float)p3);
        }
        internal static void SetAnimRate(object p0, object p1, object p2, double p3) { SetAnimationSpeed(p0, p1, p2, p3); }
        internal static void ApplyEffect(object p0, object p1, object p2, double p3) { SetAnimationSpeed(p0, p1, p2, p3); }
        internal static void ApplyDamping(object p0, object p1, object p2, double p3) { SetAnimationSpeed(p0, p1, p2, p3); }
        internal static void RunWithValue(object p0, object p1, object p2, double p3) { SetAnimationSpeed(p0, p1, p2, p3); }
        internal static void StartBlend(object p0, object p1, object p2, double p3) { SetAnimationSpeed(p0, p1, p2, p3); }

        // Stops the clip, blending out at the given speed.
        internal static void StopEntityAnim(object p0, object p1, object p2, double p3)
        {
            Function.Call(Hash.STOP_ANIM_TASK, Part4Support.EntityOf(p0), (string)p1, (string)p2, (float)p3);
        }
        internal static void PlayEffectOnEntity(object p0, object p1, object p2, double p3) { StopEntityAnim(p0, p1, p2, p3); }

        // Starts a clip once its dictionary is loaded: (ped, dictionary, clip, blend-in speed, flags,
        // keep position, rate, start phase, -).
        internal static void PlayEntityAnim(object p0, object p1, object p2, double p3, object p4, bool p5, double p6, double p7, bool p8)
        {
            Entity e = Part4Support.EntityOf(p0);
            Function.Call(Hash.REQUEST_ANIM_DICT, (string)p1);
            // The callers ask again on later ticks until the clip plays.
            if (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, (string)p1)) return;
            Function.Call(Hash.TASK_PLAY_ANIM, e, (string)p1, (string)p2, (float)p3, (float)-p3, -1, Convert.ToInt32(p4), (float)p7, p5, p5, p5);
            if (p6 != 1d) SetAnimationSpeed(e, p1, p2, p6);
        }

        // Ends the clips played on top of the main one (the blend value is not used).
        internal static void StopAnimation(object p0, double p1) { Function.Call(Hash.CLEAR_PED_SECONDARY_TASK, Part4Support.EntityOf(p0)); }

        // Ends what the ped is doing, at once or as it can.
        internal static void StopPedTasks(Ped p0) { Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, p0); }
        internal static void ReleaseEffect(object p0) { Function.Call(Hash.CLEAR_PED_TASKS, Part4Support.EntityOf(p0)); }
        internal static void ResetPedState(Ped p0) { ReleaseEffect(p0); }
        internal static void ClearArea(object p0) { ReleaseEffect(p0); }
        internal static void ehh(object p0) { ReleaseEffect(p0); }

        // ---- forces, ragdoll, damage ----

        internal static void SetRagdoll(object p0, int p1, int p2, TRagdollType p3, bool p4, bool p5, bool p6)
        {
            Function.Call(Hash.SET_PED_TO_RAGDOLL, Part4Support.EntityOf(p0), p1, p2, (int)p3, p4, p5, p6);
        }

        // The attacks call these on their own ped as they start (and each frame of a long pull,
        // or at the take-down's release and re-grab), and drop the attack once that ped ragdolls:
        // the ped cannot ragdoll for the given seconds.
        internal static void SetRagdoll(object p0, double p1) { een(p0, p1); }
        internal static void een(object p0, double p1)
        {
            Ped ped = Part4Support.EntityOf(p0) as Ped;
            if (ped == null) return;
            ped.CanRagdoll = false;
            Part4Support.RagdollAgainAt(ped, Game.GameTime + (int)Math.Round(p1 * 1000d));
        }
        internal static void Stagger(object p0, double p1) { een(p0, p1); }
        internal static void StartCooldown(object p0, double p1) { een(p0, p1); }
        internal static void ResetPed(object p0, double p1) { een(p0, p1); }

        // Starts the ragdoll's time again from now.
        internal static void ResetPed(Ped p0) { Function.Call(Hash.RESET_PED_RAGDOLL_TIMER, p0); }
        internal static void erz(object p0) { ResetPed((Ped)Part4Support.EntityOf(p0)); }
        internal static void ApplyHitReaction(Ped p0) { ResetPed(p0); }

        // A push on the entity (a request the effect host carries out).
        internal static EffectRequest RequestImpact(Entity p0, Vector3 p1, int p2, Bone p3, string p4)
        {
            return new EffectRequest(p0, p1, checked((short)p2), p3, p4);
        }
        internal static void PushEntity(object p0, Vector3 p1, int p2, object p3, string p4) { RequestImpact(Part4Support.EntityOf(p0), p1, p2, (Bone)p3, p4); }

        // Damage to a ped, its armour first when asked; the attacker is not credited.
        internal static void DamagePed(Ped p0, int p1, Ped p2, bool p3) { Function.Call(Hash.APPLY_DAMAGE_TO_PED, p0, p1, p3); }

        internal static void PlayPain(object p0, object p1) { Function.Call(Hash.PLAY_PAIN, Part4Support.EntityOf(p0), Convert.ToInt32(p1), 0, 0); }

        // A game sound from the ped (the two values are not used).
        internal static void PlayPainSound(Ped p0, object p1, double p2, double p3) { ApplyParameters(-1, p1, p0, null); }

        // Physical attachment: (entity, parent, bone 1, bone 2, offset 1, offset 2, rotation, fixed
        // rotation, break force, ..., collision, teleport, rotation order).
        internal static void AttachEntityPhysically(Entity p0, object p1, int p2, int p3, Vector3 p4, Vector3 p5, Vector3 p6, bool p7, double p8, bool p9, bool p10, bool p11, int p12)
        {
            Function.Call(Hash.ATTACH_ENTITY_TO_ENTITY_PHYSICALLY, p0, Part4Support.EntityOf(p1), p2, p3, p4.X, p4.Y, p4.Z, p5.X, p5.Y, p5.Z, p6.X, p6.Y, p6.Z, (float)p8, p7, p9, p10, p11, p12);
        }
        internal static void AttachPhysically(object p0, object p1, int p2, int p3, object p4, Vector3 p5, Vector3 p6, bool p7, double p8, bool p9, bool p10, bool p11, int p12)
        {
            AttachEntityPhysically(Part4Support.EntityOf(p0), p1, p2, p3, (Vector3)p4, p5, p6, p7, p8, p9, p10, p11, p12);
        }

        // The two entities stop colliding with each other (until they separate).
        internal static void IgnoreCollision(object p0, object p1, int p2)
        {
            Function.Call(Hash.SET_ENTITY_NO_COLLISION_ENTITY, Part4Support.EntityOf(p0), Part4Support.EntityOf(p1), false);
        }

        // Collision on or off, keeping physics.
        internal static void SetEntityFlags(object p0, bool p1, bool p2) { Function.Call(Hash.SET_ENTITY_COLLISION, Part4Support.EntityOf(p0), p1, p2); }

        internal static void SetRotation(object p0, Vector3 p1, int p2, bool p3)
        {
            Function.Call(Hash.SET_ENTITY_ROTATION, Part4Support.EntityOf(p0), p1.X, p1.Y, p1.Z, p2, p3);
        }
        internal static void FaceTowards(object p0, Vector3 p1, int p2, bool p3) { SetRotation(p0, p1, p2, p3); }

        internal static void ApplyDoubleSetting(object p0, double p1) { Part4Support.EntityOf(p0).MaxSpeed = (float)p1; }

        internal static void SetMoveRateOverride(Ped p0, double p1) { Function.Call(Hash.SET_PED_MOVE_RATE_OVERRIDE, p0, (float)p1); }

        // ---- tasks ----

        // Follows the other entity at a distance for the given ms.
        internal static void FollowEntity(object p0, object p1, double p2, int p3)
        {
            Function.Call(Hash.TASK_GO_TO_ENTITY, Part4Support.EntityOf(p0), Part4Support.EntityOf(p1), p3, (float)p2, 2f, 0f, 0);
        }
        internal static void ebv(object p0, object p1, double p2, int p3) { FollowEntity(p0, p1, p2, p3); }

        internal static void TaskGoToPosition(object p0, Vector3 p1, bool p2) { ((Ped)Part4Support.EntityOf(p0)).Task.RunTo(p1, p2); }

        internal static void enb(object p0, object p1, object p2, int p3)
        {
            Function.Call(Hash.TASK_VEHICLE_TEMP_ACTION, Part4Support.EntityOf(p0), Part4Support.EntityOf(p1), Convert.ToInt32(p2), p3);
        }

        // Drawable and texture of one component of the ped's outfit.
        internal static void eav(object p0, object p1, short p2, short p3, int p4)
        {
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Part4Support.EntityOf(p0), Convert.ToInt32(p1), (int)p2, (int)p3, p4);
        }

        // ---- entities and resources ----

        // Deletes an entity (given as an entity or a handle).
        internal static void ehg(object p0)
        {
            Entity e = Part4Support.EntityOf(p0);
            if (Entity.Exists(e)) e.Delete();
        }

        // Leaves the entity to the game.
        internal static void ReleaseEntity(object p0) { Part4Support.EntityOf(p0)?.MarkAsNoLongerNeeded(); }
        internal static void ReleaseHandle(object p0) { ReleaseEntity(p0); }

        internal static void ReleaseObject(object p0) { ReleaseEntity(p0); }

        // A sound keeps itself up to date here (volume by distance, loop, fade) and lets its output
        // go once it is over; anything else disposable is disposed.
        internal static void DisposeResource(object p0)
        {
            if (p0 is Thruster t) t.Update();
            else (p0 as IDisposable)?.Dispose();
        }

        // The vehicle takes damage at a point; returns the peds in it.
        internal static object eqq(Vehicle p0, Vector3 p1, double p2, double p3, double p4, double p5, double p6, bool p7, bool p8)
        {
            Vector3 offset = p0.GetOffsetFromWorldCoords(p1);
            Function.Call(Hash.SET_VEHICLE_DAMAGE, p0, offset.X, offset.Y, offset.Z, (float)p2, (float)p3, true);
            return new List<Ped>(p0.Occupants);
        }

        // A subtitle for the given ms.
        internal static void edu(object p0, int p1) { UI.ShowSubtitle((string)p0, p1); }

        // ---- sounds: game sound ids, and the mod's own sound files (path, source, ...) ----

        internal static void InitCounter(ref int p0) { p0 = Function.Call<int>(Hash.GET_SOUND_ID); }
        internal static void RequestSlot(ref int p0) { InitCounter(ref p0); }
        internal static void ApplyIntSetting(int p0) { Function.Call(Hash.STOP_SOUND, p0); }

        // (sound id, name, entity, sound set)
        internal static void ApplyParameters(int p0, object p1, object p2, object p3)
        {
            Function.Call(Hash.PLAY_SOUND_FROM_ENTITY, p0, (string)p1, Part4Support.EntityOf(p2), (string)p3, false, 0);
        }

        // The mod's sound files: (file, entity or position, loop, volume, range, -, -, start ms).
        internal static object CreateThruster(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7)
        {
            return new Thruster((string)p0, p1, p2, p3, p4, p7);
        }
        internal static void ekw(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { Part4Support.PlayOnce(CreateThruster(p0, p1, p2, p3, p4, p5, p6, p7)); }
        internal static void ekx(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { ekw(p0, p1, p2, p3, p4, p5, p6, p7); }
        internal static void PlaySoundAtEntity(string p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { ekw(p0, p1, p2, p3, p4, p5, p6, p7); }

        internal partial class EffectHost
        {
            // A train struck the entity: handled as any other hit.
            internal void HandleTrainCollision(Entity p0, Ped p1, bool p2, bool p3) { Apply(p0, p1, p2, p3); }
            // The peds the host has taken over.
            internal List<Ped> TrackedHandles { get; set; } = new List<Ped>();
        }

        // State of the members above: sounds that play once, peds kept from ragdolling. (Their
        // looped effects are kept with part 3's, StopParticleAfter.)
        private static class Part4Support
        {
            internal static readonly System.Random Random = new System.Random();
            static readonly List<Thruster> sounds = new List<Thruster>();
            static readonly Dictionary<Ped, int> ragdollBlocks = new Dictionary<Ped, int>();

            // An entity given as itself, an EntityHandle or a handle number.
            internal static Entity EntityOf(object o)
            {
                if (o is EntityHandle h) o = h.Entity;
                if (o is int handle) return Entity.FromHandle(handle);
                return o as Entity;
            }

            internal static void UseAsset(object asset)
            {
                ResetSceneA();
                if (asset == null) return;
                Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, (string)asset);
                Function.Call(Hash._USE_PARTICLE_FX_ASSET_NEXT_CALL, (string)asset);
            }

            internal static object Looped(int handle, double alpha, int stopAfterMs, object entity)
            {
                lastEffect = handle;
                Function.Call(Hash.SET_PARTICLE_FX_LOOPED_ALPHA, handle, (float)alpha);
                if (stopAfterMs > 0) StopParticleAfter(handle, EntityOf(entity), stopAfterMs, -1d, -1d, true);
                return handle;
            }

            internal static void RagdollAgainAt(Ped ped, int gameTime)
            {
                int until;
                ragdollBlocks[ped] = ragdollBlocks.TryGetValue(ped, out until) ? Math.Max(until, gameTime) : gameTime;
            }

            internal static void PlayOnce(object sound)
            {
                if (!sounds.Contains((Thruster)sound)) sounds.Add((Thruster)sound);
            }

            // Keeps the sounds that play once going (volume by distance, loop, end) and lets peds
            // ragdoll again once their time is up; runs in ResetSceneA, which the script runs each
            // frame and which also runs whenever an effect starts or a clip is checked.
            internal static void Update()
            {
                foreach (Ped ped in new List<Ped>(ragdollBlocks.Keys))
                {
                    if (Game.GameTime < ragdollBlocks[ped]) continue;
                    if (Entity.Exists(ped)) ped.CanRagdoll = true;
                    ragdollBlocks.Remove(ped);
                }
                for (int i = sounds.Count - 1; i >= 0; i--)
                    if (!sounds[i].Update()) sounds.RemoveAt(i);
            }
        }
    }
}
