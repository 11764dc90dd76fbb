using System;
using System.Collections.Generic;
using GTA.Math;
using G = GTA;

namespace Combat {
    public partial class PedScript : G.Script {
        private partial class PedState {
            internal partial class ChargeMeter : TaskBase {
                /// <summary>
                /// Wall-clock local time through the VisualBasic helper; same source as
                /// DateTime.Now.
                /// </summary>
                internal static DateTime GetCurrentTime4() {
                    return Microsoft.VisualBasic.DateAndTime.Now;
                }

                /// <summary>
                /// The object must be a ChargeMeter, otherwise the cast throws.
                /// </summary>
                internal static void ForwardFlag(object meter, bool flag) => ((ChargeMeter)meter).Reset(flag);

                internal static Vector3 SubtractVectors(Vector3 left, Vector3 right) {
                    return left - right;
                }

                internal static Vector3 NormalizeVector5(Vector3 vector) {
                    return Vector3.Normalize(vector);
                }

                /// <summary>
                /// Like the other object-taking helpers here, the argument is cast directly, so a
                /// null or wrong type throws rather than returning a default.
                /// </summary>
                internal static Vector3 GetEntityPosition(object entity) => ((G.Entity)entity).Position;

                internal static Vector3 ScaleVector4(Vector3 vector, float factor) {
                    return vector * factor;
                }

                internal static void SetEntityVelocity(object entity, Vector3 velocity) => ((G.Entity)entity).Velocity = velocity;

                internal static void TriggerUpdate(object state) => ((PedState)state).UpdateBlend2();

                internal static object ResolveHandle(int hash) {
                    return Localization.HashLookup.kgy(hash);
                }

                internal static void StartTimedEffect(object first, object second, object third, double duration) {
                    Engine.NativeCalls.efj(first, second, third, duration);
                }

                internal static bool IsHandleValid(object handle) {
                    return Engine.NativeCalls.edc(handle);
                }

                internal static object GetSeatOccupant(object vehicle, G.VehicleSeat seat) => ((G.Vehicle)vehicle).GetPedOnSeat(seat);

                internal static object GetLocalPlayer() {
                    return G.Game.Player;
                }

                internal static object GetPlayerCharacter(object player) => ((G.Player)player).Character;

                internal static bool CompareHandles(object left, object right) {
                    return Engine.NativeCalls.eqb(left, right);
                }

                internal static void ClearAllTasks(object tasks) => ((G.Tasks)tasks).ClearAll();

                internal static object GetCurrentVehicle(object ped) => ((G.Ped)ped).CurrentVehicle;

                internal static int GetEntityHealth(object entity) => ((G.Entity)entity).Health;

                internal static void SetEntityHealth(object entity, int health) => ((G.Entity)entity).Health = health;

                internal static void SetVehicleTempAction(object ped, object vehicle, Engine.NativeCalls.vehTempAction action, int duration) {
                    Engine.NativeCalls.enb(ped, vehicle, action, duration);
                }

                internal static Vector3 GetWorldNorth() {
                    return Vector3.WorldNorth;
                }

                internal static Vector3 GetWorldEast() {
                    return Vector3.WorldEast;
                }
            }

            internal partial class AttachmentController : TaskBase {
                List<int> ItemHandles;
                DateTime LastEventTime;
                object TargetPed;
                object SourceHandle;
                object TargetHandle;
                Vector3 offsetVector;
                DateTime StartTime;
                DateTime LastCheckTime;
                object TargetProp;
                byte PhaseIndex;
                DateTime startStamp;
                DateTime endStamp;
                bool isArmed;
                object fallbackHandle;
                bool isReady2;
                Vector3 targetOffset;
                object currentHandle;
                DateTime deadlineTime;
                bool isBlocked;
                bool IsSlow;
                DateTime LastTickTime;
                internal static object SharedHandle;

                /// <summary>
                /// Handles and offsets start empty so CheckEntriesValid reports false until a grab
                /// creates both handles.
                /// </summary>
                public AttachmentController(PedState owner, int index = -1) : base(owner, index) {
                    ReloadConfig();
                    ItemHandles = new List<int>();
                    SourceHandle = null;
                    TargetHandle = null;
                    offsetVector = default(Vector3);
                    TargetProp = null;
                    PhaseIndex = 0;
                    isArmed = false;
                    fallbackHandle = null;
                    isReady2 = false;
                    targetOffset = default(Vector3);
                    currentHandle = null;
                    isBlocked = false;
                    IsSlow = false;
                }

