using GTA;

namespace Engine
{
    internal static partial class NativeCalls
    {
        // An entity sent flying by a ped, for the frame update of the flying entities
        // (UpdateBlips): the force reaches up to Range, starts at Strength and falls by Decay;
        // HasImpact is raised when the entity hits something and IsFinished once its flight is
        // over. The starting values are the ones every caller that sets them chooses.
        internal partial class ForceEntry
        {
            internal ForceEntry(Entity entity, Ped thrower)
            {
                Entity = entity;
                Thrower = thrower;
                Range = 25d;
                Strength = 1d;
                Decay = 0.25;
            }

            internal Entity Entity { get; }
            internal Ped Thrower { get; }
            internal bool HasImpact { get; set; }
            internal bool IsFinished { get; set; }
            internal double Decay { get; set; }
            internal double Range { get; set; }
            internal double Strength { get; set; }
        }
    }
}
