// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        // TODO(part3)
        internal static string GetEnumName<T>(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static T[] GetEnumValues<T>() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Entity FindClosestTarget(object p0, double p1, bool p2, bool p3, object p4, System.Collections.Generic.List<int> p5, bool p6, GTA.Math.Vector3 p7, GTA.Math.Vector3 p8, bool p9, bool p10, bool p11, double p12, bool p13, GTA.Bone p14, bool p15) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Math.Vector2 ProjectToVector2(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Math.Vector3 GetBoundsCenter() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Math.Vector3 GetPlayerPosition() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Math.Vector3 GetProbeVector(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Math.Vector3 GetRoadPosition(GTA.Math.Vector3 p0, object p1, double p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Math.Vector3 GetVectorFromAngle(double p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Math.Vector3 MultiplyVector(GTA.Math.Vector3 p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Math.Vector3 NormalizeCoords(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Math.Vector3 ProjectToScreen(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Math.Vector3 VectorFromDouble(double p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Math.Vector3 edr(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Math.Vector3 eqv(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool AreEffectsEnabled() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool AreEqual(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool AreSameEntity(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool BlipExists(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool CheckState(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool EntitiesEqual(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsActive() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsAttached(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsCameraRigReady(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsConfirmPressed() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsControlJustPressed(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsControlJustPressed(object p0, bool p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsControlPressed(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsEntityActive(GTA.Entity p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsHandleActive(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsHostile(GTA.Ped p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsKeyDown(System.Windows.Forms.Keys p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsLoaded() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsNearGround(object p0, double p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsObstructed(object p0, double p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsPedValid(GTA.Ped p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsReady() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsRelated(GTA.Ped p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsScanRecordReady(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsSelectionReady(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsSessionReady() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsStateActive(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsThrottled(int p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsWithinRange(object p0, GTA.Ped p1, int p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool elv(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool emz(System.Collections.Generic.List<GTA.Ped> p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool eoy(GTA.Ped p0, GTA.Ped p1, int p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool eoz(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool epn(int p0, double p1, GTA.Math.Vector3 p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool eqn(int p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool equ() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static double ReadGauge() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static double ReadRatio() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static int AdjustInterval(ref int p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static int GetCount(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static int GetLastEffect() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static int GetStateIndex() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static int SpawnTrackedEntity(object p0, object p1, object p2, object p3, GTA.Math.Vector3 p4, double p5, double p6, bool p7, int p8, object p9, double p10, double p11, bool p12) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static int StartEffectOnBone(object p0, int p1, object p2, object p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, double p6, double p7, int p8, object p9, double p10, double p11, bool p12) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static GTA.Math.Vector3 AdjustVector(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static object DefaultHash() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static object DefaultOffset(bool p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static object DescribeException(System.Exception p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static object GetGameState() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static double GetHeading(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static object GetScriptName() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static object GetSectionName() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static object GetState() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static object GetTextPrefix() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool IsInputActive() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static object ResolveObject(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static object SpawnAnchor(object p0, double p1, bool p2, bool p3, bool p4, System.Collections.Generic.List<int> p5, bool p6, object p7, object p8, bool p9, bool p10, bool p11, double p12, bool p13, GTA.Bone p14, bool p15) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static object StartLoopedParticle(object p0, object p1, object p2, GTA.Math.Vector3 p3, GTA.Math.Vector3 p4, double p5, double p6, bool p7, int p8, object p9, double p10, double p11, bool p12) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static int StartParticleLoop(GTA.Prop p0, object p1, object p2, GTA.Math.Vector3 p3, GTA.Math.Vector3 p4, double p5, double p6, bool p7, int p8, GTA.Entity p9, double p10, double p11, bool p12) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static object ToGroundPosition(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static object ekf(GTA.Vehicle p0, object p1, GTA.Native.WeaponHash p2, bool p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static string GetDataFolder() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void AddExplosion(object p0, object p1, double p2, double p3, bool p4, bool p5, object p6) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void AddHelpLine(object p0, bool p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ApplyDamage(GTA.Ped p0, int p1, object p2, bool p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ApplyForce(object p0, GTA.Math.Vector3 p1, int p2, bool p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ApplyImpact(GTA.Entity p0, int p1, short p2, int p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ApplyImpact(GTA.Ped p0, GTA.Math.Vector3 p1, int p2, object p3, string p4) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ApplyLevel(int p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ApplyMotion(int p0, GTA.Math.Vector3 p1, GTA.Math.Vector3 p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ApplyPedSettings(object p0, double p1, bool p2, bool p3, int p4, double p5, bool p6) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void BeginEffect(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void BeginHelp(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void BlendColor(System.Drawing.Color p0, ref System.Drawing.Color p1, double p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void Cleanup() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void DamageVehicle(GTA.Vehicle p0, object p1, double p2, double p3, double p4, double p5, double p6) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void DrawMarkerAbove(GTA.Entity p0, double p1, object p2, int p3, int p4, int p5, int p6) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void DrawSprite(string p0, GTA.Math.Vector2 p1, object p2, double p3, System.Drawing.Color p4, int p5, int p6, int p7, double p8, GTA.Math.Vector2 p9) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void DrawText(object p0, GTA.Math.Vector3 p1, GTA.Math.Vector2 p2, System.Drawing.Color p3, bool p4, bool p5, double p6, int p7, bool p8) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void EndEffect(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void InitializeCore() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void InvokeFloatNative(GTA.Ped p0, object p1, double p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void KnockOffOccupants(GTA.Vehicle p0, object p1, GTA.Native.WeaponHash p2, bool p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void PauseMenu() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void PlayEffect(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void PlaySoundAtPosition(object p0, GTA.Math.Vector3 p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void PlaySoundOnEntity(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void Ragdoll(GTA.Ped p0, int p1, int p2, object p3, bool p4, bool p5, bool p6) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void Refresh() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void RefreshEffect(int p0, object p1, int p2, double p3, double p4, bool p5) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void RefreshOverlay(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void RefreshState(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ReleaseResources() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ResetEgo(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ResetMenu() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ResetSceneA() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ResetSceneB() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ResetSceneC() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SetCollision(object p0, bool p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SetEffectActive(bool p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SetEffectColour(int p0, double p1, double p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SetEnabled(bool p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SetEntityRotation(object p0, GTA.Math.Vector3 p1, int p2, bool p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SetFlag(bool p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SetGauge(double p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SetMode(int p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SetPosition(object p0, GTA.Math.Vector3 p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SetStateIndex(int p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SetTimedState(int p0, double p1, double p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SetVelocity(GTA.Entity p0, int p1, int p2, int p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SetVolume(object p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ShakeCamera(int p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ShakeCamera(int p0, double p1, GTA.Math.Vector3 p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ShowBanner(object p0, string p1, bool p2, string p3, bool p4, double p5, int p6, int p7, string p8, int p9) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ShowFloatingText(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ShowPedMessage(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ShowSubtitle(object p0, int p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void SortByDistance(ref System.Collections.Generic.List<GTA.Ped> p0, GTA.Math.Vector3 p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void StartCore() { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void StartEffect(object p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void StartParticle(object p0, object p1, object p2, GTA.Math.Vector3 p3, GTA.Math.Vector3 p4, double p5, double p6) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void StartParticleEffect(object p0, object p1, object p2, GTA.Math.Vector3 p3, GTA.Math.Vector3 p4, object p5, object p6, bool p7, int p8, object p9, double p10, double p11, bool p12) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void StopParticleAfter(object p0, object p1, int p2, double p3, double p4, bool p5) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void UpdateBlips(System.Collections.Generic.List<Engine.NativeCalls.ForceEntry> p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void WriteGauge(double p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void WriteLog(object p0, bool p1, bool p2, bool p3, string p4, int p5) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void WriteRatio(double p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void egf(int p0, object p1, GTA.Math.Vector3 p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void egg(int p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void egm(int p0) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ehf(GTA.Ped p0, object p1, double p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void eir(GTA.Math.Vector3 p0, object p1, double p2, double p3, double p4, double p5, double p6, double p7, double p8) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void elb(object p0, object p1, double p2, double p3, bool p4, bool p5, GTA.Entity p6) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void elm(GTA.Math.Vector3 p0, GTA.Math.Vector3 p1, GTA.Ped p2, int p3, double p4, int p5, bool p6, bool p7, bool p8, bool p9) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void emr(object p0, bool p1, bool p2, bool p3, string p4, int p5) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void eoa(GTA.Math.Vector3 p0, double p1, bool p2, bool p3, bool p4, string p5) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void eob(object p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void eof(object p0, object p1, double p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void epo(int p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void eqp(GTA.Vehicle p0, GTA.Math.Vector3 p1, double p2, double p3, double p4, double p5, double p6) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ero(GTA.Vehicle p0, bool p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void eru(object p0, object p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static void ery(GTA.Entity p0, int p1, int p2, int p3) { throw new System.NotImplementedException(); }
        // TODO(part3)
        internal static bool ForceReset { get; set; }
        // TODO(part3)
        internal static object DefaultModelName { get; set; }
        // TODO(part3)
        internal static object DefaultPropModel { get; set; }
        // TODO(part3)
        internal static object EffectAsset { get; set; }
        // TODO(part3)
        internal static object NoEntity { get; set; }
        // TODO(part3)
        internal static object PlayerEntity { get; set; }
        // TODO(part3)
        internal static object PlayerPed { get; set; }
        // TODO(part3)
        internal static object dzr { get; set; }
        // TODO(part3)
        internal static GTA.Math.Vector3 Normalize(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
    }
}
