// Declarations only: signatures inferred from the call sites in src (see shared notes gaps.md, part A).
// Every body is a placeholder; the TODO tag names the part that owns the member.
namespace Engine
{
    internal static partial class NativeCalls
    {
        // TODO(part2)
        internal static GTA.Math.Vector3 GetCameraDirection(bool p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static GTA.Math.Vector3 GetPositionAroundPlayer(double p0, double p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static GTA.Math.Vector3 HeadingToDirection(double p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static GTA.Math.Vector3 eck(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static GTA.Math.Vector3 ecm(double p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static GTA.Math.Vector3 ecn(object p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static GTA.Math.Vector3 eic(double p0, double p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static GTA.Math.Vector3 ene(object p0, int p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static GTA.Math.Vector3 epj() { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static System.Collections.Generic.List<GTA.Entity> GetWorldEntities() { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static System.Collections.Generic.IEnumerable<GTA.Entity> edh() { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static System.Collections.Generic.IEnumerable<GTA.Ped> GetOccupants(GTA.Vehicle p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static System.Collections.Generic.IEnumerable<GTA.Ped> eke(GTA.Vehicle p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool ContainsHandle(System.Collections.Generic.List<GTA.Ped> p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool EntitiesMatch(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool EntityExists(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool Exists(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool HasAnimReached(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool HasObstacle(object p0, double p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool HasObstacleAround(GTA.Ped p0, double p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool HasOccupants(GTA.Vehicle p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool IsEntityPed(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool IsEntityVehicle(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool IsKeyJustPressed(System.Windows.Forms.Keys p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool IsKeyPressed(System.Windows.Forms.Keys p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool IsNearby(object p0, GTA.Ped p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool IsPed(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool IsPlayingAnim(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool IsPlayingAnimation(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool IsPositionFrozen(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool IsSamePed(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool IsVehicle(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool ListContainsHandle(object p0, int p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool ecg(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool ecz(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool edb(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool edc(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool edd(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool efc(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool ehu(GTA.Entity p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool elh(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool eli(object p0, double p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool emx(System.Collections.Generic.List<GTA.Entity> p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool epv(GTA.Ped p0, object p1, int p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool epw(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static bool eqb(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static double ecl(GTA.Math.Vector3 p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static double ejo(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static int eaz(object p0, int p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static int efw(object p0, object p1, object p2, object p3, GTA.Math.Vector3 p4, double p5, double p6, bool p7, int p8, object p9, double p10, double p11, bool p12) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static int eng(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static object ShowPrompt(object p0, string p1, bool p2, string p3, bool p4, double p5, int p6, int p7, object p8, int p9) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static object StartParticleOnBone(object p0, int p1, object p2, object p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, double p6, double p7, int p8, object p9, double p10, double p11, bool p12) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static object Translate(string p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static object ebs(System.Windows.Forms.Keys p0, string p1, string p2, bool p3, object p4) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static Engine.NativeCalls.EffectRequest ece(object p0, object p1, int p2, GTA.Bone p3, string p4) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static object egc(object p0, int p1, object p2, object p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, double p6, double p7, int p8, object p9, double p10, double p11, bool p12) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static object egc(object p0, int p1, object p2, object p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, double p6, int p7) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static object ejy() { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static double elw(GTA.Ped p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static object eta(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void ApplyCombatSettings(object p0, double p1, bool p2, bool p3, int p4, double p5, bool p6) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void ApplyDamagePack(object p0, object p1, double p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void AttachEntityToEntity(object p0, object p1, int p2, object p3, object p4, object p5, bool p6, bool p7, bool p8, bool p9, bool p10) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void AttachProp(object p0, object p1, object p2, GTA.Math.Vector3 p3, GTA.Math.Vector3 p4, double p5, double p6) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void AttachToBone(object p0, object p1, object p2, int p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, bool p6, bool p7, bool p8, bool p9, bool p10) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void ClearTasks(object p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void ConfigureProp(object p0, int p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void DisplayText(object p0, string p1, bool p2, string p3, bool p4, double p5, int p6, int p7, object p8, int p9) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void Log(object p0, bool p1, bool p2, bool p3, string p4, int p5) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void PlayAmbientSpeech(int p0, object p1, object p2, string p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void PlayAnim(object p0, object p1, object p2, object p3, object p4, bool p5, double p6, double p7, bool p8) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void PlayAnimation(object p0, object p1, object p2, object p3, object p4, bool p5, double p6, double p7, bool p8) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void PlaySound(object p0, bool p1, bool p2, bool p3, string p4, int p5) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void PlaySound(object p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void PlaySound(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void PlaySoundFromEntity(int p0, object p1, object p2, string p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void PlaySoundFromEntity(string p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void RequestAnimationDictionary(object p0, bool p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void SetAnimSpeed(object p0, object p1, object p2, object p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void SetComponentVariation(object p0, object p1, object p2, object p3, int p4) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void SetMissionEntity(object p0, bool p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void SetNoCollision(object p0, object p1, object p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void SetPedFlags(object p0, bool p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void SetPedToRagdoll(object p0, int p1, int p2, object p3, bool p4, bool p5, bool p6) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void SetToRagdoll(object p0, int p1, int p2, object p3, bool p4, bool p5, bool p6) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void ShowNotification(object p0, int p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void ShowNotification(object p0, object p1, bool p2, object p3, bool p4, double p5, int p6, int p7, object p8, int p9) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void ShowNotification(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void SortEntitiesByDistance(ref System.Collections.Generic.List<GTA.Entity> p0, GTA.Math.Vector3 p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void SortPedsByDistance(ref System.Collections.Generic.List<GTA.Ped> p0, object p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void StartParticleFxOnBone(object p0, int p1, object p2, object p3, object p4, GTA.Math.Vector3 p5, double p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void StartParticleOnBone(object p0, int p1, object p2, object p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, double p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void StopAnim(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void StopAnimation(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void TaskLookAtEntity(object p0, object p1, int p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void ebn(object p0, string p1, bool p2, object p3, bool p4, double p5, int p6, int p7, object p8, int p9) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void ecb(object p0, int p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void ecy(object p0, int p1, int p2, object p3, bool p4, bool p5, bool p6) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void edx(object p0, bool p1, bool p2, bool p3, string p4, int p5) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void eef(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void eej(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void eeo(object p0, object p1, object p2, double p3, object p4, bool p5, double p6, double p7, bool p8) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void efh(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void efj(object p0, object p1, object p2, object p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void efk(object p0, object p1, object p2, double p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void efp(int p0, object p1, object p2, object p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void efv(object p0, object p1, object p2, object p3, GTA.Math.Vector3 p4, double p5, double p6) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void egb(object p0, int p1, object p2, object p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, double p6, double p7) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void ehd(object p0, bool p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void ehm(object p0, object p1, int p2, object p3, object p4, GTA.Math.Vector3 p5, bool p6, bool p7, bool p8, bool p9, bool p10) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void ehn(object p0, object p1, int p2, int p3, GTA.Math.Vector3 p4, GTA.Math.Vector3 p5, GTA.Math.Vector3 p6, bool p7, double p8, bool p9, bool p10, bool p11, int p12) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void eim(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void eky(object p0, object p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void elt(ref System.Collections.Generic.List<GTA.Entity> p0, object p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void enl(object p0, int p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void epf(object p0, GTA.Math.Vector3 p1, int p2, bool p3) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void epx(object p0) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void eqg(object p0, object p1, int p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void eqg(object p0, object p1, int p2, double p3, double p4, bool p5) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void eql(object p0, object p1, bool p2) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void erh(object p0, double p1) { throw new System.NotImplementedException(); }
        // TODO(part2)
        internal static void erq(GTA.Ped p0, int p1, object p2, bool p3) { throw new System.NotImplementedException(); }
    }
}
