using Engine;
using GTA;
using GTA.Math;
using GTA.Native;
using Localization;
using Microsoft.VisualBasic;
using ScriptHost;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
namespace Combat
{
  public partial class PedScript : Script
  {
    private partial class EntityLightPulse
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void PulseLight()
      {
        DateTime now = GetCurrentTime();
        TimeSpan elapsed = now.Subtract(this.createdAt);
        // Progress is the fraction of a ten-second lifetime. For example, 2500 ms elapsed gives
        // 0.25.
        double progress = elapsed.TotalMilliseconds / 10000.0;
        // Once ten seconds have passed, the pulse ends by throwing, so the caller must treat the
        // exception as the end of the effect.
        if (progress >= 1.0)
          throw new Exception((string) LookupText(17030));
        Vector3 bonePosition = GetBonePosition(this.entity, FindBoneIndex(this.entity, LookupText(45960)));
        Vector3 localOffset = GetLocalOffset(this.entity, bonePosition);
        // Progress is inverted so the intensity fades out. At 2500 ms it is 2000 × 0.75 = 1500,
        // and it falls to 0 at the end.
        progress = 1.0 - progress;
        // The x offset takes only 0 and -0.05, while y and z sweep from -0.1 upward in 0.05 steps.
        // The result is a small grid of lights around the bone.
        for (double dx = 0.0; dx >= -0.05; dx += -0.05)
        {
          for (double dy = -0.1; dy <= 0.1; dy += 0.05)
          {
            for (double dz = -0.1; dz <= 0.1; dz += 0.05)
              DrawLight(((Entity) this.entity).GetOffsetInWorldCoords(AddOffset(localOffset, new Vector3((float) dx, (float) dy, (float) dz))), Color.FromArgb(255, 55, 0), 0.085f, (float) (2000.0 * progress));
          }
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void Reset() => Bootstrap.kjx();

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool HasNoInstance() => ActionHelper.pending == null;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static EntityLightPulse GetInstance() => (EntityLightPulse) ActionHelper.pending;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static DateTime GetCurrentTime() => DateAndTime.Now;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object LookupText(int id) => HashLookup.kgy(id);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static int FindBoneIndex(object target, object boneName) => NativeCalls.eng(target, boneName);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static Vector3 GetBonePosition(object target, int boneIndex) => NativeCalls.ene(target, boneIndex);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static Vector3 GetLocalOffset(object target, Vector3 position) => ((Entity) target).GetOffsetFromWorldCoords(position);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static Vector3 AddOffset(Vector3 first, Vector3 second) => first + second;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void DrawLight(Vector3 position, Color color, float range, float intensity) => World.DrawLightWithRange(position, color, range, intensity);
    }

    private partial class ActionHelper
    {
      private object animSettings;
      public object Ped;
      private List<BoneStrikeEffect> particles;
      private double recoveryRate;
      private bool wasAlive;
      private bool needsRecovery;
      private bool ragdollActive;
      private DateTime ragdollStart;
      private bool isAnimating;
      private Vector3 lastPosition;
      private int lastHealth;
      private bool skipRecovery;
      private bool canRecover;
      private bool isKnockedOut;
      private DateTime checkStart;
      private bool hasStarted;
      private DateTime fallStart;
      private DateTime hitTime;
      private DateTime lastAttackTime;
      private bool isDone;
      internal static object pending;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void ProcessTasks()
      {
        // This only acts on a knocked-out ped, and any failure while killing it is swallowed.
        if (!this.isKnockedOut)
          return;
        try
        {
          if (IsEntityValid(this.Ped))
            KillPed(this.Ped);
        }
        catch (Exception ex)
        {
          SetProjectError(ex);
          ClearProjectError();
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void UpdateRagdollState()
      {
        // A finished sequence runs the knockout handling once more, then signals the end by
        // throwing.
        if (this.isDone)
        {
          this.ProcessTasks();
          throw new Exception((string) GetLocalizedString(46016));
        }
        // After the sequence has started, an empty particle list means every effect is gone. The
        // ped is released into a ragdoll, pushed, and the sequence ends.
        if (this.hasStarted && GetCount(this.particles) == 0)
        {
          if (IsEntityValid(this.Ped))
          {
            SetFrozen(this.Ped, false);
            ClearTasks(GetPedTask(this.Ped));
            NativeCalls.ecy(this.Ped, 2000, 2000, NativeCalls.TRagdollType.try_toStand, true, true, false);
            ApplyForce3(this.Ped, ScaleVector(((PedState) this.animSettings).Anchor3, 5f));
          }
          throw new Exception((string) GetLocalizedString(46032));
        }
        // The loop walks backwards so that RemoveAt in the catch does not shift entries still to
        // be visited.
        for (int index = GetCount(this.particles) - 1; index >= 0; index--)
        {
          try
          {
            DetachParticle(this.particles[index]);
          }
          catch (Exception ex)
          {
            SetProjectError(ex);
            RemoveAt2(this.particles, index);
            Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
          }
        }
        DateTime now = GetNow();
        double fallTime = now.Subtract(this.fallStart).TotalMilliseconds;
        // An active ragdoll ends the sequence once the fall has lasted over 1000 ms or the ped has
        // died, and only after more than 10 ms of ragdoll. Otherwise this tick does nothing more.
        if (this.ragdollActive && (fallTime > 1000.0 || !((Entity) this.Ped).IsAlive))
        {
          DateTime current = GetNow();
          if (current.Subtract(this.ragdollStart).TotalMilliseconds > 10.0)
          {
            this.ProcessTarget();
            throw new Exception((string) GetLocalizedString(17030));
          }
          return;
        }
        bool shouldReact;
        // No reaction happens during the first 5000 ms of a fall. After that, a ped reacts only if
        // it has max health above 300 and can recover, or if it is the player's character.
        if (fallTime <= 5000.0)
          shouldReact = false;
        else if (GetMaxHealth(this.Ped) > 300 && this.canRecover)
          shouldReact = true;
        else
          shouldReact = AreEqual(this.Ped, GetCharacter(GetPlayer()));
        if (shouldReact)
        {
          DateTime hitCheck = DateAndTime.Now;
          // Pulses are throttled to at most one every 500 ms.
          if (hitCheck.Subtract(this.hitTime).TotalMilliseconds > 500.0)
          {
            this.hitTime = GetNow();
            this.Pulse(false);
          }
        }
        Function.Call((Hash) 0x7FB17BA2E7DECA5B, (InputArgument) ToPedArgument(this.Ped), (InputArgument) ToBoolArgument(false));
        // A ped that is not alive is held in a knocked-out state: its tasks are cleared and its
        // health is forced back to 100.
        if (!IsPedAlive(this.Ped))
        {
          // A health drop below the last recorded value while recovery is pending starts the
          // ragdoll timer, but only once.
          if (this.needsRecovery && GetHealth(this.Ped) < this.lastHealth && !this.ragdollActive)
          {
            this.ragdollActive = true;
            this.ragdollStart = GetNow();
          }
          this.wasAlive = true;
          this.needsRecovery = false;
          Function.Call((Hash) 0x71BC8E838B9C6035, (InputArgument) ToPedArgument(this.Ped));
          CallNative((Hash) 0x8D8ACD8388CD99CE, new InputArgument[] { (InputArgument) ToPedArgument(this.Ped) });
          this.isKnockedOut = true;
          ((Tasks) GetPedTask(this.Ped)).ClearAllImmediately();
          ((Entity) this.Ped).Health = 100;
          this.lastHealth = 100;
        }
        else if (!NativeCalls.ecg(this.Ped))
        {
          // When the animation is not playing, it is started and the current health is recorded
          // for the next drop check.
          if (!NativeCalls.efc(this.Ped, HashLookup.kgy(8280), GetLocalizedString(46058), 1.0))
          {
            this.checkStart = GetNow();
            InvokeEffect(this.Ped, HashLookup.kgy(8280), HashLookup.kgy(46058), this.recoveryRate);
            this.lastHealth = GetHealth(this.Ped);
            this.needsRecovery = true;
          }
          else
          {
            bool restart;
            // A pending recovery restarts at once unless it is skipped. Otherwise it restarts only
            // after 2000 ms since the animation began.
            if (this.needsRecovery && !this.skipRecovery)
            {
              restart = true;
            }
            else
            {
              DateTime checkTime = GetNow();
              restart = checkTime.Subtract(this.checkStart).TotalMilliseconds > 2000.0;
            }
            if (restart && !this.ragdollActive)
            {
              this.ragdollActive = true;
              this.ragdollStart = GetNow();
            }
            NativeCalls.eeo(this.Ped, GetLocalizedString(8280), HashLookup.kgy(46058), 8.0, NativeCalls.animFlags.unk2_air, false, 1.0, this.recoveryRate, true);
          }
        }
        else
        {
          if (this.needsRecovery && GetHealth(this.Ped) < this.lastHealth && !this.ragdollActive)
          {
            this.ragdollActive = true;
            this.ragdollStart = GetNow();
          }
          this.needsRecovery = false;
          // Ragdoll is switched off and then on again, in that order, so the ped is left able to
          // ragdoll.
          SetCanRagdoll(this.Ped, false);
          SetCanRagdoll(this.Ped, true);
          ((Tasks) GetPedTask(this.Ped)).ClearAllImmediately();
          this.lastHealth = ((Entity) this.Ped).Health;
        }
        // While knocked out, health is reset to 100 on every update.
        if (this.isKnockedOut)
          SetHealth(this.Ped, 100);
      }
    }
  }
}
