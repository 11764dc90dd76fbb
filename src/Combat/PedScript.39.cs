using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Engine;
using GTA;
using GTA.Math;
using GTA.Native;

namespace Combat
{
    public partial class PedScript : GTA.Script
    {
        private partial class PedState
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private void DrawEntityLights()
            {
                if (!IsActive)
                {
                    return;
                }

                // Vision effects are reapplied only every 100 frames, not on every frame.
                if (PedScript.globalCounter % 100 == 0 && IsActive3)
                {
                    ApplyVisionEffects();
                }

                // The nearby list is rebuilt every 200 frames, and also at once whenever it is
                // empty, so a cleared list is refilled on the next frame.
                if (PedScript.globalCounter % 200 == 0 || GetListCount(NearbyEntities) == 0)
                {
                    CollectNearbyEntities();
                }

                // This check comes after collection so the nearby list stays current even while
                // lights are off.
                if (!IsActive3)
                {
                    return;
                }

                foreach (GTA.Entity entity in NearbyEntities)
                {
                    try
                    {
                        if (!IsValidEntity(entity))
                        {
                            continue;
                        }

                        // An entity that leaves the screen has its alpha reset and is unmarked. If
                        // it comes back it is treated as newly marked and gets its alpha set again
                        // at once.
                        if (!IsEntityOnScreen(entity))
                        {
                            if (NativeCalls.ListContainsHandle(MarkedEntities, GetEntityHandle(entity)))
                            {
                                ResetEntityAlpha(entity);
                                MarkedEntities.Remove(entity);
                            }

                            continue;
                        }

                        bool isNewlyMarked = false;
                        if (!NativeCalls.ListContainsHandle(MarkedEntities, GetEntityHandle(entity)))
                        {
                            MarkedEntities.Add(entity);
                            isNewlyMarked = true;
                        }

                        // Alpha is written when an entity is first marked and then only every 100
                        // frames, which keeps per-frame native calls down.
                        bool refreshAlpha = isNewlyMarked || PedScript.globalCounter % 100 == 0;

                        // Untracked entities are only faded, to 150 or 175 depending on their
                        // state, and get no lights. Tracked ones are set to 200 and lit below.
                        if (!CheckTrackedEntity(entity))
                        {
                            if (NativeCalls.CheckEntityState(entity))
                            {
                                if (refreshAlpha)
                                {
                                    entity.Alpha = 150;
                                }
                            }
                            else if (refreshAlpha)
                            {
                                SetAlpha(entity, 175);
                            }

                            continue;
                        }

                        if (refreshAlpha)
                        {
                            entity.Alpha = 200;
                        }

                        GTA.Ped ped = (GTA.Ped)entity;
                        // Scales with camera distance: 0 to 150 units maps to 0.01 to 1, so a ped
                        // 75 units away gives 0.5 and an alpha of 128. Anything past 150 is
                        // clamped to 1.
                        double intensity = MinDouble(1d, Math.Max(0.01, (double)(GetEntityPosition(entity).DistanceTo(GetCameraPosition()) / 150f)));
                        // Intensity is at most 1, so the rounded value is at most 255 and fits in
                        // a short; the checked cast cannot throw here.
                        short alpha = checked((short)Math.Round(255d * intensity));
                        // Each light is placed half a unit from its bone on the camera's side and
                        // aims back along the camera-to-bone line, so it lights the side facing
                        // the viewer.
                        Vector3 viewDirection = NormalizeVector(SubtractVectors(GetEntityPosition(entity), GetCameraPosition()));
                        NativeCalls.GetProjectedPosition(AddVectors(GetEntityPosition(entity), ScaleVector(Vector3.WorldUp, 2f)));

                        double radius = 0.5;
                        short brightness = 25;
                        Color color = GetWhiteColor();
                        if (IsPedInVehicle(ped))
                        {
                            // A ped in a vehicle gets 25 * 20 = 500 and one on foot gets 25 * 30 =
                            // 750. At intensity 1 the light strength is then 501 or 751.
                            brightness = checked((short)(brightness * 20));
                        }
                        else
                        {
                            brightness = checked((short)(brightness * 30));
                        }

                        // Red takes priority over blue. A ped that matches neither test stays
                        // white.
                        if (IsTargetEligible(ped))
                        {
                            color = Color.FromArgb(255, 0, 0);
                        }
                        else if (IsSpawnable(ped))
                        {
                            color = MakeColor(0, 0, 255);
                        }

                        Vector3 bonePosition = AddVectors(GetPedBonePosition(ped, GTA.Bone.SKEL_Head), GetWorldDown() * 0.025f);
                        DrawSpotLight(SubtractVectors(bonePosition, ScaleVector(viewDirection, 0.5f)), NormalizeVector(bonePosition - GameplayCamera.Position), MakeColor(alpha, color.R, color.G, color.B), (float)radius, (float)(1d + brightness * intensity), 1f, 20f, 0f);

                        radius = 0.7;
                        bonePosition = GetPedBonePosition(ped, GTA.Bone.SKEL_Spine3);
                        World.DrawSpotLight(SubtractVectors(bonePosition, ScaleVector(viewDirection, 0.5f)), NormalizeVector(SubtractVectors(bonePosition, GetCameraPosition())), Color.FromArgb(alpha, color.R, color.G, color.B), (float)radius, (float)(1d + brightness * intensity), 1f, 40f, 0f);

                        bonePosition = GetPedBonePosition(ped, GTA.Bone.SKEL_Pelvis);
                        DrawSpotLight(SubtractVectors(bonePosition, ScaleVector(viewDirection, 0.5f)), Vector3.Normalize(SubtractVectors(bonePosition, GetCameraPosition())), MakeColor(alpha, color.R, color.G, color.B), (float)radius, (float)(1d + brightness * intensity), 1f, 40f, 0f);

                        bonePosition = GetPedBonePosition(ped, GTA.Bone.SKEL_L_Calf);
                        DrawSpotLight(SubtractVectors(bonePosition, ScaleVector(viewDirection, 0.5f)), NormalizeVector(SubtractVectors(bonePosition, GetCameraPosition())), MakeColor(alpha, color.R, color.G, color.B), (float)radius, (float)(1d + brightness * intensity), 1f, 40f, 0f);

                        bonePosition = ped.GetBoneCoord(GTA.Bone.SKEL_R_Calf);
                        DrawSpotLight(bonePosition - ScaleVector(viewDirection, 0.5f), NormalizeVector(SubtractVectors(bonePosition, GetCameraPosition())), MakeColor(alpha, color.R, color.G, color.B), (float)radius, (float)(1d + brightness * intensity), 1f, 40f, 0f);

                        bonePosition = ped.GetBoneCoord(GTA.Bone.SKEL_L_Forearm);
                        World.DrawSpotLight(SubtractVectors(bonePosition, ScaleVector(viewDirection, 0.5f)), NormalizeVector(SubtractVectors(bonePosition, GetCameraPosition())), Color.FromArgb(alpha, color.R, color.G, color.B), (float)radius, (float)(1d + brightness * intensity), 1f, 40f, 0f);

                        bonePosition = ped.GetBoneCoord(GTA.Bone.SKEL_R_Forearm);
                        DrawSpotLight(SubtractVectors(bonePosition, ScaleVector(viewDirection, 0.5f)), Vector3.Normalize(SubtractVectors(bonePosition, GetCameraPosition())), MakeColor(alpha, color.R, color.G, color.B), (float)radius, (float)(1d + brightness * intensity), 1f, 40f, 0f);
                    }
                    catch (Exception ex)
                    {
                        // A failure on one entity is recorded and cleared so the rest of the list
                        // is still drawn this frame.
                        SetErrorState(ex);
                        ProjectData.ClearProjectError();
                    }
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private ActionHelper FindEntry(GTA.Entity entity)
            {
                // Returns the first record whose ped matches, or null if none does.
                ActionHelper result = (ActionHelper)null;
                using (List<ActionHelper>.Enumerator enumerator = PedScript.playerRecords.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ActionHelper item = enumerator.Current;
                        if (IsEqualObjects(item.Ped, entity))
                        {
                            result = item;
                            break;
                        }
                    }
                }
                return result;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private bool HasEntry(GTA.Entity entity) => FindEntry(entity) != null;

            /// <summary>
            /// Gives the ready flag of the first candidate with this slot. It returns false when no
            /// candidate has the slot.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool HasRecordFor(int slot)
            {
                bool result = false;
                using (List<TaskBase>.Enumerator enumerator = Candidates2.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        TaskBase item = enumerator.Current;
                        if (item.slot == slot)
                        {
                            result = item.isReady;
                            break;
                        }
                    }
                }
                return result;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private bool SpawnEffect(GTA.Entity target = null, GTA.Bone bone = GTA.Bone.SKEL_Head)
            {
                // The first call only creates the prop and returns false, so attaching always
                // starts on a later call.
                if (CurrentEffect == null)
                {
                    CurrentEffect = new NativeCalls.EntityHandle((string)NativeCalls.EffectPropModel, NativeCalls.EntityHandle.TEntType.Props, default(Vector3), default(Vector3), false, 50, (GTA.Vehicle)null, GTA.VehicleSeat.Driver);
                    return false;
                }

                var instance = ((NativeCalls.EntityHandle)CurrentEffect).Instance;
                if (!IsValidEntity(instance))
                {
                    return false;
                }

                // The prop is hidden and kept at zero alpha on every call, so it is never visible
                // while attached.
                if (GetVisible(instance))
                {
                    ((GTA.Entity)instance).IsVisible = false;
                }

                ((GTA.Entity)instance).Alpha = 0;
                // The prop must be on the right hand of Target before it is used on a target. The
                // call that does the attaching returns without going further.
                if (!IsAttachedTo4(instance, Target))
                {
                    NativeCalls.AttachEntityToEntity(instance, Target, 0, GetBoneIndex2(Target, GTA.Bone.SKEL_R_Hand), new Vector3(0.138f, 0.129f, -0.025f), default(Vector3), false, false, false, true, true);
                    return true;
                }

                // Only a valid, tracked target is affected. A ready target has the prop attached
                // at the given bone, and any other target is ragdolled instead.
                if (IsValidEntity(target) && CheckTrackedEntity(target))
                {
                    if (IsEntityReady(target))
                    {
                        NativeCalls.AttachEntityPhysically(target, instance, GetBoneIndex2((GTA.Ped)target, bone), 0, default(Vector3), default(Vector3), default(Vector3), false, 0d, false, false, false, 0);
                    }
                    else
                    {
                        NativeCalls.SetPedToRagdoll((GTA.Ped)target, 2000, 2000, (NativeCalls.TRagdollType)(-666), true, true, false);
                    }
                }

                return true;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private void ReleaseEffect()
            {
                if (CurrentEffect != null)
                {
                    ReleaseActor(CurrentEffect);
                }

                // Cleared even when nothing was set, so the next SpawnEffect call always creates a
                // new prop.
                CurrentEffect = null;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool IsRecentlyUpdated()
            {
                TimeSpan elapsed = GetNow().Subtract(LastUpdate3);
                // True when the last update was less than 200 ms ago.
                return elapsed.TotalMilliseconds < 200d;
            }
        }
    }
}
