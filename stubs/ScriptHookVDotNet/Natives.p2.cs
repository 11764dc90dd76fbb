// Stand-in for the game's script API (not the real one): native handlers the mod's part 2 helpers
// (src/App) need. See Native.cs for the mechanism.
namespace GTA.Native
{
    internal static partial class StandInNatives
    {
        /// <summary>(ped, bone id): the index is the bone id, as Ped.GetBoneIndex answers.</summary>
        [Native(Hash.GET_PED_BONE_INDEX)] static object PedBoneIndex(InputArgument[] a) => I(a, 1);
    }
}
