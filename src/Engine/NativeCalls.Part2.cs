using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic.CompilerServices;

namespace Engine
{
    // The helpers src/App calls (part 2): entity tests, vectors, animations, attachment, ragdoll,
    // particles, sounds and messages. Many exist under several names at their call sites; each
    // name is kept and points at the one body it shares with the others.
    internal static partial class NativeCalls
    {
        // ---- vectors (headings and rotations in degrees) ----

        // The direction the camera looks along; with p0 a scripted camera that renders is used.
        internal static Vector3 GetCameraDirection(bool p0)
        {
            return p0 && World.RenderingCamera != null ? World.RenderingCamera.Direction : GameplayCamera.Direction;
        }

        // A spawn point p0 units from the player, p1 units up: behind the camera with p2, so what
        // is made there is out of sight, else in front of it.
        internal static Vector3 GetPositionAroundPlayer(double p0, double p1, bool p2)
        {
            Vector3 direction = GameplayCamera.Direction;
            direction.Z = 0f;
            direction = Vector3.Normalize(direction) * (float)(p2 ? -p0 : p0);
            return Game.Player.Character.Position + direction + Vector3.WorldUp * (float)p1;
        }

        internal static Vector3 HeadingToDirection(double p0) { return DirectionFromHeading(p0); }

        internal static Vector3 ecm(double p0) { return DirectionFromHeading(p0); }

        // Rotation to the direction it faces, and back (p1: the roll).
        internal static Vector3 eck(Vector3 p0) { return RotationToDirection(p0); }

        internal static Vector3 ecn(object p0, double p1) { return DirectionToRotation((Vector3)p0, p1); }

        internal static Vector3 eic(double p0, double p1, bool p2) { return GetPositionAroundPlayer(p0, p1, p2); }

        // World position of the bone with index p1 of entity p0.
        internal static Vector3 ene(object p0, int p1)
        {
            return Function.Call<Vector3>(Hash.GET_WORLD_POSITION_OF_ENTITY_BONE, (Entity)p0, p1);
        }

        internal static Vector3 epj() { return GameplayCamera.Position; }

        // Heading of a direction.
        internal static double ecl(Vector3 p0) { return MeasureVector(p0); }

        // ---- the world's entities ----

        internal static List<Entity> GetWorldEntities() { return World.GetAllEntities().ToList(); }

        internal static IEnumerable<Entity> edh() { return World.GetAllPeds(); }

        internal static IEnumerable<Ped> GetOccupants(Vehicle p0) { return p0.Occupants; }

        internal static IEnumerable<Ped> eke(Vehicle p0) { return GetOccupants(p0); }

        internal static bool HasOccupants(Vehicle p0) { return p0.Occupants.Length > 0; }

        // p1 is an entity handle.
        internal static bool ContainsHandle(List<Ped> p0, object p1) { return ListContainsHandle(p0, Conversions.ToInteger(p1)); }

        // A list of entities or of handles holds the handle p1.
        internal static bool ListContainsHandle(object p0, int p1)
        {
            foreach (object item in (IEnumerable)p0)
            {
                if ((item is Entity entity && entity.Handle == p1) || (item is int handle && handle == p1))
                {
                    return true;
                }
            }
            return false;
        }

        internal static bool emx(List<Entity> p0, object p1) { return ListContainsHandle(p0, Conversions.ToInteger(p1)); }

        // Sorted by distance to p1, nearest first, or farthest first without p2.
        internal static void SortEntitiesByDistance(ref List<Entity> p0, Vector3 p1, bool p2)
        {
            p0 = p2 ? p0.OrderBy(e => e.Position.DistanceTo(p1)).ToList() : p0.OrderByDescending(e => e.Position.DistanceTo(p1)).ToList();
        }

        // p1 is a position or an entity.
        internal static void SortPedsByDistance(ref List<Ped> p0, object p1, bool p2)
        {
            Vector3 origin = p1 is Entity entity ? entity.Position : (Vector3)p1;
            p0 = p2 ? p0.OrderBy(p => p.Position.DistanceTo(origin)).ToList() : p0.OrderByDescending(p => p.Position.DistanceTo(origin)).ToList();
        }

