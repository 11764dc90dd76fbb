using System;
using GTA;
using GTA.Math;
using System.Runtime.CompilerServices;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void UpdateHeading(GTA.Math.Vector3 target, bool alwaysFlatten = false, double speed = 1)
            {
                // Z is zeroed only when Level2 is 0 and either alwaysFlatten is set or the state
                // is disabled. An enabled state keeps Z in the recorded target unless
                // alwaysFlatten is passed.
                if ((alwaysFlatten || !IsEnabled) && Level2 == 0)
                    target.Z = 0;

                // While enabled, the target is only stored for later and the entity is not turned.
                if (IsEnabled)
                {
                    LastPosition = target;
                    return;
                }

                var rotation = ComputeLocation(((Entity)Target).Rotation);
                // Each call closes 10% of the remaining gap, times speed. For example, from 0
                // toward 90 at speed 1 it moves to 9, and at speed 2 it moves to 18.
                rotation = AddVectors(rotation, ScaleVector(ScaleVector(SubtractVectors(target, rotation), 0.1f), (float)speed));
                Engine.NativeCalls.SetEntityRotation(Target, ScaleVector(rotation, 0d), 0, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void UpdatePosition(GTA.Math.Vector3 target, bool alwaysFlatten = false)
            {
                if ((alwaysFlatten || !IsEnabled) && Level2 == 0)
                    target.X = 0;

                if (IsEnabled)
                {
                    LastPosition = target;
                    return;
                }

                var rotation = GetEntityRotation(Target);
                // The same 10% step, with no speed factor.
                rotation = AddVectors(rotation, ScaleVector(target - rotation, 0.1f));
                Engine.NativeCalls.SetEntityRotation(Target, rotation, 0, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void HandleRagdoll()
            {
                bool expired = false;
                // Recovery only triggers after the ped has been falling or ragdolled for more than
                // 500 ms since ragdollStartTime.
                if (((Ped)Target).IsFalling || IsPedRagdoll(Target))
                {
                    DateTime now = GetNow();
                    TimeSpan elapsed = now.Subtract(ragdollStartTime);
                    expired = elapsed.TotalMilliseconds > 500;
                }

                if (!expired)
                    return;

                // Restarting the timer makes the next recovery wait another 500 ms.
                ragdollStartTime = GetNow();
                // Velocity is read before the tasks are cleared, so the same momentum can be
                // reapplied afterwards.
                Vector3 velocity = GetEntityVelocity(Target);

                if (((Ped)Target).IsRagdoll)
                {
                    ((Ped)Target).CanRagdoll = false;
                    ((Ped)Target).CanRagdoll = true;
                }

                // The vertical part is dropped so only horizontal momentum carries over.
                velocity.Z = 0;
                ClearTasks();
                SetEntityVelocity(Target, velocity);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ClearTasks()
            {
                // Tasks are cleared only on a living entity.
                if (IsEntityAlive(Target))
                    ((Tasks)GetPedTask(Target)).ClearAllImmediately();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void PlayEffects(double scale = 2)
            {
                // This is a one-shot. The flag is cleared before playing, so repeat calls do
                // nothing until NeedsReset is set again.
                if (!NeedsReset)
                    return;

                NeedsReset = false;
                Engine.NativeCalls.PlayEffectOnEntity(Target, LookupValue(46368), LookupValue(46356), scale);
                Engine.NativeCalls.PlayEffectOnEntity(Target, ToBone, FromBone, scale);
                Engine.NativeCalls.PlayEffectOnEntity(Target, Localization.HashLookup.Resolve(8134), LookupValue(48896), 1.5);
                Engine.NativeCalls.PlayEffectOnEntity(Target, LookupValue(11324), LookupValue(48912), 1.5);
                Engine.NativeCalls.PlayEffectOnEntity(Target, Localization.HashLookup.Resolve(11388), LookupValue(48912), 1.5);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void PlayImpactEffects(double scale = 1)
            {
                Engine.NativeCalls.PlayEffectOnEntity(Target, LookupValue(9260), LookupValue(48924), 1.5 * scale);
                Engine.NativeCalls.PlayEffectOnEntity(Target, LookupValue(9260), LookupValue(48956), 1.5 * scale);
                Engine.NativeCalls.PlayEffectOnEntity(Target, LookupValue(8232), LookupValue(47262), 1.5 * scale);
                Engine.NativeCalls.PlayEffectOnEntity(Target, LookupValue(8516), LookupValue(46316), 1.5 * scale);
                // The base effects play at double scale, so scale 1 gives 2. They still only play
                // if NeedsReset is set.
                PlayEffects(2 * scale);
            }
        }
    }
}
