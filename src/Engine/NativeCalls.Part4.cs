// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        // TODO(part4)
        internal static GTA.Math.Vector3 ClampToWorld(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 ComputeDirection(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 ComputeLocation(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 ComputeOffset(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 CreateVector(double p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 DirectionFromHeading(double p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 DirectionToRotation(GTA.Math.Vector3 p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 GetDirectionVector(double p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 GetGroundPosition(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 GetPosition(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 Project(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 ProjectToGround(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 ProjectVector(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 RotateVector(GTA.Math.Vector3 p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 RotationToDirection(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 Scale(GTA.Math.Vector3 p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 ScaleByDistance(GTA.Math.Vector3 p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 ScaleToLength(GTA.Math.Vector3 p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 edq(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool ApplyImpulse(int p0, double p1, GTA.Math.Vector3 p2) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool AreRelated(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool CheckClearance(object p0, double p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool CheckEntityState(GTA.Entity p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool CheckGroundClearance(GTA.Ped p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool CheckTrackedEntity(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool EffectsEnabled() { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool HasAnimPassed(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool HasControl(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsActiveState(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsAnimAtTime(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsAnimBeforeTime(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsAnimPlaying(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsAnimPlayingBefore(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsAnimRunningBefore(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsAnimTimeAbove(GTA.Ped p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsAnimTimeBelow(GTA.Ped p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsAnimationPlaying(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsEntityAttached(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsEntityPlayingAnim(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsEntityValid(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsInjured(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsPedAvailable(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsPlayerEntity(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsSameEntity(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsSessionActive() { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsStateEnabled(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsTouchingSurface(object p0, double p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsTrackable(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsValidEntity(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsValidTarget(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool NotificationsEnabled() { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool ObjectsEqual(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool ProbeGround(GTA.Entity p0, double p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool RequestMoveTo(int p0, double p1, GTA.Math.Vector3 p2) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool TriggerImpact(int p0, double p1, GTA.Math.Vector3 p2) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool efd(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static double ComputeWeightedValue(object p0, object p1, object p2) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static double GetAngleDifference(double p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static double MeasureVector(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static int GetActiveCount() { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static int eqh() { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object AdjustPosition(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object GetPlayer() { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object GetSessionValue() { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object GetSoundRoot() { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object GetVoicePrefix() { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static Engine.NativeCalls.EffectRequest RequestImpact(GTA.Entity p0, GTA.Math.Vector3 p1, int p2, GTA.Bone p3, string p4) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object StartLoopedBoneEffect(object p0, int p1, object p2, object p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, double p6, double p7, int p8, object p9, double p10, double p11, bool p12) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object StartLoopedEntityEffect(object p0, object p1, object p2, GTA.Math.Vector3 p3, GTA.Math.Vector3 p4, double p5, double p6, bool p7, int p8, object p9, double p10, double p11, bool p12) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object StartLoopedParticleOnBone(object p0, int p1, object p2, object p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, double p6, double p7, int p8, object p9, double p10, double p11, bool p12) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object eqq(GTA.Vehicle p0, GTA.Math.Vector3 p1, double p2, double p3, double p4, double p5, double p6, bool p7, bool p8) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static double est() { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void AddDecal(object p0, object p1, double p2, double p3, double p4, double p5, double p6, double p7, double p8) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ApplyDamping(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ApplyDoubleSetting(object p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ApplyEffect(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ApplyIntSetting(int p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ApplyParameters(int p0, object p1, object p2, object p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ApplyScaledSetting(int p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ApplySpring(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ApplyVectorSetting(int p0, double p1, double p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ApplyWeightedEffect(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void AttachEntityPhysically(GTA.Entity p0, object p1, int p2, int p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, GTA.Math.Vector3 p6, bool p7, double p8, bool p9, bool p10, bool p11, int p12) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void AttachPhysically(object p0, object p1, int p2, int p3, object p4, GTA.Math.Vector3 p5, GTA.Math.Vector3 p6, bool p7, double p8, bool p9, bool p10, bool p11, int p12) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void AttachPropToBone(object p0, int p1, object p2, object p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, double p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ClearArea(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void CommitPending() { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void DamagePed(GTA.Ped p0, int p1, GTA.Ped p2, bool p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void DisposeResource(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void FaceTowards(object p0, GTA.Math.Vector3 p1, int p2, bool p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void FollowEntity(object p0, object p1, double p2, int p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void GetProjectedPosition(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void IgnoreCollision(object p0, object p1, int p2) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void PlayEffectAtPosition(object p0, object p1, object p2, object p3, GTA.Math.Vector3 p4, double p5, double p6) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void PlayEffectOnEntity(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void PlayEntityAnim(object p0, object p1, object p2, double p3, object p4, bool p5, double p6, double p7, bool p8) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void PlayPain(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void PlaySoundAtEntity(string p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void PushEntity(object p0, GTA.Math.Vector3 p1, int p2, object p3, string p4) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ReleaseEffect(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ReleaseEntity(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ReleaseHandle(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ReleaseObject(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void RemoveAfter(object p0, object p1, int p2, double p3, double p4, bool p5) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void RemoveParticleLater(object p0, object p1, int p2, double p3, double p4, bool p5) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void RequestSlot(ref int p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ResetPed(GTA.Ped p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ResetPed(object p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ResetPedState(GTA.Ped p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ScheduleEffect(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void SetAnimRate(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void SetAnimTime(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void SetAnimationSpeed(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void SetEntityFlags(object p0, bool p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void SetGlobalMode(int p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void SetMoveRateOverride(GTA.Ped p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void SetRagdoll(object p0, int p1, int p2, Engine.NativeCalls.TRagdollType p3, bool p4, bool p5, bool p6) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void SetRagdoll(object p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void SetRotation(object p0, GTA.Math.Vector3 p1, int p2, bool p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void Stagger(object p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void StartBlend(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void StartBoneEffect(object p0, int p1, object p2, object p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, double p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void StartCooldown(object p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void StartParticleFx(object p0, object p1, object p2, object p3, GTA.Math.Vector3 p4, double p5, double p6) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void StartParticleFxAtCoord(object p0, object p1, object p2, GTA.Math.Vector3 p3, GTA.Math.Vector3 p4, double p5, double p6) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void StartParticleFxOnPedBone(object p0, int p1, object p2, object p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, double p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void StartParticleFxOnPedBone(object p0, int p1, object p2, object p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, double p6, double p7, int p8, GTA.Entity p9, double p10, double p11, bool p12) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void StopBlend(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void StopEffectLater(object p0, object p1, int p2, double p3, double p4, bool p5) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void StopEntityAnim(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void StopPedTasks(GTA.Ped p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void TaskGoToPosition(object p0, GTA.Math.Vector3 p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void eav(object p0, object p1, short p2, short p3, int p4) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ebv(object p0, object p1, double p2, int p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void edu(object p0, int p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void een(object p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void egn(int p0, bool p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ehg(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ehh(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ekw(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ekx(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void enb(object p0, object p1, object p2, int p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void erz(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object DefaultAsset { get; set; }
        // TODO(part4)
        internal static object DefaultParticleAsset { get; set; }
        // TODO(part4)
        internal static object EffectPropModel { get; set; }
        // TODO(part4)
        internal static object ParticleAsset { get; set; }
        // TODO(part4)
        internal static GTA.Math.Vector3 ComputeScaledPosition(GTA.Math.Vector3 p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static GTA.Math.Vector3 ProjectToSurface(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool CheckFlag(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool CheckFlagAlt(object p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static bool IsEffectsEnabled() { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object CreateThruster(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object GetSoundPrefix() { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object ToGround(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void ApplyHitReaction(GTA.Ped p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void FlashEntity(GTA.Entity p0, int p1, int p2, int p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void InitCounter(ref int p0) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void PlayPainSound(GTA.Ped p0, object p1, double p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void PlaySoundEffect(int p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void RunAlternate(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void RunWithValue(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void SpawnParticle(object p0, string p1, object p2, object p3, GTA.Math.Vector3 p4, double p5, double p6) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static void StopAnimation(object p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part4)
        internal static object ParticleDictionary { get; set; }
        internal partial class EffectHost
        {
            // TODO(part4)
            internal void HandleTrainCollision(GTA.Entity p0, GTA.Ped p1, bool p2, bool p3) { throw new System.NotImplementedException(); }
            // TODO(part4)
            internal System.Collections.Generic.List<GTA.Ped> TrackedHandles { get; set; }
        }
    }
}
