using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using GTA.Native;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public double GetElapsedSeconds()
            {
                var num = 1.0;
                var time = GetNow();
                var span = time.Subtract(this.LastUpdate4);
                // Capped at one second, so a long pause or a first call with an old LastUpdate4
                // never yields a huge step; e.g. 250 ms gives 0.25, 4000 ms gives 1.0.
                var num2 = MinDouble(num, span.TotalMilliseconds / 1000d);
                return num2;
            }

            /// <summary>
            /// Caps only horizontal speed to num; vertical velocity is dropped from the check and
            /// the result, so the new velocity has zero Z.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ApplyPush(double num)
            {
                Vector3 vector2;
                var flag1 = IsPedRagdoll(this.Target);
                if(flag1)
                {
                    // A ragdolling ped is left alone so its physics are not overwritten.
                    return;
                }
                vector2 = GetEntityVelocity(this.Target);
                vector2.Z = 0f;
                var flag2 = vector2.Length() <= num;
                if(flag2)
                {
                    return;
                }
                // Keeps the horizontal direction and rescales to num; e.g. (6, 8, z) with num 5
                // becomes (3, 4, 0).
                SetEntityVelocity(this.Target, ScaleVector(Vector3.Normalize(vector2), (float) num));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool TryPlayAnimation(bool result, double num2 = 1d)
            {
                // The main clip is used unless a slide is active while airborne or result is true;
                // otherwise the two-stage clip pair below is used.
                var flag1 = !result && (!this.CheckSlide() || !this.IsAirborne);
                if(flag1)
                {
                    var flag2 = !Engine.NativeCalls.efc(this.Target, this.AnimDictionary, this.AnimName, 1d);
                    if(flag2)
                    {
                        Engine.NativeCalls.eeo(this.Target, this.AnimDictionary, this.AnimName, 8d, Engine.NativeCalls.animFlags.repeat, false, 1d, 0d, true);
                        this.IsPlaying = true;
                        // Returns false on the tick a clip is started and true once it is already
                        // running.
                        return false;
                    }
                    var flag3 = this.IsArmed;
                    if(flag3)
                    {
                        Engine.NativeCalls.efj(this.Target, this.AnimDictionary, this.AnimName, 1d);
                    }
                    return true;
                }
                var flag4 = !Engine.NativeCalls.efc(this.Target, LookupValue(0x20d0), Localization.HashLookup.kgy(49188), 1d);
                if(flag4)
                {
                    Engine.NativeCalls.eeo(this.Target, Localization.HashLookup.kgy(0x20d0), LookupValue(49188), 8d * num2, (Engine.NativeCalls.animFlags) (Engine.NativeCalls.animFlags.looping | Engine.NativeCalls.animFlags.repeat), false, 1d, 0.375474381446838, true);
                    this.IsPlaying = true;
                    return false;
                }
                // Both clips in the pair start at a fixed phase offset, and the same offset is
                // passed to ScheduleEffect once the clip is running.
                ScheduleEffect(this.Target, LookupValue(0x20d0), Localization.HashLookup.kgy(49188), 0.375474381446838);
                var flag5 = !Engine.NativeCalls.efc(this.Target, LookupValue(0x2076), Localization.HashLookup.kgy(49254), 1d);
                if(flag5)
                {
                    Engine.NativeCalls.eeo(this.Target, LookupValue(0x2076), LookupValue(49254), 8d * num2, Engine.NativeCalls.animFlags.unk2_air, false, 1d, 0.14, true);
                    return false;
                }
                ScheduleEffect(this.Target, LookupValue(0x2076), LookupValue(49254), 0.14);
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void UpdateBlend2()
            {
                var damageDone = this.IsPlaying;
                if(!damageDone)
                {
                    return;
                }
                // Clears the flags before blending out so later calls return at once until a clip
                // is started again.
                this.IsPlaying = false;
                this.IsDisabled2 = false;
                Engine.NativeCalls.eef(this.Target, this.AnimDictionary, this.AnimName, 1.5);
                var num = 1.5;
                var flag4 = !this.IsEnabled;
                if(flag4)
                {
                    // A higher blend value is passed for the paired clips when IsEnabled is false.
                    num = 10d;
                }
                Engine.NativeCalls.eef(this.Target, LookupValue(0x2076), LookupValue(49254), num);
                Engine.NativeCalls.eef(this.Target, Localization.HashLookup.kgy(0x20d0), Localization.HashLookup.kgy(49188), num);
                this.Radius = 0d;
                this.IsInitialized = true;
                // Ends the glide by capping horizontal speed at 8.
                ApplyPush(8d);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool TryMoveEntity(Vector3 vec, Entity targetedEntity, short maxDistance = 80, double minSpeed = 1d, bool shouldCheckSpeed = true)
            {
                var flag1 = IsValidEntity(targetedEntity);
                if(flag1)
                {
                    // Range grows with the target's speed; the checked cast throws
                    // OverflowException if the rounded sum exceeds short.MaxValue.
                    var flag3 = this.UpdateTargeting(PedState.GetEntityPosition(targetedEntity), checked((short) Math.Round((double) (maxDistance + PedState.GetEntityVelocity(targetedEntity).Length()))), minSpeed, shouldCheckSpeed);
                    return flag3;
                }
                var flag4 = this.UpdateTargeting(vec, maxDistance, minSpeed, shouldCheckSpeed);
                return flag4;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool CheckSlide()
            {
                var flag1 = this.IsSlideActive && this.IsAirborne;
                return flag1;
            }
        }
    }
}
