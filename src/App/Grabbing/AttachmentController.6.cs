using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Collection = System.Collections.IEnumerable;
namespace App.Grabbing
{
    public partial class AttachmentController
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void TrackEntity(GTA.Entity o)
        {
            if (!ProcessedHandles.Contains(o.Handle))
            {
                ProcessedHandles.Add(GetEntityHandle(o));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClearState()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateEntities()
        {
            // Nothing is attached unless Target2 passes ecz; the same call gates Attachment
            // further down.
            if (!Engine.NativeCalls.ecz(Target2))
            {
                return;
            }

            if (IsGrounded)
            {
                // While grounded, a false ApplyFade stops the whole update, so UpdateProp and
                // every attach below wait until the fade reports success.
                if (!ApplyFade(false))
                {
                    return;
                }

                UpdateProp();
            }

            bool grabbed = IsAirborne && Engine.NativeCalls.edc(Target2);
            if (grabbed)
            {
                // The helper entity is created on one call and used on a later one; the early
                // return gives it a call to come into being before IsEntityValid is checked.
                if ((Spawned == null))
                {
                    Spawned = new Engine.NativeCalls.EntityHandle((string)GetEntityByHandle(43600), Engine.NativeCalls.EntityHandle.TEntType.Vehicles, new GTA.Math.Vector3(), new GTA.Math.Vector3(), false, 50, (GTA.Vehicle)null, GTA.VehicleSeat.Driver);
                    return;
                }

                if (!IsEntityValid(((Engine.NativeCalls.EntityHandle)(Spawned)).htt))
                {
                    return;
                }

                // Two-step chain: the helper is fixed to Target's right forearm with the offsets,
                // then Target2 is fixed to the helper with zero offset and rotation, so Target2
                // inherits the helper's placement.
                Engine.NativeCalls.ehm(((Engine.NativeCalls.EntityHandle)(Spawned)).htt, Target, 0, GetPedBoneIndex(Target, GTA.Bone.SKEL_R_Forearm), Forward, AngleOffset, false, false, false, false, true);
                Engine.NativeCalls.ehm(Target2, ((Engine.NativeCalls.EntityHandle)(Spawned)).htt, 0, 0, new GTA.Math.Vector3(), new GTA.Math.Vector3(), false, false, false, false, true);
                return;
            }

            bool attached = (IsGrounded || IsBikeSeat || IsFrozen || IsAttached2) && Engine.NativeCalls.ecz(Attachment);
            if (attached)
            {
                if (Engine.NativeCalls.edb(Target2))
                {
                    // A ped is only reattached or released when it is not IsGrounded2, is dead, or
                    // WasRecentlyUpdated holds; otherwise it stays on the attach/ragdoll path
                    // below.
                    bool needsUpdate = !IsGrounded2 || !((GTA.Entity)(Target2)).IsAlive || WasRecentlyUpdated();
                    if (needsUpdate)
                    {
                        if (QueryFlagF(Target2))
                        {
                            GTA.Bone bone = DefaultBone;
                            // A non-default CurrentBone is used for this one attach and then
                            // reset, so the swap applies once and later calls fall back to
                            // DefaultBone.
                            if (!(CurrentBone == DefaultBone))
                            {
                                bone = CurrentBone;
                                CurrentBone = DefaultBone;
                            }

                            Engine.NativeCalls.ehn(Target2, Attachment, QueryIntB((GTA.Ped)(Target2), (int)bone), 0, ZeroVector(), ZeroVector(), ZeroVector(), IsFlagged, 0d, false, false, false, 0);
                            return;
                        }

                        LastCheckTime = Microsoft.VisualBasic.DateAndTime.Now;
                        bool active = ((GTA.Entity)(Target2)).IsAlive && !IsModeActive();
                        if (active)
                        {
                            DateTime now = Microsoft.VisualBasic.DateAndTime.Now;
                            TimeSpan elapsed = now.Subtract(StartTime2);
                            // Clearing tasks is throttled to once per 500 ms of StartTime2;
                            // DetachEntity still runs on every call while the ped is alive and the
                            // mode is inactive.
                            if (elapsed.TotalMilliseconds > 500d)
                            {
                                StartTime2 = GetNow();
                                ClearAllTasks(GetPedTask((GTA.Ped)(Target2)));
                            }

                            DetachEntity(Target2);
                        }

                        // The ragdoll call runs even when the ped was not alive and nothing was
                        // detached.
                        Engine.NativeCalls.ecy((GTA.Ped)(Target2), -1, -1, (Engine.NativeCalls.TRagdollType)(-666), true, true, false);
                        return;
                    }

                    if (Engine.NativeCalls.ecg(Target2))
                    {
                        // Disabling then re-enabling ragdoll before clearing tasks; the pair
                        // leaves ragdoll enabled afterwards.
                        SetPedCanRagdoll((GTA.Ped)(Target2), false);
                        SetPedCanRagdoll((GTA.Ped)(Target2), true);
                        ClearAllTasks(GetPedTask((GTA.Ped)(Target2)));
                    }
                    else
                    {
                        Engine.NativeCalls.ehm(Target2, Target, 0, ((GTA.Ped)(Target)).GetBoneIndex(AttachBone), LocalOffset + Forward, AddVectors(new GTA.Math.Vector3(90f, 0f, 170f), AngleOffset), false, false, false, true, true);
                    }

                    // Pain type is set on both branches above, whether the ped was reset or
                    // attached to AttachBone.
                    SetPainType((GTA.Ped)(Target2), Engine.NativeCalls.TPainType.pain_long);
                    return;
                }

                GTA.Math.Vector3 offset = GTA.Math.Vector3.Zero;
                if (Engine.NativeCalls.edc(Target2))
                {
                    // The offset is taken from Target2's bone BoneRef relative to Target2 itself,
                    // then lowered by 0.2 on Z for the helper attach below.
                    offset = GetOffsetFromWorld(Target2, Engine.NativeCalls.ene(Target2, QueryIntC(Target2, BoneRef)));
                    if ((Spawned == null))
                    {
                        Spawned = new Engine.NativeCalls.EntityHandle((string)GetEntityByHandle(43600), Engine.NativeCalls.EntityHandle.TEntType.Vehicles, new GTA.Math.Vector3(), new GTA.Math.Vector3(), false, 50, (GTA.Vehicle)null, GTA.VehicleSeat.Driver);
                        return;
                    }

                    // If the helper is not valid this call attaches nothing and still returns.
                    if (IsEntityValid(((Engine.NativeCalls.EntityHandle)(Spawned)).htt))
                    {
                        Engine.NativeCalls.ehm(((Engine.NativeCalls.EntityHandle)(Spawned)).htt, Attachment, 0, 0, AddVectors(offset + new GTA.Math.Vector3(0f, 0f, -0.2f), Forward), AddVectors(new GTA.Math.Vector3(45f, 0f, 0f), AngleOffset), false, false, false, false, true);
                        Engine.NativeCalls.ehm(Target2, ((Engine.NativeCalls.EntityHandle)(Spawned)).htt, 0, 0, new GTA.Math.Vector3(), new GTA.Math.Vector3(), false, false, false, false, true);
                    }

                    return;
                }

                if (IsAttached2)
                {
                    Engine.NativeCalls.ehm(Target2, Attachment, 0, 0, AddVectors(HandOffset, Forward), AddVectors(HandRotation, AngleOffset), false, false, false, false, true);
                }
                else
                {
                    // offset is still zero here, because only the edc branch above computes it,
                    // and that branch always returns.
                    Engine.NativeCalls.ehn(Target2, Attachment, 0, 0, AddVectors(offset, Forward), AngleOffset, ZeroVector(), false, 0d, false, false, false, 0);
                }

                return;
            }

            GTA.Math.Vector3 kj = new GTA.Math.Vector3(0.5f, 0f, 0f);
            if (QueryFlagB(Target2))
            {
                // kj.Z is 0, so the X term is 0 and the position reduces to BaseOffset.
                Engine.NativeCalls.ehm(Target2, Target, 0, QueryIntB(Target, 24818), AddVectors(new GTA.Math.Vector3((float)(kj.Z * 0.5), 0f, 0f), BaseOffset), new GTA.Math.Vector3(0f, 90f, 0f), false, false, false, false, true);
                return;
            }

            ((GTA.Entity)(Target2)).Rotation = ZeroVector();
            double heightDiff = 0d;
            if (QueryFlagC(Target2))
            {
                // heightDiff is the absolute Z gap between bone 0 and a named bone of Target2; it
                // lengthens the 0.95 X offset, e.g. a 0.3 gap gives 1.25.
                heightDiff = AbsoluteValue(GTA.Native.Function.Call<GTA.Math.Vector3>(GTA.Native.Hash.GET_WORLD_POSITION_OF_ENTITY_BONE, ToInputArgEntity(Target2), ToInputArgInt(0)).Z - GTA.Native.Function.Call<GTA.Math.Vector3>(GTA.Native.Hash.GET_WORLD_POSITION_OF_ENTITY_BONE, ToInputArgEntity(Target2), GTA.Native.Function.Call<int>(GTA.Native.Hash.GET_ENTITY_BONE_INDEX_BY_NAME, (GTA.Entity)(Target2), ToInputArgString(GetEntityByHandle(41226)))).Z);
            }

            int boneIndex = QueryIntB(Target, 24818);
            GTA.Math.Vector3 position;
            // When PreviousFlag is set, BaseOffset is left out of the position; otherwise it is
            // added together with ExtraOffset.
            if (PreviousFlag)
            {
                position = AddVectors(new GTA.Math.Vector3((float)(0.95 + heightDiff), 0f, 0f) + ExtraOffset, Forward);
            }
            else
            {
                position = AddVectors(AddVectors(new GTA.Math.Vector3((float)(0.95 + heightDiff), 0f, 0f) + BaseOffset, ExtraOffset), Forward);
            }

            GTA.Math.Vector3 rotation = AddVectors(new GTA.Math.Vector3(0f, 90f, 0f), AngleOffset);
            // The same QueryFlagC that lengthened the offset decides whether the attach goes
            // through the helper entity or straight to Target.
            if (QueryFlagC(Target2))
            {
                if ((Spawned == null))
                {
                    Spawned = new Engine.NativeCalls.EntityHandle((string)GetEntityByHandle(43600), Engine.NativeCalls.EntityHandle.TEntType.Vehicles, new GTA.Math.Vector3(), new GTA.Math.Vector3(), false, 50, (GTA.Vehicle)null, GTA.VehicleSeat.Driver);
                    return;
                }

                if (IsEntityValid(((Engine.NativeCalls.EntityHandle)(Spawned)).htt))
                {
                    Engine.NativeCalls.ehm(((Engine.NativeCalls.EntityHandle)(Spawned)).htt, Target, 0, boneIndex, position, rotation, false, false, false, false, true);
                    Engine.NativeCalls.ehm(Target2, ((Engine.NativeCalls.EntityHandle)(Spawned)).htt, 0, 0, new GTA.Math.Vector3(), new GTA.Math.Vector3(), false, false, false, false, true);
                }
            }
            else
            {
                Engine.NativeCalls.ehm(Target2, Target, 0, boneIndex, position, rotation, false, false, false, false, true);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CheckReady()
        {
            // The result is true whenever the prop state is active; only otherwise is IsCarryReady
            // consulted.
            bool addFire = true;
            if (!(IsPropStateActive(Config)))
            {
                addFire = IsCarryReady(Controller);
            }

            return addFire;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ApplyBlend()
        {
            // Returns early when the carry animation already plays, so it is not restarted every
            // call.
            bool exists = Engine.NativeCalls.efc(Target, AnimDict2, AnimName2, 1d);
            if (exists)
            {
                return;
            }

            Engine.NativeCalls.eeo(Target, AnimDict2, AnimName2, 8d, Engine.NativeCalls.animFlags.normal, false, 1d, 0d, true);
            // A ratio of 1 is the value the animation starts with here, so efj only runs for other
            // ratios.
            if (BlendRatio != 1)
            {
                Engine.NativeCalls.efj(Target, AnimDict2, AnimName2, BlendRatio);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ApplyImpulse()
        {
            Engine.NativeCalls.eef(Target, AnimDict2, AnimName2, 1.5);

        }
    }
}