        internal static void elt(ref List<Entity> p0, object p1, bool p2)
        {
            SortEntitiesByDistance(ref p0, p1 is Entity entity ? entity.Position : (Vector3)p1, p2);
        }

        // ---- entity tests ----

        internal static bool Exists(object p0) { return Entity.Exists(p0 as Entity); }

        internal static bool EntityExists(object p0) { return Exists(p0); }

        internal static bool ecz(object p0) { return Exists(p0); }

        // Both are the same entity; nothing matches null.
        internal static bool eqb(object p0, object p1)
        {
            return p0 is Entity first && p1 is Entity second && first.Handle == second.Handle;
        }

        internal static bool EntitiesMatch(object p0, object p1) { return eqb(p0, p1); }

        internal static bool IsSamePed(object p0, object p1) { return eqb(p0, p1); }

        // An existing ped, vehicle or prop.
        internal static bool edb(object p0) { return Exists(p0) && p0 is Ped; }

        internal static bool edc(object p0) { return Exists(p0) && p0 is Vehicle; }

        internal static bool edd(object p0) { return Exists(p0) && p0 is Prop; }

        internal static bool IsPed(object p0) { return edb(p0); }

        internal static bool IsEntityPed(object p0) { return edb(p0); }

        internal static bool IsVehicle(object p0) { return edc(p0); }

        internal static bool IsEntityVehicle(object p0) { return edc(p0); }

        // A ragdolling ped.
        internal static bool ecg(object p0) { return edb(p0) && Function.Call<bool>(Hash.IS_PED_RAGDOLL, (Ped)p0); }

        // A ped sitting in a vehicle.
        internal static bool elh(object p0) { return edb(p0) && ((Ped)p0).IsInVehicle(); }

        // A police ped (ped types 6 cop and 27 swat).
        internal static bool ehu(Entity p0)
        {
            if (!edb(p0))
            {
                return false;
            }
            int type = Function.Call<int>(Hash.GET_PED_TYPE, p0);
            return type == 6 || type == 27;
        }

        internal static bool IsPositionFrozen(object p0) { return Function.Call<bool>(Hash.IS_ENTITY_STATIC, (Entity)p0); }

        // p1 within 50 units of the entity p0.
        internal static bool IsNearby(object p0, Ped p1)
        {
            return Exists(p0) && Exists(p1) && ((Entity)p0).Position.DistanceTo(p1.Position) < 50f;
        }

        // p0 has a clear line of sight to p1 (p2 is the native's trace flags).
        internal static bool epv(Ped p0, object p1, int p2)
        {
            return Function.Call<bool>(Hash.HAS_ENTITY_CLEAR_LOS_TO_ENTITY, p0, (Entity)p1, p2);
        }

        // The two peds dislike or hate each other (relationship 4 or 5).
        internal static bool epw(object p0, object p1)
        {
            int relationship = Function.Call<int>(Hash.GET_RELATIONSHIP_BETWEEN_PEDS, (Ped)p0, (Ped)p1);
            return relationship == 4 || relationship == 5;
        }

        // Something of the kinds p2 lies within p1 units below the entity (p3: the probe's
        // radius): it stands on the ground or is about to land.
        internal static bool eli(object p0, double p1, object p2, double p3) { return ProbeGround((Entity)p0, p1, p2, p3); }

        internal static bool HasObstacle(object p0, double p1, object p2, double p3) { return eli(p0, p1, p2, p3); }

        internal static bool HasObstacleAround(Ped p0, double p1, object p2, double p3) { return eli(p0, p1, p2, p3); }

        // ---- keys ----

        internal static bool IsKeyPressed(Keys p0) { return Game.IsKeyPressed(p0); }

        private static readonly HashSet<Keys> keysDownAtLastCheck = new HashSet<Keys>();

        // Down now and not at the previous call for that key.
        internal static bool IsKeyJustPressed(Keys p0)
        {
            if (!IsKeyPressed(p0))
            {
                keysDownAtLastCheck.Remove(p0);
                return false;
            }
            return keysDownAtLastCheck.Add(p0);
        }

