// Stand-in for the game's script API (not the real one): native handlers the mod's part 2 helpers
// (src/App) need. See Native.cs for the mechanism.
namespace GTA.Native
{
    internal static partial class StandInNatives
    {
        /// <summary>(entity, parent, bone1, bone2, offset1 xyz, offset2 xyz, rotation xyz, ...):
        /// attached like ATTACH_ENTITY_TO_ENTITY, at the parent's bone2 with offset1.</summary>
        [Native(Hash.ATTACH_ENTITY_TO_ENTITY_PHYSICALLY)]
        static object AttachPhysically(InputArgument[] a) { E(a, 0)?.AttachTo(E(a, 1), I(a, 3), V3(a, 4), V3(a, 10)); return null; }

        /// <summary>(ped, bone id): the index is the bone id, as Ped.GetBoneIndex answers.</summary>
        [Native(Hash.GET_PED_BONE_INDEX)] static object PedBoneIndex(InputArgument[] a) => I(a, 1);

        [Native(Hash.SET_ENTITY_COLLISION)] static object SetCollision(InputArgument[] a) { var e = E(a, 0); if (e != null) e.HasCollision = B(a, 1); return null; }
    }
}
