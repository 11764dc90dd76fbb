using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Management;
using System.Media;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using Timer = System.Timers.Timer;

namespace Combat
{
    public partial class PedScript : GTA.Script
    {
        private partial class PedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ApplyBlast()
            {
                if (!(Phase > 0))
                {
                    return;
                }

                if (IsFlightReady())
                {
                    StopEffects();
                    return;
                }

                // The slam only continues while IsActive is false and IsBusy2 is false; otherwise
                // every effect is stopped.
                bool canProceed = IsActive ? false : !IsBusy2;
                if (!canProceed)
                {
                    StopEffects();
                    return;
                }

                // In phase 1 the target must already be moving down faster than 25 units per
                // second (VerticalSpeed below -25); anything slower cancels the move.
                bool risingTooSlowly = Phase == 1 && VerticalSpeed > -25.0;
                if (risingTooSlowly)
                {
                    StopEffects();
                    return;
                }

                if (Phase == 1)
                {
                    DateTime now = GetNow();
                    TimeSpan timeSpan = now.Subtract(LastTime);
                    // A phase 1 that lasts longer than 1500 ms is cancelled, but execution still
                    // falls through to the animation check on this same call.
                    if (timeSpan.TotalMilliseconds > 1500.0)
                    {
                        StopEffects();
                    }

                    // Phase 2 is entered only once the animation is seen as playing, so the first
                    // call in phase 1 normally starts it and a later call advances.
                    bool notPlaying = !Engine.NativeCalls.efc(Target, Localization.HashLookup.kgy(8400), Localization.HashLookup.kgy(47680), 1.0);
                    if (notPlaying)
                    {
                        Engine.NativeCalls.eeo(Target, LookupValue(8400), LookupValue(47680), 12.0, Engine.NativeCalls.animFlags.unk2_air, false, 1.0, 0.27, true);
                    }
                    else
                    {
                        Phase = 2;
                    }

                    return;
                }

                if (Phase == 2)
                {
                    // Velocity is forced straight down at 15 on every phase 2 pass so the cast
                    // below starts from a falling body.
                    SetEntityVelocity(Target, ScaleVector(GetWorldDown(), 15f));
                    RaycastResult raycastResult = CapsuleCastAgainst(((Entity)Target).Position, AddVectors(GetEntityPosition(Target), ScaleVector(GetWorldDown(), (float)ReachDistance)), 0.2f, IntersectOptions.Everything, Target);
                    GTA.Math.Vector3 position = GetEntityPosition(Target);
                    GTA.Math.Vector3 impactPoint = Engine.NativeCalls.edr(position.Around(0.3f) + GetWorldUp() * 2f);

                    bool landed;
                    // When the cast hits an entity, landing also requires the ground point to lie
                    // within 0.7 of the target; a miss, or a hit on anything else, always counts
                    // as landed.
                    if (raycastResult.DitHitAnything && raycastResult.DitHitEntity)
                    {
                        landed = impactPoint.DistanceTo(GetEntityPosition(Target)) < 0.7;
                    }
                    else
                    {
                        landed = true;
                    }

                    List<Entity> list = new List<Entity>();
                    if (raycastResult.DitHitEntity)
                    {
                        list.Add(raycastResult.HitEntity);
                    }

                    // Search radius grows with Intensity2, e.g. Intensity2 = 1.5 gives a 15 unit
                    // radius.
                    Entity[] array = (Entity[])FindNearbyEntities(GetEntityPosition(Target), (float)(10.0 * Intensity2));
                    for (int i = 0; i < array.Length; i++)
                    {
                        Entity entity = array[i];
                        // A failure on one entity is recorded and cleared so the loop carries on
                        // with the rest.
                        try
                        {
                            // The target, entities attached to it, and the cast hit (already added
                            // above) are left out, so nothing is listed twice.
                            bool include = IsValidEntity(entity)
                                && !IsEqualObjects(entity, Target)
                                && !IsAttachedTo4(entity, Target)
                                && !IsEqualObjects(entity, raycastResult.HitEntity);
                            if (include)
                            {
                                list.Add(entity);
                            }
                        }
                        catch (Exception ex)
                        {
                            SetErrorState(ex);
                            ClearErrorState();
                        }
                    }

                    if (landed)
                    {
                        // With Intensity2 = 1, the decal size lies in [1, 4) and the particle
                        // scale in [2, 3).
                        double decalSize = Intensity2 * 1.0 + NextRandomDouble(PedScript.randomSource) * 3.0;
                        double particleScale = Intensity2 + 1.0 + NextRandomDouble(PedScript.randomSource);
                        List<Engine.NativeCalls.TDecalTypes> list2 = new List<Engine.NativeCalls.TDecalTypes>();
                        list2.Add(Engine.NativeCalls.TDecalTypes.bang_concrete_bang);
                        list2.Add(Engine.NativeCalls.TDecalTypes.bang_concrete_bang2);
                        Engine.NativeCalls.eir(impactPoint, list2[NextRandomInt(PedScript.randomSource, 0, list2.Count)], decalSize, decalSize, 20.0, 1.0, 0.1, 0.1, 0.1);
                        Engine.NativeCalls.efv(Target, LookupValue(47354), LookupValue(45392), OffsetFromWorld(Target, AddVectors(Engine.NativeCalls.edr(GetPedBonePosition(Target, Bone.IK_L_Foot)), GetWorldUp() * 0.2f)), ZeroVector(), particleScale, 1.0);
                        Engine.NativeCalls.efv(Target, LookupValue(47354), LookupValue(45392), OffsetFromWorld(Target, AddVectors(ComputeDirection(GetPedBonePosition(Target, Bone.IK_R_Foot)), GetWorldUp() * 0.2f)), ZeroVector(), particleScale, 1.0);
                        if (IsActive)
                        {
                            GameplayCamera.Shake(CameraShake.MediumExplosion, 0.05f);
                        }

                        // The sound plays only above 0.5 intensity, with volume 0.4 × Intensity2,
                        // e.g. 0.4 at an intensity of 1.
                        if (Intensity2 > 0.5)
                        {
                            Engine.NativeCalls.ekw(ConcatStrings(GetSessionValue(), LookupValue(48854)), Target, false, 0.4 * Intensity2, 150.0, false, false, 0.0);
                        }
                    }

                    // Phase 3 is set whether or not a landing was detected, so phase 2 always
                    // lasts exactly one call.
                    Phase = 3;
                    return;
                }

                if (Phase == 3)
                {
                    Engine.NativeCalls.efj(Target, LookupValue(8400), LookupValue(47680), 0.01);
                    ApplyWeightedEffect(Target, Localization.HashLookup.kgy(8400), LookupValue(47680), 0.289);
                    DateTime now = DateAndTime.Now;
                    TimeSpan timeSpan = now.Subtract(LastTime);
                    if (timeSpan.TotalMilliseconds > IntervalMs)
                    {
                        StopEffects();
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void StopEffects()
            {
                // Does nothing when already idle, so repeated calls are harmless and the animation
                // is stopped only once.
                bool flag = Phase > 0;
                if (!flag)
                {
                    return;
                }

                Phase = 0;
                IsBusy2 = false;
                Engine.NativeCalls.eef(Target, LookupValue(8400), Localization.HashLookup.kgy(47680), 1.5);
            }
        }
    }
}
