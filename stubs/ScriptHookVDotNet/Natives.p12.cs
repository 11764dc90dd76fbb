// Stand-in for the game's script API (not the real one): native handlers that the powers need.
// See Native.cs for the mechanism.
namespace GTA.Native
{
    internal static partial class StandInNatives
    {
        /// <summary>SET_TRAIN_SPEED as the train control calls it, by its raw hash.</summary>
        [Native(0xAA0BC91BE0B796E3UL)]
        static object SetTrainSpeedByHash(InputArgument[] a) => SetTrainSpeed(a);
    }
}
