// Stand-in for the game's script API (not the real one): native handlers for entities, peds,
// players and vehicles. Each is a static method marked [Native(...)]; see Native.cs.
using System.Globalization;
using GTA.Math;

namespace GTA.Native
{
    internal static partial class StandInNatives
    {
        // ---- argument helpers ----
        static InputArgument At(InputArgument[] a, int i) => i < a.Length && a[i] != null ? a[i] : new InputArgument(null);
        static int I(InputArgument[] a, int i) => At(a, i).AsInt();
        static float F(InputArgument[] a, int i) => At(a, i).AsFloat();
        static bool B(InputArgument[] a, int i) => At(a, i).AsBool();
        static string S(InputArgument[] a, int i) => At(a, i).AsString();
        static Entity E(InputArgument[] a, int i) => At(a, i).AsEntity();
        static Ped P(InputArgument[] a, int i) => At(a, i).AsPed();
        static Vehicle Veh(InputArgument[] a, int i) => At(a, i).AsVehicle();
        static Vector3 V3(InputArgument[] a, int i) => new Vector3(F(a, i), F(a, i + 1), F(a, i + 2));
        static string Fmt(float f) => f.ToString("0.00", CultureInfo.InvariantCulture);

        // ---- existence and transform ----
        [Native(Hash.DOES_ENTITY_EXIST)] static object DoesEntityExist(InputArgument[] a) => Entity.Exists(E(a, 0));
        [Native(Hash.DELETE_ENTITY)] static object DeleteEntity(InputArgument[] a) { E(a, 0)?.Delete(); return null; }
        [Native(Hash.SET_ENTITY_COORDS)]
        [Native(Hash.SET_ENTITY_COORDS_NO_OFFSET)]
        static object SetEntityCoords(InputArgument[] a) { var e = E(a, 0); if (e != null) e.Position = V3(a, 1); return null; }
        [Native(Hash.GET_ENTITY_COORDS)] static object GetEntityCoords(InputArgument[] a) => E(a, 0)?.Position ?? Vector3.Zero;
        [Native(Hash.SET_ENTITY_VELOCITY)] static object SetEntityVelocity(InputArgument[] a) { var e = E(a, 0); if (e != null) e.Velocity = V3(a, 1); return null; }
        [Native(Hash.GET_ENTITY_VELOCITY)] static object GetEntityVelocity(InputArgument[] a) => E(a, 0)?.Velocity ?? Vector3.Zero;
        [Native(Hash.GET_ENTITY_SPEED)] static object GetEntitySpeed(InputArgument[] a) => (float)(E(a, 0)?.Velocity.Length() ?? 0);
        [Native(Hash.SET_ENTITY_ROTATION)] static object SetEntityRotation(InputArgument[] a) { var e = E(a, 0); if (e != null) e.Rotation = V3(a, 1); return null; }
        [Native(Hash.GET_ENTITY_ROTATION)] static object GetEntityRotation(InputArgument[] a) => E(a, 0)?.Rotation ?? Vector3.Zero;
        [Native(Hash.SET_ENTITY_HEADING)] static object SetEntityHeading(InputArgument[] a) { var e = E(a, 0); if (e != null) e.Heading = F(a, 1); return null; }
        [Native(Hash.GET_ENTITY_HEADING)] static object GetEntityHeading(InputArgument[] a) => E(a, 0)?.Heading ?? 0f;
        [Native(Hash.GET_ENTITY_FORWARD_VECTOR)] static object GetEntityForward(InputArgument[] a) => E(a, 0)?.ForwardVector ?? Vector3.Zero;
        [Native(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS)] static object OffsetInWorld(InputArgument[] a) => E(a, 0)?.GetOffsetInWorldCoords(V3(a, 1)) ?? Vector3.Zero;
        [Native(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS)] static object OffsetFromWorld(InputArgument[] a) => E(a, 0)?.GetOffsetFromWorldCoords(V3(a, 1)) ?? Vector3.Zero;
        [Native(Hash.GET_ENTITY_MODEL)] static object GetEntityModel(InputArgument[] a) => E(a, 0)?.Model.Hash ?? 0;
        [Native(Hash.IS_ENTITY_IN_AIR)] static object IsEntityInAir(InputArgument[] a) => E(a, 0)?.IsInAir ?? false;
        [Native(Hash.IS_ENTITY_A_PED)] static object IsEntityAPed(InputArgument[] a) => E(a, 0) is Ped;
        [Native(Hash.IS_ENTITY_A_VEHICLE)] static object IsEntityAVehicle(InputArgument[] a) => E(a, 0) is Vehicle;
        [Native(Hash.IS_ENTITY_AN_OBJECT)] static object IsEntityAnObject(InputArgument[] a) => E(a, 0) is Prop;
        [Native(Hash.SET_ENTITY_AS_MISSION_ENTITY)] static object SetMission(InputArgument[] a) { var e = E(a, 0); if (e != null) e.IsPersistent = true; return null; }
        [Native(Hash.SET_ENTITY_AS_NO_LONGER_NEEDED)] static object SetNoLongerNeeded(InputArgument[] a) { E(a, 0)?.MarkAsNoLongerNeeded(); return null; }

