using GTA;
using GTA.Math;
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Engine;
using Localization;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            internal partial class HazardSnapshot
            {
                /// <summary>
                /// Tracks a ped from flight until impact, then runs a timed particle-and-fade
                /// phase. Update signals the end of each phase by throwing, so callers must catch
                /// to drop the snapshot.
                /// </summary>
                public HazardSnapshot(PedState state, Ped subjectPed)
                {
                    this.intensity = 0.5;
                    this.owner = state;
                    this.ped = subjectPed;
                    this.lastTime = DateAndTime.Now;
                    // Seeded at (100,100,100) so the first blocked check sees a large velocity
                    // change and cannot trigger before the smoothed velocity has caught up.
                    this.offset = new Vector3(1f, 1f, 1f) * 100f;
                    this.mode = 1;
                }

                public void Update()
                {
                    Ped subject = (Ped)this.ped;
                    if (this.mode == 1)
                    {
                        // In flight mode, giving up after 2 seconds without a qualifying impact
                        // ends tracking by throwing.
                        double elapsed = DateAndTime.Now.Subtract(this.lastTime).TotalMilliseconds;
                        if (elapsed > 2000.0)
                        {
                            throw new Exception(HashLookup.kgy(64068));
                        }

                        // Exponential smoothing of velocity: each tick moves 21% of the way toward
                        // the current velocity, so a sudden stop shows up as a gap between offset
                        // and Velocity.
                        this.offset = this.offset + (subject.Velocity - this.offset) * 0.21f;
                        Vector3 direction = Vector3.Normalize(subject.Velocity);
                        // Probes one unit ahead along the direction of travel, ignoring the ped
                        // itself.
                        RaycastResult hit = World.Raycast(subject.Position, subject.Position + direction, IntersectOptions.Everything, subject);
                        bool blocked = false;
                        if (hit.DitHitAnything)
                        {
                            if (hit.DitHitEntity)
                            {
                                // Hitting the owner's target never counts, and only entities whose
                                // model diagonal exceeds 2 units count as obstacles.
                                if (!NativeCalls.eqb(hit.HitEntity, ((PedState)this.owner).Target))
                                {
                                    Vector3 dimensions = hit.HitEntity.Model.GetDimensions();
                                    if (dimensions.Length() > 2.0)
                                    {
                                        blocked = true;
                                    }
                                }
                            }
                            else
                            {
                                // Normal and velocity are unit vectors, so their difference is
                                // under 1 only when the angle between them is under 60 degrees. At
                                // 90 degrees the length is about 1.41.
                                Vector3 difference = Vector3.Normalize(hit.SurfaceNormal) - Vector3.Normalize(subject.Velocity);
                                if (difference.Length() < 1f)
                                {
                                    blocked = true;
                                }
                            }
                        }

                        if (!blocked)
                        {
                            // A fatter 0.35 capsule retry catches glancing contacts the thin ray
                            // missed.
                            hit = World.RaycastCapsule(subject.Position, subject.Position + direction, 0.35f, IntersectOptions.Everything, subject);
                            if (hit.DitHitAnything)
                            {
                                if (hit.DitHitEntity)
                                {
                                    if (!NativeCalls.eqb(hit.HitEntity, ((PedState)this.owner).Target))
                                    {
                                        Vector3 dimensions = hit.HitEntity.Model.GetDimensions();
                                        if (dimensions.Length() > 2.0)
                                        {
                                            blocked = true;
                                        }
                                    }
                                }
                                else
                                {
                                    Vector3 difference = Vector3.Normalize(hit.SurfaceNormal) - Vector3.Normalize(subject.Velocity);
                                    if (difference.Length() < 1f)
                                    {
                                        blocked = true;
                                    }
                                }
                            }
                        }

                        if (blocked)
                        {
                            // Counts as an impact only if the actual velocity is within 15 of the
                            // smoothed velocity. For example, smoothed (20,0,0) against actual
                            // (8,0,0) gives 12 and qualifies.
                            Vector3 velocityChange = this.offset - subject.Velocity;
                            if (velocityChange.Length() < 15f)
                            {
                                this.mode = 2;
                                this.lastTime = DateAndTime.Now;
                                // Backdating by 1h1m1s makes the 25 ms burst check pass on the
                                // very first tick of mode 2.
                                this.endedAt = DateAndTime.Now.Subtract(new TimeSpan(1, 1, 1));
                            }
                        }
                    }
                    else if (this.mode == 2)
                    {
                        // Bursts are rate-limited to one round every 25 ms.
                        if (DateAndTime.Now.Subtract(this.endedAt).TotalMilliseconds > 25.0)
                        {
                            this.endedAt = DateAndTime.Now;
                            if (NativeCalls.equ())
                            {
                                List<Bone> bones = new List<Bone>();
                                bones.Add(Bone.SKEL_Head);
                                bones.Add(Bone.SKEL_Spine2);
                                bones.Add(Bone.IK_L_Foot);
                                bones.Add(Bone.IK_R_Foot);
                                bones.Add(Bone.SKEL_L_UpperArm);
                                bones.Add(Bone.SKEL_R_UpperArm);
                                bones.Add(Bone.IK_L_Hand);
                                bones.Add(Bone.IK_R_Hand);
                                foreach (Bone bone in bones)
                                {
                                    // Each bone gets a burst with random rotation in [-90, 90) per
                                    // axis. Scale grows with intensity, from 0.75 up to 1.5.
                                    NativeCalls.efv(NativeCalls.dzr, HashLookup.kgy(70560), HashLookup.kgy(45392), NativeCalls.eqv(subject.GetBoneCoord(bone)), new Vector3(((Random)randomSource).Next(-90, 90), ((Random)randomSource).Next(-90, 90), ((Random)randomSource).Next(-90, 90)), 1.5 * this.intensity, 1.0);
                                }

                                if (this.intensity < 1.0)
                                {
                                    // Intensity steps 0.5, 0.85, 1.2 and then clamps to 1.0 on the
                                    // next round.
                                    this.intensity += 0.35;
                                }
                                else
                                {
                                    this.intensity = 1.0;
                                }
                            }
                        }

                        if (subject.Alpha > 0)
                        {
                            // Alpha drops by 5 per tick and is clamped at zero.
                            subject.Alpha = subject.Alpha - 5;
                        }
                        else
                        {
                            subject.Alpha = 0;
                        }

                        // The fade phase lasts 500 ms from impact. Only a dead ped that is not the
                        // player character is deleted before the throw ends tracking.
                        if (DateAndTime.Now.Subtract(this.lastTime).TotalMilliseconds > 500.0)
                        {
                            bool remove = !subject.IsAlive && !NativeCalls.eqb(this.ped, Game.Player.Character);
                            if (remove)
                            {
                                subject.Delete();
                            }

                            throw new Exception(HashLookup.kgy(17030));
                        }
                    }
                }
            }

            public partial class ControllerEvent
            {
                public Vector3 targetPosition;
                public Vector3 currentPosition;
                public Vector3 offsetDirection;
                public double offsetDistance;
                public Vector3 velocity;
                private int effectHandle;
                private int secondaryHandle;
                private DateTime startTime;
                public double speed;
                public double maxDistance;

                /// <summary>
                /// Moves a looping effect toward targetPosition and throws once it is done. Callers
                /// must catch the exception to discard this object.
                /// </summary>
                public void Update()
                {
                    // Every second the effect is stopped and recreated at the current position. A
                    // fresh instance has startTime unset, so its first tick creates it.
                    if (DateAndTime.Now.Subtract(this.startTime).TotalMilliseconds > 1000.0)
                    {
                        this.CreateEffect();
                    }

                    if (this.effectHandle <= 0)
                    {
                        // If creation was skipped or failed, the handle stays at or below zero and
                        // the event ends.
                        throw new Exception(HashLookup.kgy(64068));
                    }

                    // Each tick advances by 10% of velocity times speed.
                    this.currentPosition = this.currentPosition + this.velocity * 0.1f * (float)this.speed;
                    NativeCalls.egf(this.effectHandle, NativeCalls.eqv(this.currentPosition - this.offsetDirection * (float)this.offsetDistance), new Vector3(-90f, 0f, -5f));
                    // The ratio of remaining distance to maxDistance sets both the trailing offset
                    // (0.75 per unit) and the scale, which never goes below 0.1. Reaching 1.0 or
                    // more means at least maxDistance away.
                    double progress = this.currentPosition.DistanceTo(this.targetPosition) / this.maxDistance;
                    this.offsetDistance = progress * 0.75;
                    NativeCalls.egg(this.effectHandle, Math.Max(0.1, 1.0 * progress));
                    if (progress >= 1.0)
                    {
                        this.UpdateFade();
                        throw new Exception(HashLookup.kgy(17030));
                    }
                }

                private void UpdateFade()
                {
                    if (this.effectHandle > 0)
                    {
                        NativeCalls.eqg(this.effectHandle, GetPlayerCharacter(Game.Player), 500, -1.0, 1.0, true);
                    }

                    if (this.secondaryHandle > 0)
                    {
                        NativeCalls.eqg(this.secondaryHandle, GetPlayerCharacter(GetLocalPlayer()), 500, -1.0, 1.0, true);
                    }
                }

                private void CreateEffect()
                {
                    this.startTime = DateAndTime.Now;
                    // Stops any prior instance before spawning, so each handle maps to only one
                    // live effect.
                    this.UpdateFade();
                    if (NativeCalls.equ())
                    {
                        this.effectHandle = NativeCalls.efw(NativeCalls.dzr, HashLookup.kgy(70592), HashLookup.kgy(45392), NativeCalls.eqv(this.currentPosition - this.offsetDirection * (float)this.offsetDistance), new Vector3(-90f, 0f, -5f), 0.1, 1.0, false, -1, null, -1.0, -1.0, true);
                    }
                }
            }
        }
    }
}
