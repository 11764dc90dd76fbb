using GTA;
using GTA.Math;

namespace Engine
{
    internal static partial class NativeCalls
    {
        // An entity made from a model name when it is first needed. Each read of the entity tries
        // to make it until the model has loaded, at most a given number of times; Status tells
        // how that went (Pending until then).
        internal partial class EntityHandle
        {
            private readonly string modelName;
            private readonly TEntType type;
            private readonly Vector3 position;
            private readonly Vector3 rotation;
            private readonly bool dynamic;
            private readonly int attempts;
            private readonly Vehicle vehicle;
            private readonly VehicleSeat seat;
            private int attemptsLeft;
            private Entity entity;

            // dynamic is for a prop; a ped with a vehicle is put on seat of it. attempts is how
            // many reads may find the model not yet loaded before the handle gives up.
            internal EntityHandle(object modelName, TEntType type, Vector3 position, Vector3 rotation, bool dynamic, int attempts, Vehicle vehicle, VehicleSeat seat)
            {
                this.modelName = (string)modelName;
                this.type = type;
                this.position = position;
                this.rotation = rotation;
                this.dynamic = dynamic;
                this.attempts = attempts;
                this.vehicle = vehicle;
                this.seat = seat;
                attemptsLeft = attempts;
            }

            internal TStatus Status { get; set; }

            // The entity, or null while it is pending or after it failed.
            internal object Entity
            {
                get
                {
                    Create();
                    return entity;
                }
            }

            // The other names the callers use for Entity.
            internal object Value => Entity;
            internal object htt => Entity;
            internal object Target => Entity;
            internal object Instance => Entity;

            // Deletes the entity.
            internal void huj()
            {
                if (entity != null && entity.Exists())
                {
                    entity.Delete();
                }
            }

            // Leaves the entity to the game and forgets it.
            internal void Release()
            {
                if (entity != null && entity.Exists())
                {
                    entity.MarkAsNoLongerNeeded();
                }
                entity = null;
            }

            // Deletes the entity; the next read makes a new one.
            internal void Reset()
            {
                huj();
                entity = null;
                attemptsLeft = attempts;
                Status = TStatus.Pending;
            }

            private void Create()
            {
                if (Status != TStatus.Pending)
                {
                    return;
                }
                Model model = new Model(modelName);
                if (!model.IsValid || !model.IsInCdImage)
                {
                    Status = TStatus.Failed;
                    return;
                }
                model.Request();
                if (!model.IsLoaded)
                {
                    attemptsLeft--;
                    if (attemptsLeft <= 0)
                    {
                        Status = TStatus.Failed;
                    }
                    return;
                }
                switch (type)
                {
                    case TEntType.Peds:
                        Ped ped = World.CreatePed(model, position, rotation.Z);
                        if (ped != null && vehicle != null)
                        {
                            ped.SetIntoVehicle(vehicle, seat);
                        }
                        entity = ped;
                        break;
                    case TEntType.Props:
                        entity = World.CreateProp(model, position, rotation, dynamic, false);
                        break;
                    default:
                        entity = World.CreateVehicle(model, position, rotation.Z);
                        break;
                }
                model.MarkAsNoLongerNeeded();
                Status = entity != null ? TStatus.Success : TStatus.Failed;
            }

            internal enum TEntType
            {
                Peds,
                Props,
                Vehicles,
            }

            // Pending is the default: the entity may still come.
            internal enum TStatus
            {
                Pending,
                Success,
                Failed,
            }
        }
    }
}