                /// <summary>
                /// Only acts while PainLevel is 0; the target must be valid, injured, not busy with
                /// the checked task and not already in ItemHandles, otherwise the method returns
                /// leaving the grab unstarted.
                /// </summary>
                public override void ResolveTarget(ref G.Entity target, Vector3 position = default, bool apply = true) {
                    TargetPed = ((PedState)Owner).Target;
                    base.ResolveTarget(ref target, position, apply);
                    if (PainLevel != 0) {
                        return;
                    }
                    // When the owner's grab handle holds a live second target, that entity
                    // replaces the one passed in, so the checks below run against it.
                    if (Engine.NativeCalls.ecz(((App.Grabbing.AttachmentController)((PedState)Owner).Handle).Target2)) {
                        target = (G.Entity)((App.Grabbing.AttachmentController)((PedState)Owner).Handle).Target2;
                    }
                    isBlocked = !IsReady(((PedState)Owner).Handle);
                    if (!IsTargetValid(target)) {
                        return;
                    }
                    if (!IsInjured(target)) {
                        return;
                    }
                    if (CheckPedTask(PedScript.menuHost, (G.Ped)target)) {
                        return;
                    }
                    if (ItemHandles.Contains(GetEntityHandle(target))) {
                        return;
                    }
                    SetLocked(((PedState)Owner).Anchor4, true);
                    SetSuppressed(((PedState)Owner).Anchor4, false);
                    // Called before PainLevel is set to 1 so any previous source/target handle
                    // pair is detached and dropped first; CheckEntriesValid only passes while
                    // PainLevel is still 0.
                    ReleaseRightEntry(true);
                    PainLevel = 1;
                    IsQueued = false;
                    IsPending = false;
                    Target = target;
                    // Effects are applied only when the owner's target stands more than 1.5 units
                    // from the computed offset point, so a target already close to it is not
                    // pushed again.
                    Vector3 pedPosition = GetEntityPosition(TargetPed);
                    if (pedPosition.DistanceTo(ComputeOffset(false, 1d)) > 1.5) {
                        ((PedState)Owner).ApplyEffects((G.Entity)Target, 1, true, 0.75);
                    }
                    BasePosition = default(Vector3);
                    // Both handles are created before the pair is added to blipRecords, so the
                    // recorded ActionItem always holds two non-null handles.
                    SourceHandle = new Engine.NativeCalls.EntityHandle((string)PedScript.messageText, (Engine.NativeCalls.EntityHandle.TEntType)1, default(Vector3), default(Vector3), false, 50, null, G.VehicleSeat.Driver);
                    TargetHandle = new Engine.NativeCalls.EntityHandle((string)GetLabel(70846), (Engine.NativeCalls.EntityHandle.TEntType)1, default(Vector3), default(Vector3), false, 50, null, G.VehicleSeat.Driver);
                    PedScript.blipRecords.Add(new ActionItem((Engine.NativeCalls.EntityHandle)SourceHandle, (Engine.NativeCalls.EntityHandle)TargetHandle));
                    Engine.NativeCalls.ebv(Target, TargetPed, 3d, 2000);
                    // Start of the grab; later phases measure elapsed time from this stamp.
                    LastEventTime = GetCurrentTime5();
                }

                public bool IsCounterPositive() {
                    return PainLevel > 0;
                }

                /// <summary>
                /// Interruption is allowed only past phase 4, and only once more than weightLimit
                /// milliseconds have passed since startStamp.
                /// </summary>
                public override bool IsInterruptible() {
                    if (PainLevel > 4) {
                        TimeSpan elapsed = GetCurrentTime5().Subtract(startStamp);
                        return elapsed.TotalMilliseconds > weightLimit;
                    }
                    return false;
                }

                public override bool IsBlocked() {
                    return PainLevel > 1;
                }

                /// <summary>
                /// True only while both handles exist, both wrapped entities pass IsTargetValid,
                /// and PainLevel is 0; every public action below is a no-op otherwise.
                /// </summary>
                public bool CheckEntriesValid() {
                    if (SourceHandle == null || !IsTargetValid(((Engine.NativeCalls.EntityHandle)SourceHandle).htt)) {
                        return false;
                    }
                    if (TargetHandle == null || !IsTargetValid(((Engine.NativeCalls.EntityHandle)TargetHandle).htt)) {
                        return false;
                    }
                    return PainLevel == 0;
                }

                /// <summary>
                /// Moves the controller to phase 30 and clears the prop; because of
                /// CheckEntriesValid this happens only from phase 0 with live handles.
                /// </summary>
                public void ResetState() {
                    if (!CheckEntriesValid()) {
                        return;
                    }
                    PainLevel = 30;
                    TargetProp = null;
                    LastEventTime = GetCurrentTime5();
                }

                public void ApplyTargetOffset(G.Entity target, Vector3 offset) {
                    if (!CheckEntriesValid()) {
                        return;
                    }
                    Target = target;
                    offsetVector = offset;
                    // A zero offset means "none given": the fallback point is 25 units ahead of
                    // the owner's target along the relative front, raised 5 units, e.g. front
                    // (0,1,0) from (0,0,0) gives (0,25,5).
                    if (AreVectorsEqual(offsetVector, default(Vector3))) {
                        offsetVector = AddVectors(GetOffsetPosition(TargetPed, GetRelativeFront() * 25f), ScaleVector5(Vector3.WorldUp, 5f));
                    }
                    Engine.NativeCalls.een(TargetPed, 2d);
                    ((PedState)Owner).CanAdvance = true;
                    // Phase 50 marks the release with a push; CanAdvance is set first so the owner
                    // can move on once the phase runs.
                    PainLevel = 50;
                    TargetProp = null;
                    LastEventTime = Microsoft.VisualBasic.DateAndTime.Now;
                }

                /// <summary>
                /// With detach, the target-side entity is freed, pushed down and toward north-east
                /// (north plus east, unnormalised), the state machine is run, and both handles are
                /// cleared so CheckEntriesValid fails afterwards. Without detach only the timer is
                /// reset into phase 10.
                /// </summary>
                public void ReleaseRightEntry(bool detach) {
                    if (!CheckEntriesValid()) {
                        return;
                    }
                    if (detach) {
                        ((G.Entity)((Engine.NativeCalls.EntityHandle)TargetHandle).htt).Detach();
                        ApplyEntityForce(((Engine.NativeCalls.EntityHandle)TargetHandle).htt, GetWorldDown(), AddVectors(GetWorldNorth(), Vector3.WorldEast));
                        RunStateMachine(false);
                        TargetHandle = null;
                        SourceHandle = null;
                    } else {
                        PainLevel = 10;
                        LastEventTime = GetCurrentTime5();
                    }
                }
            }
        }
    }
}