        /// <summary>Static = frozen, or a non-dynamic prop at rest.</summary>
        [Native(Hash.IS_ENTITY_STATIC)]
        static object IsEntityStatic(InputArgument[] a)
        {
            var e = E(a, 0);
            return e != null && (e.FreezePosition || (e is Prop p && !p.IsDynamic && e.Velocity == Vector3.Zero));
        }

        /// <summary>Adds the force to the velocity (args: entity, forceType, x, y, z, ...).</summary>
        [Native(Hash.APPLY_FORCE_TO_ENTITY)]
        [Native(Hash.APPLY_FORCE_TO_ENTITY_CENTER_OF_MASS)]
        static object ApplyForce(InputArgument[] a) { E(a, 0)?.ApplyForce(V3(a, 2)); return null; }

        // ---- health ----
        [Native(Hash.SET_ENTITY_HEALTH)] static object SetHealth(InputArgument[] a) { var e = E(a, 0); if (e != null) e.Health = I(a, 1); return null; }
        [Native(Hash.GET_ENTITY_HEALTH)] static object GetHealth(InputArgument[] a) => E(a, 0)?.Health ?? 0;
        [Native(Hash.SET_ENTITY_MAX_HEALTH)] static object SetMaxHealth(InputArgument[] a) { var e = E(a, 0); if (e != null) e.MaxHealth = I(a, 1); return null; }
        [Native(Hash.GET_ENTITY_MAX_HEALTH)] static object GetMaxHealth(InputArgument[] a) => E(a, 0)?.MaxHealth ?? 0;
        [Native(Hash.IS_ENTITY_DEAD)]
        [Native(Hash.IS_PED_DEAD_OR_DYING)]
        static object IsDead(InputArgument[] a) => E(a, 0)?.IsDead ?? true;
        [Native(Hash.SET_ENTITY_INVINCIBLE)] static object SetInvincible(InputArgument[] a) { var e = E(a, 0); if (e != null) e.IsInvincible = B(a, 1); return null; }
        [Native(Hash.RESURRECT_PED)]
        [Native(Hash.REVIVE_INJURED_PED)]
        static object Resurrect(InputArgument[] a) { P(a, 0)?.Resurrect(); return null; }

        // ---- state flags ----
        [Native(Hash.FREEZE_ENTITY_POSITION)] static object Freeze(InputArgument[] a) { var e = E(a, 0); if (e != null) e.FreezePosition = B(a, 1); return null; }
        [Native(Hash.SET_ENTITY_ALPHA)] static object SetAlpha(InputArgument[] a) { var e = E(a, 0); if (e != null) e.Alpha = I(a, 1); return null; }
        [Native(Hash.GET_ENTITY_ALPHA)] static object GetAlpha(InputArgument[] a) => E(a, 0)?.Alpha ?? 0;
        [Native(Hash.RESET_ENTITY_ALPHA)] static object ResetAlpha(InputArgument[] a) { E(a, 0)?.ResetAlpha(); return null; }
        [Native(Hash.SET_ENTITY_VISIBLE)] static object SetVisible(InputArgument[] a) { var e = E(a, 0); if (e != null) e.IsVisible = B(a, 1); return null; }
        [Native(Hash.IS_ENTITY_VISIBLE)] static object IsVisible(InputArgument[] a) => E(a, 0)?.IsVisible ?? false;

        // ---- attachment: ATTACH_ENTITY_TO_ENTITY(entity, parent, boneIndex, x, y, z, rx, ry, rz, ...) ----
        [Native(Hash.ATTACH_ENTITY_TO_ENTITY)]
        static object Attach(InputArgument[] a) { E(a, 0)?.AttachTo(E(a, 1), I(a, 2), V3(a, 3), V3(a, 6)); return null; }
        [Native(Hash.DETACH_ENTITY)] static object Detach(InputArgument[] a) { E(a, 0)?.Detach(); return null; }
        [Native(Hash.IS_ENTITY_ATTACHED)] static object IsAttached(InputArgument[] a) => E(a, 0)?.IsAttached() ?? false;
        [Native(Hash.IS_ENTITY_ATTACHED_TO_ENTITY)] static object IsAttachedTo(InputArgument[] a) => E(a, 0)?.IsAttachedTo(E(a, 1)) ?? false;
        [Native(Hash.GET_ENTITY_ATTACHED_TO)] static object AttachedTo(InputArgument[] a) => E(a, 0)?.AttachedTo?.Handle ?? 0;

