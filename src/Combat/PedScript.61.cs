using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using NAudio.Wave;

namespace Combat
{
  public partial class PedScript : GTA.Script
  {
    private partial class PedState
    {
      public partial class AttackContext : TaskBase
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsStateReady(object state)
        {
          return ((PedState) state).TryStopEffect();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsStateComplete(object state)
        {
          return ((PedState) state).TryPlayAnim();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyEffect(object target, object group, object name, double amount)
        {
          Engine.NativeCalls.efj(target, group, name, amount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GetHeading(object entity)
        {
          return ((Entity) entity).Heading;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetWorldEast()
        {
          return Vector3.WorldEast;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double NextRandomDouble(object random)
        {
          return ((Random) random).NextDouble();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEntityTrackerReady(object controller)
        {
          return ((App.Grabbing.AttachmentController) controller).IsModeActive();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyOffsetEffect(object target, object group, object name, double amount)
        {
          Engine.NativeCalls.efk(target, group, name, amount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveListener(object controller)
        {
          ((App.MediaPlayer.Actions.BodyParts.AttachmentController) controller).@remove();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckSphereHit(int kind, double radius, Vector3 center)
        {
          return Engine.NativeCalls.epn(kind, radius, center);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReleaseTarget(object target)
        {
          Engine.NativeCalls.erz(target);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetPedBonePosition(object ped, Bone bone)
        {
          return ((Ped) ped).GetBoneCoord(bone);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 ProjectToGround(Vector3 position)
        {
          return Engine.NativeCalls.edr(position);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AcquireResource()
        {
          return Engine.NativeCalls.eas();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object JoinStrings(object first, object second)
        {
          return string.Concat((string) first, (string) second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEntityAttached(object entity)
        {
          return ((Entity) entity).IsAttached();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetEntityState(object controller)
        {
          ((App.Grabbing.AttachmentController.GrabController) controller).RunGrabSequence();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double RoundValue(double value)
        {
          return Math.Round(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CleanupHandle(object handle)
        {
          Engine.NativeCalls.ehh(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HasPendingWork(object handle)
        {
          return Engine.NativeCalls.ecg(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TryAssignPed(object assigner, object ped)
        {
          return ((Engine.NativeCalls.PedAssigner) assigner).fzp((Ped) ped);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetOffsetFromWorld(object entity, Vector3 position)
        {
          return ((Entity) entity).GetOffsetFromWorldCoords(position);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TriggerStateTransition(object state)
        {
          ((PedState) state).UpdateBlend2();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunStateUpdate(object state)
        {
          ((PedState) state).ApplyEffects();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSpawnAllowed(object entity)
        {
          return Engine.NativeCalls.edb(entity);
        }
      }

      /// <summary>
      /// Chase routine keyed on PainLevel: 0 is idle, 1 is set by ClearEntries once a valid target
      /// is taken, and IsBlocked reports true only above 1.
      /// </summary>
      internal class ChaseBehavior : TaskBase
      {
        private DateTime lastCheckTime;
        private object targetEntity;
        private Vector3 approachOffset;
        private DateTime lastSampleTime;
        private Vector3 pendingOffset;
        internal static object ActiveInstance;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChaseBehavior(PedState owner, int slot = -1)
          : base(owner, slot)
        {
          InitializeRuntime();
          approachOffset = new Vector3();
          pendingOffset = new Vector3();
        }

        /// <summary>
        /// Does nothing unless the routine is idle (PainLevel 0) and IsTargetValid accepts the
        /// entity, so a second call while chasing never replaces the current target.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ClearEntries(Entity entity, Vector3 offset = default(Vector3))
        {
          bool accepted = PainLevel == 0 && IsTargetValid(entity);
          if (!accepted)
            return;
          PainLevel = 1;
          IsQueued = false;
          IsPending = false;
          Target = entity;
          BasePosition = new Vector3();
          // Reads targetEntity, not the entity just stored in Target, so the direction comes from
          // whatever targetEntity already holds. The result is normalised, so only the direction
          // from that position towards ComputeOffset(false, 1.0) is kept.
          approachOffset = NormalizeVector8(SubtractVectors(ComputeOffset(false, 1.0), GetEntityPosition(targetEntity)));
          // Starts the timing for this chase; ClearEntries and IsInterruptible use different
          // timestamps (lastCheckTime here, lastSampleTime there).
          lastCheckTime = Microsoft.VisualBasic.DateAndTime.Now;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsCountPositive()
        {
          return PainLevel > 0;
        }

        /// <summary>
        /// Becomes true only once PainLevel has passed 12 and more than weightLimit milliseconds
        /// have gone by since lastSampleTime; at PainLevel 12 or below it always returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsInterruptible()
        {
          bool elapsed = false;
          if (PainLevel > 12)
          {
            DateTime now = GetCurrentTime7();
            TimeSpan sinceSample = now.Subtract(lastSampleTime);
            // Strictly greater, so exactly weightLimit milliseconds is not yet enough.
            elapsed = sinceSample.TotalMilliseconds > weightLimit;
          }
          return elapsed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsBlocked()
        {
          return PainLevel > 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrintDialogLines()
        {
          // Five lines sent through eef to targetEntity, each a pair of labels looked up by key
          // with the same 1.5 value; the order of the calls is the order they are issued.
          Engine.NativeCalls.eef(targetEntity, LookupLabel(9852), LookupLabel(71214), 1.5);
          Engine.NativeCalls.eef(targetEntity, LookupLabel(8310), LookupLabel(71820), 1.5);
          Engine.NativeCalls.eef(targetEntity, LookupLabel(9440), LookupLabel(47680), 1.5);
          Engine.NativeCalls.eef(targetEntity, LookupLabel(8892), LookupLabel(71948), 1.5);
          Engine.NativeCalls.eef(targetEntity, LookupLabel(9260), LookupLabel(48924), 1.5);
        }

        /// <summary>
        /// The base reset always runs first; the owner update and the five dialog lines happen only
        /// when a chase was actually active, so resetting an idle routine stays silent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Reset(bool force)
        {
          base.Reset(force);
          if (PainLevel > 0)
          {
            // Cleared before the owner is updated, so the owner already sees this routine as idle.
            PainLevel = 0;
            ((PedState) Owner).UpdateBlend2();
            // ApplyEffects runs here only when the owner is not enabled.
            if (!((PedState) Owner).IsEnabled)
              RunOwnerUpdate(Owner);
            PrintDialogLines();
          }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime()
        {
          ScriptHost.Bootstrap.kjx();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HasNoActiveInstance()
        {
          // ActiveInstance is a single static slot shared by every ChaseBehavior; null means none
          // is registered.
          return ActiveInstance == null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ChaseBehavior GetActiveInstance()
        {
          return (ChaseBehavior)ActiveInstance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsTargetValid(object entity)
        {
          return Engine.NativeCalls.ecz(entity);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetEntityPosition(object entity)
        {
          return ((Entity) entity).Position;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 SubtractVectors(Vector3 left, Vector3 right)
        {
          return left - right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 NormalizeVector8(Vector3 vector)
        {
          return Vector3.Normalize(vector);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetCurrentTime7()
        {
          return Microsoft.VisualBasic.DateAndTime.Now;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPedRagdoll(object ped)
        {
          return ((Ped) ped).IsRagdoll;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEntityAlive(object entity)
        {
          return ((Entity) entity).IsAlive;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlagOnBehavior(object behavior, bool force)
        {
          ((ChaseBehavior) behavior).Reset(force);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 ComputeScaledPoint(Vector3 vector, double scale)
        {
          return Engine.NativeCalls.ecn(vector, scale);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetEntityRotation(object entity)
        {
          return ((Entity) entity).Rotation;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 MultiplyVector(Vector3 vector, float factor)
        {
          return vector * factor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetEntityVelocity(object entity, Vector3 velocity)
        {
          ((Entity) entity).Velocity = velocity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetLocalOffset(object entity, Vector3 position)
        {
          return ((Entity) entity).GetOffsetFromWorldCoords(position);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LookupLabel(int key)
        {
          return Localization.HashLookup.kgy(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyStimulus(object target, object group, object name, double amount)
        {
          Engine.NativeCalls.efj(target, group, name, amount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsOwnerStateComplete(object state)
        {
          return ((PedState) state).TryPlayAnim();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetOwnerDuration(object state)
        {
          return ((PedState) state).GetScale();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsOwnerStateReady(object state)
        {
          return ((PedState) state).TryStopEffect();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GetEntityHeading(object entity)
        {
          return ((Entity) entity).Heading;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double RoundToNearest(double value)
        {
          return Math.Round(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOwnerTarget(object state, object entity, bool apply)
        {
          ((PedState) state).ApplyHit((Entity) entity, apply);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckSphereOverlap(int kind, double radius, Vector3 center)
        {
          return Engine.NativeCalls.epn(kind, radius, center);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyOffsetStimulus(object target, object group, object name, double amount)
        {
          Engine.NativeCalls.efk(target, group, name, amount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 GetWorldUp()
        {
          return Vector3.WorldUp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 AddVectors(Vector3 left, Vector3 right)
        {
          return left + right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TriggerOwnerTransition(object state)
        {
          ((PedState) state).UpdateBlend2();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Vector3 BuildVectorFromAngle(double angle)
        {
          return Engine.NativeCalls.ecm(angle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunOwnerUpdate(object state)
        {
          ((PedState) state).ApplyEffects();
        }
      }

      internal partial class BlastEffectRoutine : TaskBase
      {
        private DateTime lastTickTime;
        private DateTime lastSpawnTime;
        private object body;
        public bool HasDetectedTarget;
        private bool hasInitialized;
        public Vector3 Destination;
        private Vector3 cachedPosition;
        private Vector3 currentOffset;
        private Vector3 spawnOffset;
        private double accumulatedDistance;
        private bool isArmed;
        private bool isDone;
        private bool isEngaged;
        public double MinimumRange;
        public double MaximumRange;
        public double AlertRadius;
        private double heightOffset;
        internal static object SharedInstance;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsInterruptible()
        {
          return PainLevel == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsBlocked()
        {
          return PainLevel > 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResolveTarget(
          ref Entity entity,
          Vector3 offset = default(Vector3),
          bool apply = true)
        {
          // The carrier is the owner's current target, read again on every call, so body follows
          // any change of that target.
          body = ((PedState) Owner).Target;
          IsArmed = false;
          base.ResolveTarget(ref entity, offset, apply);
          // Checked right after the base call: a carrier that is ragdolling or dead cancels the
          // routine through TickState before any target or offset is stored.
          if (IsRagdolling(body) || !IsEntityAlive(body))
          {
            TickState(this, true);
            return;
          }
          Target = entity;
          // Once a strike point has been placed (PainLevel above 0), later calls only update
          // Target and leave the offset as it is.
          if (PainLevel != 0)
            return;
          // Ground point under the carrier, used both for the height check and, close to the
          // ground, as the base of the strike point.
          Vector3 ground = ProjectVector(((Entity) body).Position);
          bool checkHeight;
          // Height check: skipped when the entity is valid, always made when the owner is enabled,
          // otherwise made only when eli reports true for the carrier with 2.0, all intersect
          // options and 0.5.
          if (IsValidEntity(entity))
            checkHeight = false;
          else if (((PedState) Owner).IsEnabled)
            checkHeight = true;
          else
            checkHeight = Engine.NativeCalls.eli(body, 2.0, IntersectOptions.Everything, 0.5);
          // A carrier more than 10 units above the ground stops placement here, and PainLevel
          // stays 0 so a later call can try again.
          if (checkHeight && AbsoluteValue(ground.Z - GetPosition3(body).Z) > 10f)
            return;
          PainLevel = 1;
          // Default strike point: five units along Anchor3 from the carrier's position. For
          // example, a carrier at (0, 0, 30) with Anchor3 (1, 0, 0) gives (5, 0, 30).
          Offset = AddVectors(((Entity) body).Position, ((PedState) Owner).Anchor3 * 5f);
          // Below 10 units of height with no valid target, the point is moved to the ground and
          // raised 0.5 above it. For example, ground at Z 20 gives Z 20.5 whatever the carrier's
          // height. Exactly 10 units meets neither test: the point is placed but stays at the
          // carrier's height.
          bool nearGround = !IsValidEntity(Target) && AbsoluteValue(ground.Z - GetPosition3(body).Z) < 10f;
          if (nearGround)
          {
            Offset = AddVectors(ground, ((PedState) Owner).Anchor3 * 5f);
            Offset.Z = (float) (ground.Z + 0.5);
          }
          cachedPosition = new Vector3();
          spawnOffset = new Vector3();
          Engine.NativeCalls.een(body, 2.0);
          // Distance and both timestamps start over on every new placement, so values from an
          // earlier run never carry into this one.
          accumulatedDistance = 0.0;
          isEngaged = true;
          lastTickTime = Microsoft.VisualBasic.DateAndTime.Now;
          lastSpawnTime = GetCurrentTime8();
        }

        /// <summary>
        /// Only while PainLevel is 1 to 3: clears the handle list and zeroes Destination. At 0 or
        /// at 4 and above nothing changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ClearEntries(
          Entity entity,
          Vector3 offset = default (Vector3))
        {
          bool active = PainLevel > 0 && PainLevel < 4;
          if (!active)
            return;
          hasInitialized = true;
          ClearList(handles);
          Destination = new Vector3();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasPositiveCount()
        {
          return PainLevel > 0;
        }
      }
    }
  }
}
