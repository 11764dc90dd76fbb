// Stand-in for the game's script API (not the real one): native handlers that the rest of
// src/Combat needs (anim speed, physical attachment, ped damage, collision, sound ids, pain,
// vehicle temp actions). See Native.cs for the mechanism.
using GTA.StandIn;

namespace GTA.Native
{
    internal static partial class StandInNatives
    {
        static int lastSoundId;

        /// <summary>(ped, dict, name, speed): the anim goes on from its current phase at that rate.</summary>
        [Native(Hash.SET_ENTITY_ANIM_SPEED)]
        static object SetAnimSpeed(InputArgument[] a) { Playing(P(a, 0), a)?.SetRate(F(a, 3)); return null; }

        /// <summary>(entity, parent, bone1, bone2, pos1 xyz, pos2 xyz, rot xyz, ...): attached at parent's bone1 + pos1.</summary>
        [Native(Hash.ATTACH_ENTITY_TO_ENTITY_PHYSICALLY)]
        static object AttachPhysically(InputArgument[] a) { E(a, 0)?.AttachTo(E(a, 1), I(a, 2), V3(a, 4), V3(a, 10)); return null; }

        /// <summary>(ped, damage, armourFirst): the armour takes the damage first when asked, the rest the health.</summary>
        [Native(Hash.APPLY_DAMAGE_TO_PED)]
        static object ApplyDamageToPed(InputArgument[] a)
        {
            var p = P(a, 0);
            if (p == null) return null;
            int damage = I(a, 1);
            if (B(a, 2))
            {
                int taken = System.Math.Min(p.Armor, damage);
                p.Armor -= taken;
                damage -= taken;
            }
            p.Health -= damage;
            return null;
        }

        [Native(Hash.SET_ENTITY_COLLISION)] static object SetCollision(InputArgument[] a) { var e = E(a, 0); if (e != null) e.HasCollision = B(a, 1); return null; }
        [Native(Hash.GET_SOUND_ID)] static object GetSoundId(InputArgument[] a) => ++lastSoundId;
        [Native(Hash.STOP_SOUND)] static object StopSound(InputArgument[] a) { Log.Sounds.Add("stop sound " + I(a, 0)); return null; }
        /// <summary>(ped, painId, ...)</summary>
        [Native(Hash.PLAY_PAIN)] static object PlayPain(InputArgument[] a) { Log.Sounds.Add($"pain {I(a, 1)} on #{E(a, 0)?.Handle}"); return null; }
        /// <summary>(driver, vehicle, action, time ms)</summary>
        [Native(Hash.TASK_VEHICLE_TEMP_ACTION)]
        static object TempAction(InputArgument[] a) { var p = P(a, 0); if (p != null) p.TaskName = "TempAction " + I(a, 2) + " #" + E(a, 1)?.Handle; return null; }
    }
}
