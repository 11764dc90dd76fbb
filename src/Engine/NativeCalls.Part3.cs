using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

// The helper layer's members that the first half of src/Combat calls.
namespace Engine
{
    internal static partial class NativeCalls
    {
        // ---- enums ----

        internal static string GetEnumName<T>(object p0) { return Enum.GetName(typeof(T), p0); }

        internal static T[] GetEnumValues<T>() { return (T[])Enum.GetValues(typeof(T)); }

        // ---- folders, names and the session ----

        // The mod's own folder in the scripts folder (eas()), named after the mod (eds()), with a
        // trailing separator: its settings, sprites and spawn definitions live below it.
        internal static string GetScriptName() { return eas() + eds() + Path.DirectorySeparatorChar; }

        // The scripts folder: file commands may name a file anywhere below it.
        internal static string GetDataFolder() { return eas(); }

        // The section of the mod's own settings.
        internal static object GetSectionName() { return eds(); }

        static readonly string sessionToken = Guid.NewGuid().ToString("N");

        // A token of this run of the game: the start-up status file carries it, and a settings
        // entry that holds it again asks this run to reset.
        internal static object GetState() { return sessionToken; }

        internal static object GetGameState() { return GetState(); }

        // ---- settings the helper layer keeps (read and written by the start-up) ----

        static double gauge = 1d;
        static double ratio = 1d;
        static bool enabled = true;
        static bool flag;
        static bool effectActive = true;
        static int level;
        static int stateIndex;
        static DateTime stateUntil;

        internal static double ReadGauge() { return gauge; }
        internal static void SetGauge(double p0) { gauge = p0; }
        internal static void WriteGauge(double p0) { SetGauge(p0); }
        internal static double ReadRatio() { return ratio; }
        internal static void WriteRatio(double p0) { ratio = p0; }
        internal static void SetEnabled(bool p0) { enabled = p0; }
        internal static void SetFlag(bool p0) { flag = p0; }
        internal static void SetEffectActive(bool p0) { effectActive = p0; }
        internal static void ApplyLevel(int p0) { level = p0; }

        // Set, the start-up reads the spawn definitions once more (PedScript.UpdateSettings).
        internal static bool ForceReset { get; set; }

        internal static void SetStateIndex(int p0) { stateIndex = p0; stateUntil = DateTime.MaxValue; }
        internal static int GetStateIndex() { return DateTime.Now < stateUntil ? stateIndex : 0; }
        // A state that holds for p1 ms (p2, p3: the same at every call, not used).
        internal static void SetTimedState(int p0, double p1, double p2, double p3) { stateIndex = p0; stateUntil = DateTime.Now.AddMilliseconds(p1); }
        internal static bool IsStateActive(object p0) { return GetStateIndex() == Convert.ToInt32(p0); }

        // Back to the start values.
        internal static void Refresh()
        {
            gauge = 1d;
            ratio = 1d;
            enabled = true;
            flag = false;
            effectActive = true;
            level = 0;
            stateIndex = 0;
        }

        // ---- game state ----

        // The game is running: no loading screen, no pause menu, the player's character there.
        internal static bool IsLoaded()
        {
            return !Function.Call<bool>(Hash.GET_IS_LOADING_SCREEN_ACTIVE) && Entity.Exists(Game.Player.Character);
        }

        internal static bool IsActive() { return IsLoaded() && !Function.Call<bool>(Hash.IS_PAUSE_MENU_ACTIVE); }
        internal static bool IsReady() { return IsActive(); }
        internal static bool equ() { return IsActive(); }
        internal static bool AreEffectsEnabled() { return IsActive(); }

        static DateTime lastPass;

        // True while p0 ms have not passed since the last call that returned false.
        internal static bool IsThrottled(int p0)
        {
            if (DateTime.Now.Subtract(lastPass).TotalMilliseconds < p0) return true;
            lastPass = DateTime.Now;
            return false;
        }

        static int lastFrame = -1;

        // The script ticks every frame; returns the frames since the previous tick.
        internal static int AdjustInterval(ref int p0)
        {
            p0 = 0;
            int step = lastFrame < 0 ? 1 : Math.Max(1, Game.FrameCount - lastFrame);
            lastFrame = Game.FrameCount;
            return step;
        }

        // ---- start-up and clean-up ----

        static readonly List<string> requestedAnimDicts = new List<string>();
        static readonly List<string> requestedAssets = new List<string>();

        internal static void InitializeCore() { ReleaseResources(); }
        internal static void StartCore() { Refresh(); }

        // Stops every effect the layer keeps.
        internal static void Cleanup()
        {
            foreach (int handle in timedEffects.Keys.ToList()) egm(handle);
            lastEffect = -1;
        }

        internal static void ResetMenu() { Cleanup(); }

        // Stops the effects and hands back the animations and particle assets asked for.
        internal static void ReleaseResources()
        {
            Cleanup();
            foreach (string dict in requestedAnimDicts) Function.Call(Hash.REMOVE_ANIM_DICT, dict);
            foreach (string asset in requestedAssets) Function.Call(Hash.REMOVE_NAMED_PTFX_ASSET, asset);
            requestedAnimDicts.Clear();
            requestedAssets.Clear();
        }

