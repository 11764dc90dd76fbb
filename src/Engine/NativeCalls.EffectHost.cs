using System.Collections.Generic;
using GTA;
using GTA.Native;

namespace Engine
{
    internal static partial class NativeCalls
    {
        // Peds held on a vehicle (a train) that hit them or that they were put on: each stays
        // attached where it touched the vehicle (TrackedHandles) until it or the vehicle is gone,
        // the ped dies, or something else detaches it.
        internal partial class EffectHost
        {
            internal EffectHost()
            {
                TrackedHandles = new List<Ped>();
            }

            // A vehicle that hit a ped takes it along; any other entity does nothing.
            internal void Apply(Entity entity, Ped ped, bool ragdoll, bool p3)
            {
                Vehicle vehicle = entity as Vehicle;
                if (vehicle != null)
                {
                    AttachToVehicle(vehicle, ped, ragdoll, p3);
                }
            }

            // ragdoll leaves the ped limp while it is held; p3 is false at every call and changes
            // nothing here.
            internal void AttachToVehicle(Vehicle vehicle, object ped, bool ragdoll, bool p3)
            {
                Ped held = (Ped)ped;
                if (held == null || !held.Exists() || vehicle == null || !vehicle.Exists())
                {
                    return;
                }
                if (ragdoll)
                {
                    Function.Call(Hash.SET_PED_TO_RAGDOLL, held, -1, -1, 0, true, true, false);
                }
                held.AttachTo(vehicle, 0, vehicle.GetOffsetFromWorldCoords(held.Position), held.Rotation - vehicle.Rotation);
                if (!TrackedHandles.Contains(held))
                {
                    TrackedHandles.Add(held);
                }
            }

            // Every frame: lets go of the peds whose hold is over.
            internal void Run()
            {
                for (int i = TrackedHandles.Count - 1; i >= 0; i--)
                {
                    Ped held = TrackedHandles[i];
                    if (held.Exists() && held.IsAlive && held.IsAttached() && held.GetEntityAttachedTo().Exists())
                    {
                        continue;
                    }
                    if (held.Exists())
                    {
                        held.Detach();
                    }
                    TrackedHandles.RemoveAt(i);
                }
            }
        }
    }
}