        // Waits up to ten seconds for a key to go down (p1 is shown meanwhile) and answers it, or
        // p0 when none does.
        internal static object ebs(Keys p0, string p1, string p2, bool p3, object p4)
        {
            UI.ShowSubtitle(p1, 10000);
            DateTime end = DateTime.Now.AddSeconds(10d);
            while (DateTime.Now < end)
            {
                foreach (Keys key in Enum.GetValues(typeof(Keys)))
                {
                    if (key != Keys.None && (key & Keys.Modifiers) == 0 && IsKeyPressed(key))
                    {
                        return key;
                    }
                }
                Script.Wait(0);
            }
            return p0;
        }

        // ---- animations: (ped, dictionary, name, ...), as part 4 plays and checks them ----

        // Playing, and with p3 below 1 also not yet past that phase.
        internal static bool IsPlayingAnim(object p0, object p1, object p2, double p3) { return IsAnimPlaying(p0, p1, p2, p3); }

        internal static bool IsPlayingAnimation(object p0, object p1, object p2, double p3) { return IsAnimPlaying(p0, p1, p2, p3); }

        internal static bool HasAnimReached(object p0, object p1, object p2, double p3) { return IsAnimPlaying(p0, p1, p2, p3); }

        internal static bool efc(object p0, object p1, object p2, double p3) { return IsAnimPlaying(p0, p1, p2, p3); }

        // Asks for the dictionary; with p1 waits up to a second for it.
        internal static void RequestAnimationDictionary(object p0, bool p1, bool p2)
        {
            Function.Call(Hash.REQUEST_ANIM_DICT, (string)p0);
            DateTime end = DateTime.Now.AddSeconds(1d);
            while (p1 && !Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, (string)p0) && DateTime.Now < end)
            {
                Script.Wait(0);
            }
        }

        // (ped, dictionary, name, blend-in speed, flags, keep position, rate, start phase, -).
        internal static void PlayAnim(object p0, object p1, object p2, object p3, object p4, bool p5, double p6, double p7, bool p8)
        {
            PlayEntityAnim(p0, p1, p2, Conversions.ToDouble(p3), p4, p5, p6, p7, p8);
        }

        internal static void PlayAnimation(object p0, object p1, object p2, object p3, object p4, bool p5, double p6, double p7, bool p8) { PlayAnim(p0, p1, p2, p3, p4, p5, p6, p7, p8); }

        internal static void eeo(object p0, object p1, object p2, double p3, object p4, bool p5, double p6, double p7, bool p8) { PlayEntityAnim(p0, p1, p2, p3, p4, p5, p6, p7, p8); }

        // p3 is the blend-out speed.
        internal static void StopAnim(object p0, object p1, object p2, double p3) { StopEntityAnim(p0, p1, p2, p3); }

        internal static void StopAnimation(object p0, object p1, object p2, double p3) { StopEntityAnim(p0, p1, p2, p3); }

        internal static void eef(object p0, object p1, object p2, double p3) { StopEntityAnim(p0, p1, p2, p3); }

        // Its only call site passes a ped and an animation.
        internal static void ShowNotification(object p0, object p1, object p2, double p3) { StopEntityAnim(p0, p1, p2, p3); }

        internal static void SetAnimSpeed(object p0, object p1, object p2, object p3) { SetAnimationSpeed(p0, p1, p2, Conversions.ToDouble(p3)); }

        internal static void efj(object p0, object p1, object p2, object p3) { SetAnimationSpeed(p0, p1, p2, Conversions.ToDouble(p3)); }

        // The animation's phase (0..1).
        internal static void efh(object p0, object p1, object p2, double p3) { SetAnimTime(p0, p1, p2, p3); }

        internal static void efk(object p0, object p1, object p2, double p3) { SetAnimTime(p0, p1, p2, p3); }

        // ---- attachment and collision ----

        // Attaches p0 to the bone index p3 of p1 at offset p4 and rotation p5 (p2: vertex index).
        internal static void AttachEntityToEntity(object p0, object p1, int p2, object p3, object p4, object p5, bool p6, bool p7, bool p8, bool p9, bool p10)
        {
            Vector3 offset = (Vector3)p4, rotation = (Vector3)p5;
            Function.Call(Hash.ATTACH_ENTITY_TO_ENTITY, (Entity)p0, (Entity)p1, Conversions.ToInteger(p3), offset.X, offset.Y, offset.Z, rotation.X, rotation.Y, rotation.Z, p6, p7, p8, p9, p2, p10);
        }