        // The particle assets and animations the first run asks for in advance (the game streams
        // them in the background).
        internal static void BeginEffect(object p0) { StartEffect(p0); }
        internal static void BeginHelp(object p0) { StartEffect(p0); }

        internal static void StartEffect(object p0)
        {
            string asset = (string)p0;
            Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, asset);
            if (!requestedAssets.Contains(asset)) requestedAssets.Add(asset);
        }

        internal static void EndEffect(object p0)
        {
            Function.Call(Hash.REMOVE_NAMED_PTFX_ASSET, (string)p0);
            requestedAssets.Remove((string)p0);
        }

        // p2: wait (up to a second) until the dictionary is loaded; p1: hand it back afterwards.
        internal static void AddHelpLine(object p0, bool p1, bool p2)
        {
            string dict = (string)p0;
            Function.Call(Hash.REQUEST_ANIM_DICT, dict);
            DateTime start = DateTime.Now;
            while (p2 && !Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, dict) && DateTime.Now.Subtract(start).TotalMilliseconds < 1000d)
            {
                Script.Wait(0);
            }
            if (p1)
            {
                Function.Call(Hash.REMOVE_ANIM_DICT, dict);
            }
            else if (!requestedAnimDicts.Contains(dict))
            {
                requestedAnimDicts.Add(dict);
            }
        }

        // ---- input ----

        internal static bool IsKeyDown(Keys p0) { return ebe(p0); }

        internal static bool IsControlPressed(object p0) { return egp((controls)Convert.ToInt32(p0)); }
        internal static bool eqn(int p0) { return egp((controls)p0); }

        internal static bool IsControlJustPressed(object p0, bool p1) { return egu((controls)Convert.ToInt32(p0), p1); }
        internal static bool IsControlJustPressed(object p0) { return IsControlJustPressed(p0, false); }

        internal static bool IsInputActive() { return egw(); }

        // The pad's cancel button closes the menus, its accept button stands for Enter.
        internal static bool IsConfirmPressed() { return Function.Call<bool>(Hash.IS_CONTROL_JUST_PRESSED, 2, 202); }
        internal static bool IsSessionReady() { return Function.Call<bool>(Hash.IS_CONTROL_JUST_PRESSED, 2, 201); }

        // ---- entities ----

        // An entity or a blip that exists, or any other object that is set.
        static bool IsThere(object o)
        {
            if (o is Entity e) return e.Exists();
            if (o is Blip b) return b.Exists();
            return o != null;
        }

        internal static bool CheckState(object p0) { return IsThere(p0); }
        internal static bool elv(object p0) { return IsThere(p0); }
        internal static bool BlipExists(object p0) { return p0 is Blip && IsThere(p0); }
        internal static bool IsHandleActive(object p0) { return IsThere(p0); }
        internal static bool IsPedValid(Ped p0) { return IsThere(p0); }
        internal static bool IsEntityActive(Entity p0) { return IsThere(p0) && p0.IsAlive; }

        internal static bool AreEqual(object p0, object p1) { return IsSameEntity(p0, p1); }

        internal static bool AreSameEntity(object p0, object p1) { return AreEqual(p0, p1); }
        internal static bool EntitiesEqual(object p0, object p1) { return AreEqual(p0, p1); }
        internal static bool eoz(object p0, object p1) { return AreEqual(p0, p1); }

        // Either of the two is attached to the other.
        internal static bool IsAttached(object p0, object p1)
        {
            return p0 is Entity a && p1 is Entity b && IsThere(a) && IsThere(b) && (a.IsAttachedTo(b) || b.IsAttachedTo(a));
        }

        internal static bool IsWithinRange(object p0, Ped p1, int p2)
        {
            return p0 is Entity e && IsThere(e) && IsThere(p1) && e.Position.DistanceTo(p1.Position) <= p2;
        }

        internal static bool eoy(Ped p0, Ped p1, int p2) { return IsWithinRange(p0, p1, p2); }

        internal static bool emz(List<Ped> p0, object p1)
        {
            int handle = Convert.ToInt32(p1);
            return p0.Exists(p => p != null && p.Handle == handle);
        }

        internal static bool IsSelectionReady(object p0) { return AreEqual(p0, Game.Player.Character); }
        // A ped that sits in a vehicle.
        internal static bool IsCameraRigReady(object p0) { return p0 is Ped p && IsThere(p) && p.IsInVehicle(); }
        internal static bool IsScanRecordReady(object p0) { return p0 is Vehicle v && IsThere(v); }

        // Relationship between peds: 0 companion, 1 respect, 2 like, 4 dislike, 5 hate.
        static int Relationship(Ped a, Ped b) { return Function.Call<int>(Hash.GET_RELATIONSHIP_BETWEEN_PEDS, a, b); }

        internal static bool IsRelated(Ped p0, object p1) { return p1 is Ped p && Relationship(p0, p) <= 2; }

        internal static bool IsHostile(Ped p0)
        {
            int relation = Relationship(p0, Game.Player.Character);
            return relation == 4 || relation == 5;
        }

        internal static Vector3 GetPlayerPosition() { return Game.Player.Character.Position; }
        internal static Vector3 GetBoundsCenter() { return GetPlayerPosition(); }

        internal static object PlayerPed { get { return Game.Player.Character; } }
        internal static object PlayerEntity { get { return Game.Player.Character; } }

        // The helper prop of the effect handles: small and hidden by its users.
        internal static object DefaultPropModel { get { return "prop_golf_ball"; } }
        internal static object DefaultModelName { get { return DefaultPropModel; } }

        internal static void SortByDistance(ref List<Ped> p0, Vector3 p1, bool p2)
        {
            Vector3 from = p1;
            p0 = p2 ? p0.OrderBy(p => p.Position.DistanceTo(from)).ToList() : p0.OrderByDescending(p => p.Position.DistanceTo(from)).ToList();
        }

        // The entity closest to the ray from p7 along p8: within p1 of the ray and p12 of p7,
        // peds (p2), vehicles (p3) or props (p4 true), measured at bone p14 for peds; never p0,
        // the handles in p5 or, with p6, the player's character. The other flags are the same at
        // every call.
        internal static Entity FindClosestTarget(object p0, double p1, bool p2, bool p3, object p4, List<int> p5, bool p6, Vector3 p7, Vector3 p8, bool p9, bool p10, bool p11, double p12, bool p13, Bone p14, bool p15)
        {
            Vector3 direction = Vector3.Normalize(p8);
            Entity best = null;
            double bestDistance = double.MaxValue;
            foreach (Entity entity in World.GetNearbyEntities(p7, (float)p12))
            {
                bool wanted = entity is Ped ? p2 : entity is Vehicle ? p3 : Equals(p4, true);
                if (!wanted || !IsThere(entity) || AreEqual(entity, p0) || (p5 != null && p5.Contains(entity.Handle)))
                {
                    continue;
                }
                if (p6 && AreEqual(entity, Game.Player.Character))
                {
                    continue;
                }
                Vector3 point = entity is Ped ped ? ped.GetBoneCoord(p14) : entity.Position;
                double along = Vector3.Dot(point - p7, direction);
                if (along < 0d)
                {
                    continue;
                }
                double off = (point - (p7 + direction * (float)along)).Length();
                if (off <= p1 && off < bestDistance)
                {
                    best = entity;
                    bestDistance = off;
                }
            }
            return best;
        }

        internal static object SpawnAnchor(object p0, double p1, bool p2, bool p3, bool p4, List<int> p5, bool p6, object p7, object p8, bool p9, bool p10, bool p11, double p12, bool p13, Bone p14, bool p15)
        {
            return FindClosestTarget(p0, p1, p2, p3, p4, p5, p6, (Vector3)p7, (Vector3)p8, p9, p10, p11, p12, p13, p14, p15);
        }

        // The default aim: from the gameplay camera along its direction.
        internal static object DefaultHash() { return GameplayCamera.Position; }
        internal static object DefaultOffset(bool p0) { return GetCameraDirection(p0); }

        // ---- vectors and the screen ----

        internal static Vector3 MultiplyVector(Vector3 p0, double p1) { return p0 * (float)p1; }
        internal static Vector3 VectorFromDouble(double p0) { return new Vector3((float)p0, (float)p0, (float)p0); }

        // Heading 0 is north and turns counter-clockwise, as the game's.
        internal static Vector3 GetVectorFromAngle(double p0)
        {
            double radians = p0 * Math.PI / 180d;
            return new Vector3((float)-Math.Sin(radians), (float)Math.Cos(radians), 0f);
        }

        // The heading of an entity or of a direction.
        internal static double GetHeading(object p0)
        {
            if (p0 is Entity e) return e.Heading;
            Vector3 v = (Vector3)p0;
            double heading = Math.Atan2(-v.X, v.Y) * 180d / Math.PI;
            return heading < 0d ? heading + 360d : heading;
        }

        // The direction of the gameplay camera turned by p0 (pitch X, heading Z, in degrees).
        internal static Vector3 AdjustVector(Vector3 p0)
        {
            Vector3 rotation = GameplayCamera.Rotation + p0;
            double pitch = rotation.X * Math.PI / 180d, heading = rotation.Z * Math.PI / 180d;
            return new Vector3((float)(-Math.Sin(heading) * Math.Cos(pitch)), (float)(Math.Cos(heading) * Math.Cos(pitch)), (float)Math.Sin(pitch));
        }

        // The direction from the player's centre to p0.
        internal static Vector3 GetProbeVector(Vector3 p0) { return Vector3.Normalize(p0 - GetBoundsCenter()); }

        internal static Vector3 edr(object p0) { return ProjectToGround((Vector3)p0); }

        internal static Vector3 GetRoadPosition(Vector3 p0, object p1, double p2, double p3) { return World.GetNextPositionOnStreet(p0); }

        // Screen position (0..1) of a world point.
        internal static Vector2 ProjectToVector2(Vector3 p0)
        {
            OutputArgument x = new OutputArgument(), y = new OutputArgument();
            Function.Call<bool>(Hash.GET_SCREEN_COORD_FROM_WORLD_COORD, p0.X, p0.Y, p0.Z, x, y);
            return new Vector2(x.GetResult<float>(), y.GetResult<float>());
        }

        // Screen position and distance from the gameplay camera.
        internal static Vector3 ProjectToScreen(Vector3 p0)
        {
            Vector2 screen = ProjectToVector2(p0);
            return new Vector3(screen.X, screen.Y, GameplayCamera.Position.DistanceTo(p0));
        }

        // ---- ground and obstacle checks ----

        internal static bool IsNearGround(object p0, double p1, object p2, double p3) { return ProbeGround((Entity)p0, p1, p2, p3); }

        // Anything (p2) within p1 ahead of the entity: along its motion, or its front at rest.
        internal static bool IsObstructed(object p0, double p1, object p2, double p3)
        {
            Entity e = (Entity)p0;
            Vector3 ahead = e.Velocity.Length() > 0.1f ? Vector3.Normalize(e.Velocity) : e.ForwardVector;
            return World.RaycastCapsule(e.Position, e.Position + ahead * (float)p1, (float)p3, (IntersectOptions)p2, e).DitHitAnything;
        }

        // ---- forces, movement and ragdoll ----

        internal static void ApplyForce(object p0, Vector3 p1, int p2, bool p3)
        {
            Function.Call(Hash.APPLY_FORCE_TO_ENTITY_CENTER_OF_MASS, (Entity)p0, p2, p1.X, p1.Y, p1.Z, false, false, p3, false);
        }

        internal static void SetVelocity(Entity p0, int p1, int p2, int p3) { p0.Velocity = new Vector3(p1, p2, p3); }

        internal static void SetPosition(object p0, Vector3 p1, bool p2)
        {
            Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, (Entity)p0, p1.X, p1.Y, p1.Z, p2, p2, p2);
        }

        internal static void eru(object p0, object p1, bool p2) { SetPosition(p0, (Vector3)p1, p2); }

        internal static void SetEntityRotation(object p0, Vector3 p1, int p2, bool p3)
        {
            Function.Call(Hash.SET_ENTITY_ROTATION, (Entity)p0, p1.X, p1.Y, p1.Z, p2, p3);
        }

        internal static void SetCollision(object p0, bool p1, bool p2) { Function.Call(Hash.SET_ENTITY_COLLISION, (Entity)p0, p1, p2); }

        internal static void Ragdoll(Ped p0, int p1, int p2, object p3, bool p4, bool p5, bool p6) { SetRagdoll(p0, p1, p2, (TRagdollType)p3, p4, p5, p6); }

        // p2 (who dealt it) is not known to the native.
        internal static void ApplyDamage(Ped p0, int p1, object p2, bool p3) { Function.Call(Hash.APPLY_DAMAGE_TO_PED, p0, p1, p3); }

        internal static void ApplyImpact(Ped p0, Vector3 p1, int p2, object p3, string p4) { RequestImpact(p0, p1, p2, (Bone)p3, p4); }

        // The clothes of a ped hit by a blast.
        internal static void ehf(Ped p0, object p1, double p2, double p3) { Function.Call(Hash.APPLY_PED_DAMAGE_PACK, p0, (string)p1, (float)p2, (float)p3); }

        // A bullet from p0 to p1 in p2's name (damage p3, speed p4, weapon p5, heard p6, seen p7).
        internal static void elm(Vector3 p0, Vector3 p1, Ped p2, int p3, double p4, int p5, bool p6, bool p7, bool p8, bool p9)
        {
            Function.Call(Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS, p0.X, p0.Y, p0.Z, p1.X, p1.Y, p1.Z, p3, p8, p5, p2, p6, p7, (float)p4);
        }

        // Clears the area of radius p1 around p0 before something is put there (p2 to p5: the
        // same at every call).
        internal static void eoa(Vector3 p0, double p1, bool p2, bool p3, bool p4, string p5)
        {
            Function.Call(Hash.CLEAR_AREA, p0.X, p0.Y, p0.Z, (float)p1, p2, p3, p4, false);
        }

        // ---- peds ----

        // A ped the mod takes over: the game keeps it.
        internal static void RefreshState(object p0) { Function.Call(Hash.SET_ENTITY_AS_MISSION_ENTITY, (Entity)p0, true, true); }

        // A ped taken over starts clean.
        internal static void RefreshOverlay(object p0) { Function.Call(Hash.CLEAR_PED_BLOOD_DAMAGE, (Ped)p0); }

        // A ped the mod leaves to the game again.
        internal static void ResetEgo(object p0) { ((Entity)p0).MarkAsNoLongerNeeded(); }

        // The powered player's settings each frame: accuracy p4 (the rest: the same at every
        // call, not used).
        internal static void ApplyPedSettings(object p0, double p1, bool p2, bool p3, int p4, double p5, bool p6) { ((Ped)p0).Accuracy = p4; }

        // The walk of a ped: movement clip set p1, blended in over p2.
        internal static void InvokeFloatNative(Ped p0, object p1, double p2)
        {
            Function.Call(Hash.REQUEST_CLIP_SET, (string)p1);
            Function.Call(Hash.SET_PED_MOVEMENT_CLIPSET, p0, (string)p1, (float)p2);
        }

        internal static void eof(object p0, object p1, double p2) { InvokeFloatNative((Ped)p0, p1, p2); }
        internal static void eob(object p0, double p1) { Function.Call(Hash.RESET_PED_MOVEMENT_CLIPSET, (Ped)p0, (float)p1); }

        // Starts an animation at blend-in speed p3.
        internal static void PlayEffect(object p0, object p1, object p2, double p3)
        {
            Function.Call(Hash.REQUEST_ANIM_DICT, (string)p1);
            Function.Call(Hash.TASK_PLAY_ANIM, (Ped)p0, (string)p1, (string)p2, (float)p3, -8f, -1, 0, 0f, false, false, false);
        }

        // ---- vehicles ----

        // Dents the vehicle at p1 (damage p2, radius p3; p4 to p6: the same at every call).
        internal static void DamageVehicle(Vehicle p0, object p1, double p2, double p3, double p4, double p5, double p6)
        {
            Vector3 offset = p0.GetOffsetFromWorldCoords((Vector3)p1);
            Function.Call(Hash.SET_VEHICLE_DAMAGE, p0, offset.X, offset.Y, offset.Z, (float)p2, (float)p3, true);
        }

        internal static void eqp(Vehicle p0, Vector3 p1, double p2, double p3, double p4, double p5, double p6) { DamageVehicle(p0, p1, p2, p3, p4, p5, p6); }

        // Takes p1 off the engine, p2 off the body and p3 off the petrol tank of a vehicle.
        internal static void ery(Entity p0, int p1, int p2, int p3)
        {
            if (p0 is Vehicle v)
            {
                v.EngineHealth -= p1;
                v.BodyHealth -= p2;
                v.PetrolTankHealth -= p3;
            }
        }

        internal static void ApplyImpact(Entity p0, int p1, short p2, int p3) { ery(p0, p1, p2, p3); }

        // The riders fall off (ragdolled with p3) and are returned (p1, p2: the same at every call).
        internal static object ekf(Vehicle p0, object p1, WeaponHash p2, bool p3)
        {
            List<Entity> riders = new List<Entity>();
            foreach (Ped ped in p0.Occupants)
            {
                ped.Task.WarpOutOfVehicle(p0);
                if (p3)
                {
                    SetRagdoll(ped, 1000, 1000, TRagdollType.Normal, true, true, false);
                }
                riders.Add(ped);
            }
            return riders;
        }

        internal static void KnockOffOccupants(Vehicle p0, object p1, WeaponHash p2, bool p3) { ekf(p0, p1, p2, p3); }

        internal static void ero(Vehicle p0, bool p1, bool p2) { Function.Call(Hash.SET_VEHICLE_ENGINE_ON, p0, p1, p2, true); }

        // ---- explosions, decals ----

        // Explosion at p0 of type p1: damage scale p2, camera shake p3, heard p4, unseen p5, in
        // the name of the ped p6.
        internal static void AddExplosion(object p0, object p1, double p2, double p3, bool p4, bool p5, object p6)
        {
            Vector3 at = (Vector3)p0;
            if (p6 is Ped owner)
            {
                Function.Call(Hash.ADD_OWNED_EXPLOSION, owner, at.X, at.Y, at.Z, Convert.ToInt32(p1), (float)p2, p4, p5, (float)p3);
            }
            else
            {
                Function.Call(Hash.ADD_EXPLOSION, at.X, at.Y, at.Z, Convert.ToInt32(p1), (float)p2, p4, p5, (float)p3);
            }
        }

        internal static void elb(object p0, object p1, double p2, double p3, bool p4, bool p5, Entity p6) { AddExplosion(p0, p1, p2, p3, p4, p5, p6); }

        internal static void eir(Vector3 p0, object p1, double p2, double p3, double p4, double p5, double p6, double p7, double p8) { AddDecal(p0, (TDecalTypes)p1, p2, p3, p4, p5, p6, p7, p8); }

        // ---- camera ----

        internal static void ShakeCamera(int p0, double p1) { ApplyScaledSetting(p0, p1); }

        internal static void ShakeCamera(int p0, double p1, Vector3 p2) { TriggerImpact(p0, p1, p2); }
        internal static bool epn(int p0, double p1, Vector3 p2) { return TriggerImpact(p0, p1, p2); }

        internal static void epo(int p0, double p1) { ShakeCamera(p0, p1); }

        // ---- particle effects ----

        // Effects without an entity take world coordinates.
        internal static object dzr { get { return null; } }
        internal static object NoEntity { get { return null; } }
        internal static object EffectAsset { get { return null; } }

        // The position an effect takes for a world point: its offset from the entity the effect
        // sits on, the point itself without one.
        static Vector3 EffectPosition(object anchor, Vector3 world)
        {
            return anchor is Entity e ? e.GetOffsetFromWorldCoords(world) : world;
        }

        internal static Vector3 eqv(object p0) { return EffectPosition(dzr, (Vector3)p0); }
        internal static Vector3 Normalize(Vector3 p0) { return eqv(p0); }
        internal static object ToGroundPosition(Vector3 p0) { return EffectPosition(EffectAsset, p0); }
        internal static Vector3 NormalizeCoords(Vector3 p0) { return EffectPosition(PlayerPed, p0); }

        // p1 names the effect and p2 its asset in the calls below (the asset is the argument
        // that many effects share).
        static void UseAsset(object asset)
        {
            Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, (string)asset);
            Function.Call(Hash._USE_PARTICLE_FX_ASSET_NEXT_CALL, (string)asset);
        }

        // A one-off effect p1 of asset p2 at p3 (on the entity p0 if there is one), turned by p4,
        // of scale p5 (p6: the same at every call).
        internal static void StartParticle(object p0, object p1, object p2, Vector3 p3, Vector3 p4, double p5, double p6)
        {
            UseAsset(p2);
            if (p0 is Entity e)
            {
                Function.Call(Hash._START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, (string)p1, e, p3.X, p3.Y, p3.Z, p4.X, p4.Y, p4.Z, (float)p5, false, false, false);
            }
            else
            {
                Function.Call(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, (string)p1, p3.X, p3.Y, p3.Z, p4.X, p4.Y, p4.Z, (float)p5, false, false, false);
            }
        }

        // Looped effects the layer keeps, whichever part started them: stopped when their time is
        // up or their owner is gone, and grown from their start scale to their end scale over that
        // time.
        sealed class TimedEffect
        {
            internal Entity Owner;
            internal int Start;
            internal int Duration;
            internal double FromScale;
            internal double ToScale;
        }

        static readonly Dictionary<int, TimedEffect> timedEffects = new Dictionary<int, TimedEffect>();
        static int lastEffect = -1;

        // The most recently started looped effect, of any part (eqh reads it too), -1 for none this
        // frame.
        internal static int GetLastEffect() { return lastEffect; }

        // A looped effect p1 of asset p2 on the entity p0 (on the ped's bone of that id when it is
        // not -1) or at a world point, at p3 turned by p4, of scale p5 growing to p6 over p8 ms (-1: until stopped),
        // after which it stops, as it does once p9 is gone. Returns its handle, -1 if it did not
        // start. p7, p10 to p12: the same at every call.
        static int StartLoopedEffect(object p0, int bone, object p1, object p2, Vector3 p3, Vector3 p4, double p5, double p6, int p8, Entity p9)
        {
            UseAsset(p2);
            int handle;
            if (p0 is Ped ped && bone != -1)
            {
                handle = Function.Call<int>(Hash.START_PARTICLE_FX_LOOPED_ON_PED_BONE, (string)p1, ped, p3.X, p3.Y, p3.Z, p4.X, p4.Y, p4.Z, ped.GetBoneIndex((Bone)bone), (float)p5, false, false, false);
            }
            else if (p0 is Entity e)
            {
                handle = Function.Call<int>(Hash.START_PARTICLE_FX_LOOPED_ON_ENTITY, (string)p1, e, p3.X, p3.Y, p3.Z, p4.X, p4.Y, p4.Z, (float)p5, false, false, false);
            }
            else
            {
                handle = Function.Call<int>(Hash.START_PARTICLE_FX_LOOPED_AT_COORD, (string)p1, p3.X, p3.Y, p3.Z, p4.X, p4.Y, p4.Z, (float)p5, false, false, false, false);
            }
            if (handle == 0)
            {
                return -1;
            }
            lastEffect = handle;
            if (p8 > 0 || p9 != null)
            {
                timedEffects[handle] = new TimedEffect { Owner = p9, Start = Game.GameTime, Duration = p8, FromScale = p5, ToScale = p6 };
            }
            return handle;
        }

        internal static object StartLoopedParticle(object p0, object p1, object p2, Vector3 p3, Vector3 p4, double p5, double p6, bool p7, int p8, object p9, double p10, double p11, bool p12)
        {
            return StartLoopedEffect(p0, -1, p1, p2, p3, p4, p5, p6, p8, p9 as Entity);
        }

        internal static int StartParticleLoop(Prop p0, object p1, object p2, Vector3 p3, Vector3 p4, double p5, double p6, bool p7, int p8, Entity p9, double p10, double p11, bool p12)
        {
            return StartLoopedEffect(p0, -1, p1, p2, p3, p4, p5, p6, p8, p9);
        }

        internal static void StartParticleEffect(object p0, object p1, object p2, Vector3 p3, Vector3 p4, object p5, object p6, bool p7, int p8, object p9, double p10, double p11, bool p12)
        {
            StartLoopedEffect(p0, -1, p1, p2, p3, p4, Convert.ToDouble(p5), Convert.ToDouble(p6), p8, p9 as Entity);
        }

        internal static int SpawnTrackedEntity(object p0, object p1, object p2, object p3, Vector3 p4, double p5, double p6, bool p7, int p8, object p9, double p10, double p11, bool p12)
        {
            return StartLoopedEffect(p0, -1, p1, p2, (Vector3)p3, p4, p5, p6, p8, p9 as Entity);
        }

        internal static int StartEffectOnBone(object p0, int p1, object p2, object p3, Vector3 p4, Vector3 p5, double p6, double p7, int p8, object p9, double p10, double p11, bool p12)
        {
            return StartLoopedEffect(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9 as Entity);
        }

        // The effect p0 stops p2 ms from now, or once p1 is gone (p3 to p5: not read); a second
        // call moves the time on. Parts 2 and 4 keep their effects here too (StopEffectLater).
        internal static void StopParticleAfter(object p0, object p1, int p2, double p3, double p4, bool p5)
        {
            int handle = Convert.ToInt32(p0);
            if (handle == -1)
            {
                return;
            }
            TimedEffect effect;
            if (!timedEffects.TryGetValue(handle, out effect))
            {
                effect = new TimedEffect { FromScale = -1d, ToScale = -1d };
                timedEffects[handle] = effect;
            }
            effect.Owner = p1 as Entity;
            effect.Start = Game.GameTime;
            effect.Duration = p2;
        }

        internal static void RefreshEffect(int p0, object p1, int p2, double p3, double p4, bool p5) { StopParticleAfter(p0, p1, p2, p3, p4, p5); }

        // Per frame: effects whose time is up or whose owner is gone stop, and part 4 keeps its
        // sounds and its peds kept from ragdolling up to date (Part4Support.Update).
        internal static void ResetSceneA()
        {
            foreach (KeyValuePair<int, TimedEffect> pair in timedEffects.ToList())
            {
                TimedEffect effect = pair.Value;
                bool timeUp = effect.Duration > 0 && Game.GameTime - effect.Start >= effect.Duration;
                if (timeUp || (effect.Owner != null && !effect.Owner.Exists()))
                {
                    egm(pair.Key);
                }
            }
            Part4Support.Update();
        }

        // Per frame: the growing effects take their scale for this frame.
        internal static void ResetSceneB()
        {
            foreach (KeyValuePair<int, TimedEffect> pair in timedEffects)
            {
                TimedEffect effect = pair.Value;
                if (effect.Duration > 0 && effect.FromScale != effect.ToScale && effect.FromScale >= 0d)
                {
                    double progress = Math.Min(1d, (Game.GameTime - effect.Start) / (double)effect.Duration);
                    egg(pair.Key, effect.FromScale + (effect.ToScale - effect.FromScale) * progress);
                }
            }
        }

        // Per frame: a colour call only tints an effect started in the same frame.
        internal static void ResetSceneC() { lastEffect = -1; }

        internal static void egm(int p0)
        {
            Function.Call(Hash.STOP_PARTICLE_FX_LOOPED, p0, false);
            timedEffects.Remove(p0);
        }

        internal static void SetMode(int p0) { egm(p0); }

        internal static void egf(int p0, object p1, Vector3 p2)
        {
            Vector3 at = (Vector3)p1;
            Function.Call(Hash.SET_PARTICLE_FX_LOOPED_OFFSETS, p0, at.X, at.Y, at.Z, p2.X, p2.Y, p2.Z);
        }

        internal static void ApplyMotion(int p0, Vector3 p1, Vector3 p2) { egf(p0, p1, p2); }

        internal static void egg(int p0, double p1) { Function.Call(Hash.SET_PARTICLE_FX_LOOPED_SCALE, p0, (float)p1); }

        // Colour in 0..255 per channel.
        internal static void SetEffectColour(int p0, double p1, double p2, double p3)
        {
            Function.Call(Hash.SET_PARTICLE_FX_LOOPED_COLOUR, p0, (float)(p1 / 255d), (float)(p2 / 255d), (float)(p3 / 255d), false);
        }

        // ---- sounds: the mod's sound files, on an entity or at a position ----

        internal static void PlaySoundOnEntity(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { ekw(p0, p1, p2, p3, p4, p5, p6, p7); }
        internal static void PlaySoundAtPosition(object p0, Vector3 p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { ekw(p0, p1, p2, p3, p4, p5, p6, p7); }
        internal static void ShowPedMessage(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { ekw(p0, p1, p2, p3, p4, p5, p6, p7); }
        internal static void ShowFloatingText(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { ekw(p0, p1, p2, p3, p4, p5, p6, p7); }

        // The media player's volume; in the pause menu it pauses.
        internal static void SetVolume(object p0, double p1) { ((App.MediaPlayer)p0).SetVolume(p1); }

        internal static void PauseMenu()
        {
            if (Function.Call<bool>(Hash.IS_PAUSE_MENU_ACTIVE) && !App.MediaPlayer.HasNoInstance())
            {
                App.MediaPlayer.GetInstance().Pause2();
            }
        }

        // ---- text, sprites, markers and notices ----

        internal static void ShowSubtitle(object p0, int p1) { UI.ShowSubtitle((string)p0, p1); }

        internal static void ShowBanner(object p0, string p1, bool p2, string p3, bool p4, double p5, int p6, int p7, string p8, int p9) { ShowNotification(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9); }

        // Text at a world point (p1), moved by p2 on the screen: colour p3 (white when empty),
        // centred p4, shadow p5, scale p6, font p7, outline p8. Nothing when the point is off
        // the screen.
        internal static void DrawText(object p0, Vector3 p1, Vector2 p2, Color p3, bool p4, bool p5, double p6, int p7, bool p8)
        {
            OutputArgument x = new OutputArgument(), y = new OutputArgument();
            if (!Function.Call<bool>(Hash.GET_SCREEN_COORD_FROM_WORLD_COORD, p1.X, p1.Y, p1.Z, x, y))
            {
                return;
            }
            Color color = p3.IsEmpty ? Color.White : p3;
            Function.Call(Hash.SET_TEXT_FONT, p7);
            Function.Call(Hash.SET_TEXT_SCALE, 0f, (float)p6);
            Function.Call(Hash.SET_TEXT_COLOUR, (int)color.R, (int)color.G, (int)color.B, (int)color.A);
            Function.Call(Hash.SET_TEXT_CENTRE, p4);
            if (p5) Function.Call(Hash.SET_TEXT_DROPSHADOW, 0, 0, 0, 0, 255);
            if (p8) Function.Call(Hash.SET_TEXT_OUTLINE);
            Function.Call(Hash._SET_TEXT_ENTRY, "STRING");
            Function.Call(Hash._ADD_TEXT_COMPONENT_STRING, (string)p0);
            Function.Call(Hash._DRAW_TEXT, x.GetResult<float>() + p2.X, y.GetResult<float>() + p2.Y);
        }

        internal static void DrawSprite(string p0, Vector2 p1, object p2, double p3, Color p4, int p5, int p6, int p7, double p8, Vector2 p9)
        {
            ejc(p0, p1, (Vector2)p2, p3, p4, (short)p5, (short)p6, (short)p7, p8, p9);
        }

        // Moves the colour p1 the fraction p2 of the way to p0, alpha included.
        internal static void BlendColor(Color p0, ref Color p1, double p2)
        {
            Color c = p1;
            Func<int, int, int> step = (from, to) => (int)Math.Round(from + (to - from) * p2);
            p1 = Color.FromArgb(step(c.A, p0.A), step(c.R, p0.R), step(c.G, p0.G), step(c.B, p0.B));
        }

        // A marker p2 of colour p3..p6 (r, g, b, a) p1 above the entity.
        internal static void DrawMarkerAbove(Entity p0, double p1, object p2, int p3, int p4, int p5, int p6)
        {
            World.DrawMarker((MarkerType)p2, p0.Position + Vector3.WorldUp * (float)p1, Vector3.Zero, Vector3.Zero, new Vector3(0.3f, 0.3f, 0.3f), Color.FromArgb(p6, p3, p4, p5));
        }

        // ---- log and errors ----

        // A line in the mod's log file: p1 appends (else starts the file again), p2 stamps the
        // time, p4 comes first; p3, p5: the same at every call.
        internal static void WriteLog(object p0, bool p1, bool p2, bool p3, string p4, int p5)
        {
            string line = (p2 ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") : "") + p4 + Convert.ToString(p0) + Environment.NewLine;
            Directory.CreateDirectory(GetScriptName());
            string file = GetScriptName() + eds() + ".log";
            if (p1) File.AppendAllText(file, line); else File.WriteAllText(file, line);
        }

        internal static void emr(object p0, bool p1, bool p2, bool p3, string p4, int p5) { WriteLog(p0, p1, p2, p3, p4, p5); }

        internal static object DescribeException(Exception p0) { return p0.ToString(); }

        // The message of an exception, any other value as it is.
        internal static object ResolveObject(object p0) { return p0 is Exception e ? e.Message : p0; }

        // ---- lists ----

        internal static int GetCount(object p0) { return ((System.Collections.ICollection)p0).Count; }

        // The force entries (entities thrown) each tick: one that touches another entity reports
        // an impact and pushes it with its strength, which then drops by its decay; an entry ends
        // once its entity is gone or farther than its range from its thrower.
        internal static void UpdateBlips(List<ForceEntry> p0)
        {
            for (int i = p0.Count - 1; i >= 0; i--)
            {
                ForceEntry entry = p0[i];
                Entity thrown = entry.Entity;
                if (!IsThere(thrown) || (IsThere(entry.Thrower) && thrown.Position.DistanceTo(entry.Thrower.Position) > entry.Range))
                {
                    entry.IsFinished = true;
                    p0.RemoveAt(i);
                    continue;
                }
                foreach (Entity other in World.GetNearbyEntities(thrown.Position, 10f))
                {
                    if (!AreEqual(other, thrown) && !AreEqual(other, entry.Thrower) && thrown.IsTouching(other))
                    {
                        entry.HasImpact = true;
                        other.ApplyForce(Vector3.Normalize(thrown.Velocity) * (float)entry.Strength);
                        entry.Strength = Math.Max(0d, entry.Strength - entry.Decay);
                    }
                }
            }
        }
    }
}