        // ---- bones: index = the Bone value ----
        [Native(Hash.GET_ENTITY_BONE_INDEX_BY_NAME)] static object BoneIndexByName(InputArgument[] a) => Bones.IdByName(S(a, 1));
        [Native(Hash.GET_WORLD_POSITION_OF_ENTITY_BONE)]
        static object BonePosition(InputArgument[] a) { var e = E(a, 0); return e == null ? Vector3.Zero : e.GetBoneCoordById(I(a, 1)); }
        /// <summary>(ped, OutputArgument bone) → true and the bone id if the ped has a recorded damage bone.</summary>
        [Native(Hash.GET_PED_LAST_DAMAGE_BONE)]
        static object LastDamageBone(InputArgument[] a)
        {
            var p = P(a, 0);
            if (p?.LastDamageBone == null) return false;
            (At(a, 1) as OutputArgument)?.SetResult(p.LastDamageBone.Value);
            return true;
        }
        [Native(Hash.CLEAR_PED_LAST_DAMAGE_BONE)] static object ClearDamageBone(InputArgument[] a) { var p = P(a, 0); if (p != null) p.LastDamageBone = null; return null; }

        // ---- players ----
        [Native(Hash.PLAYER_ID)] static object PlayerId(InputArgument[] a) => Game.Player.Handle;
        [Native(Hash.PLAYER_PED_ID)]
        [Native(Hash.GET_PLAYER_PED)]
        static object PlayerPed(InputArgument[] a) => Game.Player.Character.Handle;
        [Native(Hash.SET_PLAYER_INVINCIBLE)] static object SetPlayerInvincible(InputArgument[] a) { Game.Player.IsInvincible = B(a, 1); return null; }
        [Native(Hash.GET_PLAYER_INVINCIBLE)] static object GetPlayerInvincible(InputArgument[] a) => Game.Player.IsInvincible;
        [Native(Hash.SET_PLAYER_WANTED_LEVEL)] static object SetWanted(InputArgument[] a) { Game.Player.WantedLevel = I(a, 1); return null; }
        [Native(Hash.GET_PLAYER_WANTED_LEVEL)] static object GetWanted(InputArgument[] a) => Game.Player.WantedLevel;

        // ---- peds ----
        [Native(Hash.IS_PED_MALE)] static object IsPedMale(InputArgument[] a) => P(a, 0)?.Gender == Gender.Male;
        [Native(Hash.IS_PED_HUMAN)] static object IsPedHuman(InputArgument[] a) => P(a, 0)?.IsHuman ?? false;
        [Native(Hash.SET_PED_RELATIONSHIP_GROUP_HASH)] static object SetRelGroup(InputArgument[] a) { var p = P(a, 0); if (p != null) p.RelationshipGroup = I(a, 1); return null; }
        [Native(Hash.GET_PED_RELATIONSHIP_GROUP_HASH)] static object GetRelGroup(InputArgument[] a) => P(a, 0)?.RelationshipGroup ?? 0;
        /// <summary>(ped, time1 ms, time2 ms, type, ...): ragdoll for the longer of the two times.</summary>
        [Native(Hash.SET_PED_TO_RAGDOLL)]
        static object SetRagdoll(InputArgument[] a) { var p = P(a, 0); p?.SetRagdoll(System.Math.Max(I(a, 1), I(a, 2))); return p?.IsRagdoll ?? false; }
        [Native(Hash.IS_PED_RAGDOLL)] static object IsRagdoll(InputArgument[] a) => P(a, 0)?.IsRagdoll ?? false;
        [Native(Hash.SET_PED_CAN_RAGDOLL)] static object SetCanRagdoll(InputArgument[] a) { var p = P(a, 0); if (p != null) p.CanRagdoll = B(a, 1); return null; }
        [Native(Hash.CAN_PED_RAGDOLL)] static object CanRagdoll(InputArgument[] a) => P(a, 0)?.CanRagdoll ?? false;
        [Native(Hash.CLEAR_PED_TASKS)] static object ClearTasks(InputArgument[] a) { P(a, 0)?.Task.ClearAll(); return null; }
        [Native(Hash.CLEAR_PED_TASKS_IMMEDIATELY)] static object ClearTasksNow(InputArgument[] a) { P(a, 0)?.Task.ClearAllImmediately(); return null; }
        [Native(Hash.GIVE_WEAPON_TO_PED)] static object GiveWeapon(InputArgument[] a) { P(a, 0)?.Weapons.Give((WeaponHash)(uint)I(a, 1), I(a, 2), B(a, 4), true); return null; }
        [Native(Hash.REMOVE_ALL_PED_WEAPONS)] static object RemoveWeapons(InputArgument[] a) { P(a, 0)?.Weapons.RemoveAll(); return null; }
        [Native(Hash.SET_CURRENT_PED_WEAPON)] static object SelectWeapon(InputArgument[] a) { P(a, 0)?.Weapons.Select((WeaponHash)(uint)I(a, 1)); return null; }
        [Native(Hash.GET_SELECTED_PED_WEAPON)] static object SelectedWeapon(InputArgument[] a) => unchecked((int)(uint)(P(a, 0)?.Weapons.Current.Hash ?? WeaponHash.Unarmed));
        /// <summary>(ped, target, duration, distance, speed, ...): walks until within the distance
        /// (the duration is not kept). A float argument given as an int carries its bits, as the
        /// game reads it.</summary>
        [Native(Hash.TASK_GO_TO_ENTITY)]
        static object TaskGoToEntity(InputArgument[] a)
        {
            float speed = At(a, 4).Value is int bits ? System.BitConverter.ToSingle(System.BitConverter.GetBytes(bits), 0) : F(a, 4);
            P(a, 0)?.GoTo(E(a, 1), F(a, 3), speed);
            return null;
        }
        /// <summary>(ped, vehicle, flags): leaves at once.</summary>
        [Native(Hash.TASK_LEAVE_VEHICLE)]
        static object TaskLeaveVehicle(InputArgument[] a) { P(a, 0)?.Task.LeaveVehicle(Veh(a, 1) ?? P(a, 0)?.CurrentVehicle, true); return null; }