        internal static void ehm(object p0, object p1, int p2, object p3, object p4, Vector3 p5, bool p6, bool p7, bool p8, bool p9, bool p10) { AttachEntityToEntity(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10); }

        // Attaches p1 to the bone index p2 of p0 (the prop to a ped's head, say).
        internal static void AttachToBone(object p0, object p1, object p2, int p3, Vector3 p4, Vector3 p5, bool p6, bool p7, bool p8, bool p9, bool p10)
        {
            AttachEntityToEntity(p1, p0, p3, p2, p4, p5, p6, p7, p8, p9, p10);
        }

        // Physical attachment of p0 to p1 (bones p2 and p3, offsets p4 and p5, rotation p6,
        // fixed rotation p7, break force p8).
        internal static void ehn(object p0, object p1, int p2, int p3, Vector3 p4, Vector3 p5, Vector3 p6, bool p7, double p8, bool p9, bool p10, bool p11, int p12)
        {
            AttachEntityPhysically((Entity)p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12);
        }

        // Turns the entity's collision on or off (p2: keep its physics meanwhile).
        internal static void ehd(object p0, bool p1, bool p2) { SetCollision(p0, p1, p2); }

        internal static void SetPedFlags(object p0, bool p1, bool p2) { ehd(p0, p1, p2); }

        // p0 and p1 stop colliding with each other (p2 as the native's third argument).
        internal static void SetNoCollision(object p0, object p1, object p2)
        {
            Function.Call(Hash.SET_ENTITY_NO_COLLISION_ENTITY, (Entity)p0, (Entity)p1, Conversions.ToBoolean(p2));
        }

        internal static void eql(object p0, object p1, bool p2) { SetNoCollision(p0, p1, p2); }

        // ---- ragdoll, damage and tasks ----

        // (ped, minimum ms, maximum ms, ragdoll type, and the native's three flags).
        internal static void SetPedToRagdoll(object p0, int p1, int p2, object p3, bool p4, bool p5, bool p6)
        {
            if (edb(p0))
            {
                Function.Call(Hash.SET_PED_TO_RAGDOLL, (Ped)p0, p1, p2, Conversions.ToInteger(p3), p4, p5, p6);
            }
        }

        internal static void SetToRagdoll(object p0, int p1, int p2, object p3, bool p4, bool p5, bool p6) { SetPedToRagdoll(p0, p1, p2, p3, p4, p5, p6); }

        internal static void ecy(object p0, int p1, int p2, object p3, bool p4, bool p5, bool p6) { SetPedToRagdoll(p0, p1, p2, p3, p4, p5, p6); }

        // p1 points of damage to the ped, credited to p2 (p3: through armour).
        internal static void erq(Ped p0, int p1, object p2, bool p3)
        {
            Function.Call(Hash.APPLY_DAMAGE_TO_PED, p0, p1, p3);
        }

        // How hard a ped is to hurt: 1, less its armour's share (0..100 armour gives 1..0.5).
        internal static double elw(Ped p0) { return 1d - Math.Min(100, Math.Max(0, p0.Armor)) / 200d; }

        // How far a thrown entity flies for its weight: props fly far, vehicles by their size.
        internal static double ejo(object p0)
        {
            if (edc(p0))
            {
                return 1d / Math.Max(1d, ((Entity)p0).Model.GetDimensions().Length() / 2d);
            }
            return edd(p0) ? 2d : 1d;
        }

        internal static void eky(object p0, object p1) { Function.Call(Hash.PLAY_PAIN, (Ped)p0, Conversions.ToInteger(p1), 0f, 0); }

        internal static void ApplyDamagePack(object p0, object p1, double p2, double p3)
        {
            Function.Call(Hash.APPLY_PED_DAMAGE_PACK, (Ped)p0, (string)p1, (float)p2, (float)p3);
        }

