using GTA;
using GTA.Math;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private void SteerTowards(Vector3 targetPosition, bool snap = false, double weight = 1.0)
            {
                // The heading is taken from Target's position toward targetPosition, so it depends
                // on where Target is; snap and weight pass through unchanged.
                UpdateHeading(NormalizeVector(targetPosition - GetEntityPosition(Target)), snap, weight);
            }
        }
    }
}