        // ---- peds and vehicles ----
        [Native(Hash.IS_PED_IN_ANY_VEHICLE)] static object InAnyVehicle(InputArgument[] a) => P(a, 0)?.IsInVehicle() ?? false;
        [Native(Hash.IS_PED_IN_VEHICLE)] static object InVehicle(InputArgument[] a) => P(a, 0)?.IsInVehicle(Veh(a, 1)) ?? false;
        [Native(Hash.GET_VEHICLE_PED_IS_IN)] static object VehiclePedIsIn(InputArgument[] a) { var p = P(a, 0); return (B(a, 1) ? p?.LastVehicle : p?.CurrentVehicle)?.Handle ?? 0; }
        [Native(Hash.SET_PED_INTO_VEHICLE)] static object SetIntoVehicle(InputArgument[] a) { P(a, 0)?.SetIntoVehicle(Veh(a, 1), (VehicleSeat)I(a, 2)); return null; }
        [Native(Hash.GET_PED_IN_VEHICLE_SEAT)] static object PedInSeat(InputArgument[] a) => Veh(a, 0)?.GetPedOnSeat((VehicleSeat)I(a, 1))?.Handle ?? 0;

        // ---- vehicles ----
        /// <summary>(vehicle, x, y, z, damage, radius, focus): recorded, and taken off the body health.</summary>
        [Native(Hash.SET_VEHICLE_DAMAGE)]
        static object SetVehicleDamage(InputArgument[] a)
        {
            var v = Veh(a, 0);
            if (v == null) return null;
            v.DamageLog.Add($"damage {Fmt(F(a, 4))} at {V3(a, 1).ToShortString()} radius {Fmt(F(a, 5))}");
            v.BodyHealth -= F(a, 4);
            return null;
        }
        [Native(Hash.SET_TRAIN_SPEED)]
        [Native(Hash.SET_TRAIN_CRUISE_SPEED)]
        static object SetTrainSpeed(InputArgument[] a) { var v = Veh(a, 0); if (v != null) { v.CruiseSpeed = F(a, 1); v.Speed = F(a, 1); } return null; }
        [Native(Hash.SET_VEHICLE_FORWARD_SPEED)] static object SetForwardSpeed(InputArgument[] a) { var v = Veh(a, 0); if (v != null) v.Speed = F(a, 1); return null; }
        [Native(Hash.SET_VEHICLE_ENGINE_HEALTH)] static object SetEngineHealth(InputArgument[] a) { var v = Veh(a, 0); if (v != null) v.EngineHealth = F(a, 1); return null; }
        [Native(Hash.GET_VEHICLE_ENGINE_HEALTH)] static object GetEngineHealth(InputArgument[] a) => Veh(a, 0)?.EngineHealth ?? 0f;
        [Native(Hash.SET_VEHICLE_ENGINE_ON)] static object SetEngineOn(InputArgument[] a) { var v = Veh(a, 0); if (v != null) v.EngineRunning = B(a, 1); return null; }
    }
}