        // (ped, drawable slot, drawable, texture, palette).
        internal static void SetComponentVariation(object p0, object p1, object p2, object p3, int p4)
        {
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, (Ped)p0, Conversions.ToInteger(p1), Conversions.ToInteger(p2), Conversions.ToInteger(p3), p4);
        }

        // The ped's combat: accuracy p1, keeps its task p2, ignores events p3, armour p4 (p5 and
        // p6 keep the game's values at -1 and true).
        internal static void ApplyCombatSettings(object p0, double p1, bool p2, bool p3, int p4, double p5, bool p6)
        {
            Ped ped = (Ped)p0;
            ped.Accuracy = (int)p1;
            ped.AlwaysKeepTask = p2;
            ped.BlockPermanentEvents = p3;
            ped.Armor = p4;
        }

        // p1 is a blend-out speed the game uses for the ped's running animation.
        internal static void ClearTasks(object p0, double p1)
        {
            if (edb(p0))
            {
                ((Ped)p0).Task.ClearAll();
            }
        }

        internal static void epx(object p0) { ClearTasks(p0, 8d); }

        internal static void TaskLookAtEntity(object p0, object p1, int p2)
        {
            Function.Call(Hash.TASK_LOOK_AT_ENTITY, (Ped)p0, (Entity)p1, p2, 2048, 3);
        }

        internal static void SetMissionEntity(object p0, bool p1, bool p2) { Function.Call(Hash.SET_ENTITY_AS_MISSION_ENTITY, (Entity)p0, p1, p2); }

        // Kept by the mod: the game does not clean the entity up by itself.
        internal static void eim(object p0) { SetMissionEntity(p0, true, true); }

        // A ped that ignores what happens around it, so it stays in its pose.
        internal static void eej(object p0) { ((Ped)p0).BlockPermanentEvents = true; }

        internal static void erh(object p0, double p1) { Function.Call(Hash.SET_ENTITY_MAX_SPEED, (Entity)p0, (float)p1); }

        internal static void ecb(object p0, int p1) { Function.Call(Hash.SET_ENTITY_LOD_DIST, (Entity)p0, p1); }

        // Sets the entity's rotation (p2: the rotation order).
        internal static void epf(object p0, Vector3 p1, int p2, bool p3)
        {
            Function.Call(Hash.SET_ENTITY_ROTATION, (Entity)p0, p1.X, p1.Y, p1.Z, p2, p3);
        }

        // Bone index of the bone id p1 of a ped, and of a named bone of any entity.
        internal static int eaz(object p0, int p1) { return Function.Call<int>(Hash.GET_PED_BONE_INDEX, (Ped)p0, p1); }

        internal static int eng(object p0, object p1) { return Function.Call<int>(Hash.GET_ENTITY_BONE_INDEX_BY_NAME, (Entity)p0, (string)p1); }

        // ---- entities removed later ----

        private static readonly List<KeyValuePair<DateTime, Entity>> pendingRemovals = new List<KeyValuePair<DateTime, Entity>>();

        // The entity goes p1 ms from now: deleted with p2, else handed back to the game, which
        // removes it when it is out of sight. Removals that are due run on each call.
        internal static void enl(object p0, int p1, bool p2)
        {
            for (int index = pendingRemovals.Count - 1; index >= 0; index--)
            {
                if (pendingRemovals[index].Key <= DateTime.Now)
                {
                    Entity due = pendingRemovals[index].Value;
                    pendingRemovals.RemoveAt(index);
                    if (Exists(due) && due.IsPersistent)
                    {
                        due.Delete();
                    }
                    else if (Exists(due))
                    {
                        due.MarkAsNoLongerNeeded();
                    }
                }
            }
            if (Exists(p0))
            {
                ((Entity)p0).IsPersistent = p2;
                pendingRemovals.Add(new KeyValuePair<DateTime, Entity>(DateTime.Now.AddMilliseconds(p1), (Entity)p0));
            }
        }

        internal static void ConfigureProp(object p0, int p1, bool p2) { enl(p0, p1, p2); }

        // ---- particle effects: (entity, [bone,] asset, effect, offset, rotation, scale, ...) ----

        private static void UseEffectAsset(object asset)
        {
            Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, (string)asset);
            Function.Call(Hash._USE_PARTICLE_FX_ASSET_NEXT_CALL, (string)asset);
        }

        // A one-shot effect on the bone p1 of the ped p0.
        internal static void StartParticleOnBone(object p0, int p1, object p2, object p3, Vector3 p4, Vector3 p5, double p6, double p7)
        {
            UseEffectAsset(p2);
            Function.Call(Hash.START_PARTICLE_FX_NON_LOOPED_ON_PED_BONE, (string)p3, (Ped)p0, p4.X, p4.Y, p4.Z, p5.X, p5.Y, p5.Z, p1, (float)p6, false, false, false);
        }

        internal static void egb(object p0, int p1, object p2, object p3, Vector3 p4, Vector3 p5, double p6, double p7) { StartParticleOnBone(p0, p1, p2, p3, p4, p5, p6, p7); }

        internal static void StartParticleFxOnBone(object p0, int p1, object p2, object p3, object p4, Vector3 p5, double p6, double p7) { StartParticleOnBone(p0, p1, p2, p3, (Vector3)p4, p5, p6, p7); }

        // A looped effect on the bone p1 of the ped p0; answers its handle, which eqg stops. It is
        // the last looped effect (eqh) until the next.
        internal static object StartParticleOnBone(object p0, int p1, object p2, object p3, Vector3 p4, Vector3 p5, double p6, double p7, int p8, object p9, double p10, double p11, bool p12)
        {
            UseEffectAsset(p2);
            int handle = Function.Call<int>(Hash.START_PARTICLE_FX_LOOPED_ON_PED_BONE, (string)p3, (Ped)p0, p4.X, p4.Y, p4.Z, p5.X, p5.Y, p5.Z, p1, (float)p6, false, false, false);
            lastEffect = handle;
            if (p8 > 0)
            {
                eqg(handle, p9, p8);
            }
            return handle;
        }

        internal static object egc(object p0, int p1, object p2, object p3, Vector3 p4, Vector3 p5, double p6, double p7, int p8, object p9, double p10, double p11, bool p12) { return StartParticleOnBone(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12); }

        internal static object egc(object p0, int p1, object p2, object p3, Vector3 p4, Vector3 p5, double p6, int p7) { return StartParticleOnBone(p0, p1, p2, p3, p4, p5, p6, 1d, p7, null, -1d, -1d, true); }

        // A one-shot effect on the entity p0 at offset p3, or at the position p3 when p0 is no
        // entity.
        internal static void efv(object p0, object p1, object p2, object p3, Vector3 p4, double p5, double p6)
        {
            UseEffectAsset(p1);
            Vector3 at = (Vector3)p3;
            if (Exists(p0))
            {
                Function.Call(Hash._START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, (string)p2, (Entity)p0, at.X, at.Y, at.Z, p4.X, p4.Y, p4.Z, (float)p5, false, false, false);
            }
            else
            {
                Function.Call(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, (string)p2, at.X, at.Y, at.Z, p4.X, p4.Y, p4.Z, (float)p5, false, false, false);
            }
        }

        internal static void AttachProp(object p0, object p1, object p2, Vector3 p3, Vector3 p4, double p5, double p6) { efv(p0, p1, p2, p3, p4, p5, p6); }

        // A looped effect on the entity p0 at offset p3 (at the position p3 without an entity),
        // stopped after p8 ms when p8 is positive; answers its handle, the last looped effect (eqh)
        // until the next.
        internal static int efw(object p0, object p1, object p2, object p3, Vector3 p4, double p5, double p6, bool p7, int p8, object p9, double p10, double p11, bool p12)
        {
            UseEffectAsset(p1);
            Vector3 at = (Vector3)p3;
            int handle = Exists(p0)
                ? Function.Call<int>(Hash.START_PARTICLE_FX_LOOPED_ON_ENTITY, (string)p2, (Entity)p0, at.X, at.Y, at.Z, p4.X, p4.Y, p4.Z, (float)p5, false, false, false)
                : Function.Call<int>(Hash.START_PARTICLE_FX_LOOPED_AT_COORD, (string)p2, at.X, at.Y, at.Z, p4.X, p4.Y, p4.Z, (float)p5, false, false, false, false);
            lastEffect = handle;
            if (p8 > 0)
            {
                eqg(handle, p9, p8);
            }
            return handle;
        }

        // The looped effect p0 stops p2 ms from now, or once the entity p1 is gone.
        internal static void eqg(object p0, object p1, int p2) { RemoveAfter(p0, p1, p2, -1d, -1d, true); }

        internal static void eqg(object p0, object p1, int p2, double p3, double p4, bool p5) { RemoveAfter(p0, p1, p2, p3, p4, p5); }

        // Force p1 on the entity p0 for p2 ms through the bone p3 (an EffectRequest does it).
        internal static EffectRequest ece(object p0, object p1, int p2, Bone p3, string p4)
        {
            return new EffectRequest((Entity)p0, (Vector3)p1, (short)p2, p3, p4);
        }

        // ---- sounds ----

        // A sound of the game from the entity (p0: sound id, -1 for a new one; p3: its set).
        internal static void PlaySoundFromEntity(int p0, object p1, object p2, string p3)
        {
            Function.Call(Hash.PLAY_SOUND_FROM_ENTITY, p0, (string)p1, (Entity)p2, p3, false, 0);
        }

        internal static void efp(int p0, object p1, object p2, object p3) { PlaySoundFromEntity(p0, p1, p2, (string)p3); }

        internal static void PlayAmbientSpeech(int p0, object p1, object p2, string p3) { PlaySoundFromEntity(p0, p1, p2, p3); }

        // A sound file of the mod (a path, relative to the mod's folder when not rooted) through
        // the media player the sound helpers share, at the rate p1.
        internal static void PlaySound(object p0, double p1)
        {
            string path = Conversions.ToString(p0);
            if (!System.IO.Path.IsPathRooted(path))
            {
                path = eas() + path;
            }
            if (App.MediaPlayer.HasNoInstance())
            {
                App.MediaPlayer.instance = new App.MediaPlayer();
            }
            App.MediaPlayer player = App.MediaPlayer.GetInstance();
            player.Load(path);
            player.SetPlaybackRate(p1);
            player.Play(true);
        }

        // A sound file from an entity, fading with the distance (ekw plays it).
        internal static void PlaySound(object p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { ekw(p0, p1, p2, p3, p4, p5, p6, p7); }

        internal static void PlaySoundFromEntity(string p0, object p1, bool p2, double p3, double p4, bool p5, bool p6, double p7) { ekw(p0, p1, p2, p3, p4, p5, p6, p7); }

        // ---- messages ----

        // A line for the log of the host (trace output).
        internal static void Log(object p0, bool p1, bool p2, bool p3, string p4, int p5)
        {
            Trace.WriteLine(Conversions.ToString(p0));
        }

        internal static void edx(object p0, bool p1, bool p2, bool p3, string p4, int p5) { Log(p0, p1, p2, p3, p4, p5); }

        internal static void PlaySound(object p0, bool p1, bool p2, bool p3, string p4, int p5) { Log(p0, p1, p2, p3, p4, p5); }

        internal static void ShowNotification(object p0, int p1) { UI.Notify(Conversions.ToString(p0)); }

        // A notification of text p0 under the title p1; with p2 the player is asked for a text
        // meanwhile (kept in PromptAnswer), and the answer is whether one was given. The other
        // arguments style the panel the game draws for it.
        internal static object ShowPrompt(object p0, string p1, bool p2, string p3, bool p4, double p5, int p6, int p7, object p8, int p9)
        {
            string title = Conversions.ToString(p1);
            UI.Notify(title.Length > 0 ? title + "~n~" + Conversions.ToString(p0) : Conversions.ToString(p0));
            if (!p2)
            {
                return true;
            }
            PromptAnswer = Game.GetUserInput(p7).Trim();
            return PromptAnswer.Length > 0;
        }

        // The text the player gave at the last prompt that asked for one.
        internal static string PromptAnswer = "";

        internal static void DisplayText(object p0, string p1, bool p2, string p3, bool p4, double p5, int p6, int p7, object p8, int p9) { ShowPrompt(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9); }

        internal static void ebn(object p0, string p1, bool p2, object p3, bool p4, double p5, int p6, int p7, object p8, int p9) { ShowPrompt(p0, p1, p2, (string)p3, p4, p5, p6, p7, p8, p9); }

        internal static void ShowNotification(object p0, object p1, bool p2, object p3, bool p4, double p5, int p6, int p7, object p8, int p9) { ShowPrompt(p0, (string)p1, p2, (string)p3, p4, p5, p6, p7, p8, p9); }

        // Captions of the settings sheets are shown as they are given.
        internal static object Translate(string p0) { return p0; }

        internal static object eta(object p0) { return Conversions.ToString(p0); }

        // The random numbers the App classes share.
        private static readonly Random sharedRandom = new Random();

        internal static object ejy() { return sharedRandom; }
    }
}
