using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic.CompilerServices;

namespace Engine
{
    internal static partial class NativeCalls
    {
        // A hit that throws an entity: a ped goes limp for the given milliseconds, then the
        // entity gets the velocity at the bone. What the hit carries (IsHeavy, Power, Charge) is
        // set by the caller afterwards.
        internal partial class EffectRequest
        {
            // note is "" at every call and changes nothing here.
            internal EffectRequest(Entity entity, Vector3 velocity, short duration, Bone bone, string note)
            {
                Entity = entity;
                Velocity = velocity;
                int boneIndex = 0;
                Ped ped = entity as Ped;
                if (ped != null)
                {
                    Function.Call(Hash.SET_PED_TO_RAGDOLL, ped, (int)duration, (int)duration, 0, true, true, false);
                    boneIndex = ped.GetBoneIndex(bone);
                }
                // Force type 3 changes the velocity at once.
                Function.Call(Hash.APPLY_FORCE_TO_ENTITY, entity, 3, velocity.X, velocity.Y, velocity.Z, 0f, 0f, 0f, boneIndex, false, true, true, false, true);
            }

            internal Entity Entity { get; }
            internal Vector3 Velocity { get; }
            internal bool IsHeavy { get; set; }
            internal double Power { get; set; }
            internal int Charge { get; set; }

            // The other names the callers use for IsHeavy, Power and Charge.
            internal bool fsu
            {
                get => IsHeavy;
                set => IsHeavy = value;
            }

            internal object fta
            {
                get => Power;
                set => Power = Conversions.ToDouble(value);
            }

            internal int ftb
            {
                get => Charge;
                set => Charge = value;
            }
        }
    }
}
