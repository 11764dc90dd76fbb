using Engine;
using GTA;
using GTA.Math;
using Localization;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ScriptHost;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedTracker
        {
            public partial class EntityHelpers
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 CalculateVector(double value)
                {
                    // The double is passed to ecm, and the Vector3 it returns comes back
                    // unchanged.
                    return NativeCalls.ecm(value);
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsCacheEmpty() => cache == null;
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static PedScript.PedTracker.EntityHelpers GetCache() => (PedScript.PedTracker.EntityHelpers)cache;
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsEntityAlive(object entity) => ((Entity)entity).IsAlive;
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void RemoveListItemAt(object list, int index) => ((List<Entity>)list).RemoveAt(index);
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsValidEntity(object entity)
                {
                    return NativeCalls.ecz(entity);
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetCurrentBlip(object entity) => ((Entity)entity).CurrentBlip;
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetBlipColor(object blip, BlipColor color) => ((Blip)blip).Color = color;
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetBlipName(object blip, object name) => ((Blip)blip).Name = (string)name;
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetPedWeapons(object ped) => ((Ped)ped).Weapons;
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetRelationshipGroup(object ped, int group) => ((Ped)ped).RelationshipGroup = group;
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static DateTime GetNow()
                {
                    return DateAndTime.Now;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetPlayer()
                {
                    return Game.Player;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetPlayerCharacter(object player) => ((Player)player).Character;
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsSameTarget(object first, object second)
                {
                    return NativeCalls.eoz(first, second);
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool MatchesTarget(object first, object second)
                {
                    return NativeCalls.eqb(first, second);
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsPedInVehicle(object ped) => ((Ped)ped).IsInVehicle();
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetEntityPosition(object entity) => ((Entity)entity).Position;
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetWorldUp()
                {
                    return Vector3.WorldUp;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 ScaleVector(Vector3 vector, float factor)
                {
                    return vector * factor;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 AddVectors(Vector3 first, Vector3 second)
                {
                    return first + second;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static RaycastResult RaycastWorld(Vector3 source, Vector3 target, IntersectOptions options)
                {
                    return World.Raycast(source, target, options);
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ClearError()
                {
                    ProjectData.ClearProjectError();
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsHandleValid(object entity)
                {
                    return NativeCalls.edb(entity);
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 GetBoneCoord3(object ped, Bone bone) => ((Ped)ped).GetBoneCoord(bone);
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetPedTask(object ped) => ((Ped)ped).Task;
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void ShootAtTarget(object tasks, Vector3 target, int duration) => ((Tasks)tasks).ShootAt(target, duration);
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void SetKeepTask(object ped, bool keep) => ((Ped)ped).AlwaysKeepTask = keep;
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool IsTrackedBlip(object blip)
                {
                    return NativeCalls.elv(blip);
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void RemoveBlip(object blip) => ((Blip)blip).Remove();
            }
        }

        private class ActionItem
        {
            private object firstEntity;
            private object secondEntity;
            private DateTime lastCheck;
            private bool wasHidden;
            private bool pendingRestore;
            internal static object cachedWatcher;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ActionItem(NativeCalls.EntityHandle first, NativeCalls.EntityHandle second)
            {
                Initialize();
                // Both flags start true, so each one-time enl call in UpdateVisibility is still
                // pending.
                wasHidden = true;
                pendingRestore = true;
                firstEntity = first;
                secondEntity = second;
                // Setting lastCheck to now means the first real check happens at least 100 ms
                // after construction.
                lastCheck = GetCurrentTime();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UpdateVisibility()
            {
                DateTime now = GetCurrentTime();
                TimeSpan elapsed = now.Subtract(lastCheck);
                // Checks run at most every 100 ms. Calls that come sooner return at once, so the
                // game tick can call this every frame.
                if (!(elapsed.TotalMilliseconds > 100d))
                {
                    return;
                }

                // The time is read again rather than reusing now. The next 100 ms window therefore
                // starts after this check.
                lastCheck = GetCurrentTime();
                NativeCalls.EntityHandle first = (NativeCalls.EntityHandle)firstEntity;
                NativeCalls.EntityHandle second = (NativeCalls.EntityHandle)secondEntity;
                // While the second entity of the pair exists, it is kept hidden on every check, so
                // anything that makes it visible again is undone within about 100 ms.
                if (NativeCalls.ecz(second.htt))
                {
                    if (((Entity)second.htt).IsVisible)
                    {
                        SetEntityVisible(second.htt, false);
                    }

                    // wasHidden starts true and is cleared here, so this enl call runs only once
                    // per pair, on the first check that finds the second entity valid.
                    if (wasHidden)
                    {
                        wasHidden = false;
                        NativeCalls.enl(second.htt, 10000, false);
                    }
                }
                else if (!wasHidden)
                {
                    throw new Exception(HashLookup.kgy(17030));
                }

                // The first entity is touched only when it is valid and currently invisible. Once
                // it is shown, later checks return here without doing anything.
                bool firstHidden = IsEntityValid(first.htt) && !((Entity)first.htt).IsVisible;
                if (!firstHidden)
                {
                    return;
                }

                SetEntityVisible(first.htt, true);
                // pendingRestore works like wasHidden but for the first entity, so its enl call
                // also runs only once.
                if (pendingRestore)
                {
                    pendingRestore = false;
                    NativeCalls.enl(first.htt, 10000, false);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void Initialize()
            {
                Bootstrap.kjx();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static DateTime GetCurrentTime()
            {
                return DateAndTime.Now;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsStateEmpty() => cachedWatcher == null;
            /// <summary>
            /// This cast does not check for null; call IsStateEmpty first.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static PedScript.ActionItem GetState() => (PedScript.ActionItem)cachedWatcher;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetEntityVisible(object entity, bool visible) => ((Entity)entity).IsVisible = visible;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEntityValid(object entity)
            {
                return NativeCalls.ecz(entity);
            }
        }

        private partial class PedBleedEffect
        {
            private object owner;
            private object ped;
            private DateTime startTime;
            private int duration;
            private List<PedScript.PedBleedEffect.Particle> particles;
            private static object cachedEffect;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public PedBleedEffect(PedScript.PedState state, Ped target, bool spawnParticles)
            {
                Bootstrap.kjx();
                // Particles take their own effect lifetime from this value, so it must be set
                // before they are created.
                duration = 500;
                particles = new List<PedScript.PedBleedEffect.Particle>();
                owner = state;
                ped = target;
                // The ground point under the ped is the anchor for the scorch decals.
                Vector3 decalPosition = SnapToGround(((Entity)ped).Position);
                // Decals are placed only if the ground is within 1.5 units of the ped's height. A
                // ped high above the ground, or a failed ground lookup, leaves no marks.
                bool onGround = AbsFloat(decalPosition.Z - ((Entity)ped).Position.Z) < 1.5d;
                if (onGround)
                {
                    NativeCalls.eir(decalPosition, NativeCalls.TDecalTypes.burn4, 2d, 2d, 20d, 1d, 0.1d, 0.1d, 0.1d);
                    NativeCalls.eir(decalPosition, NativeCalls.TDecalTypes.burn5, 2d, 2d, 20d, 1d, 0.1d, 0.1d, 0.1d);
                    // The trail points away from the target, so the marks run from the target
                    // toward where the ped stood.
                    Vector3 direction = Normalize(Subtract(((Entity)ped).Position, GetPosition(((PedScript.PedState)owner).Target)));
                    // Z is cleared so the trail stays level. The vector is not normalized again,
                    // so a steep source-to-ped angle gives a shorter horizontal step.
                    direction.Z = 0f;
                    double size = 1d;
                    do
                    {
                        // Each step jitters by 0.15, moves 0.25 along the trail and lifts 0.5
                        // before snapping back to the ground. The lift lets the snap find ground
                        // that is slightly higher.
                        decalPosition = SnapToGround(Add(Add(decalPosition.Around(0.15f), direction * 0.25f), Scale(GetWorldUp(), 0.5f)));
                        NativeCalls.eir(decalPosition, NativeCalls.TDecalTypes.burn4, 2d * size, 2d * size, 20d, 1d, 0.1d, 0.1d, 0.1d);
                        // size goes 1.0, 0.9 … about 0.2, which gives nine trail decals shrinking
                        // from 2.0 to about 0.4 wide. Floating-point drift keeps the last value
                        // just above 0.2, so it still passes the loop test.
                        size -= 0.1d;
                    }
                    while (size >= 0.2d);
                }

                // A lifetime of 2500 ms applies to every effect below. Round and checked only turn
                // the constant into an int.
                double effectDuration = 2500d;
                int lifetime = checked((int)RoundValue(effectDuration));
                Entity attachTo = (Entity)((PedScript.PedState)owner).Target;
                // All bone positions are read here, before DeleteEntity at the end of the
                // constructor. Once the ped is deleted, there are no bones left to sample.
                NativeCalls.efw(NativeCalls.dzr, (string)GetText(45334), (string)GetText(45392), ProjectToGround(GetBoneCoords(ped, Bone.SKEL_Head)), default(Vector3), 1d, 1d, false, lifetime, attachTo, -1d, 1d, true);
                NativeCalls.efw(NativeCalls.dzr, (string)GetText(45334), HashLookup.kgy(45392), ProjectToGround(GetBoneCoords(ped, Bone.SKEL_Spine0)), default(Vector3), 1d, 1d, false, lifetime, attachTo, -1d, 1d, true);
                NativeCalls.efw(NativeCalls.dzr, HashLookup.kgy(45334), HashLookup.kgy(45392), ProjectToGround(GetBoneCoords(ped, Bone.MH_L_Knee)), default(Vector3), 1d, 1d, false, lifetime, attachTo, -1d, 1d, true);
                NativeCalls.efw(NativeCalls.dzr, (string)GetText(45334), (string)GetText(45392), ProjectToGround(GetBoneCoords(ped, Bone.MH_R_Knee)), default(Vector3), 1d, 1d, false, lifetime, attachTo, -1d, 1d, true);
                // The hands use a half-size scale of 0.5; the head, spine and knees use 1.0.
                NativeCalls.efw(NativeCalls.dzr, (string)GetText(45334), (string)GetText(45392), NativeCalls.eqv(GetBoneCoords(ped, Bone.IK_L_Hand)), default(Vector3), 0.5d, 1d, false, lifetime, attachTo, -1d, 1d, true);
                NativeCalls.efw(NativeCalls.dzr, (string)GetText(45334), (string)GetText(45392), ProjectToGround(((Ped)ped).GetBoneCoord(Bone.IK_R_Hand)), default(Vector3), 0.5d, 1d, false, lifetime, attachTo, -1d, 1d, true);
                // This effect sits a quarter unit below the root bone and is tilted -55 degrees on
                // X, at a small scale of 0.15.
                NativeCalls.efw(NativeCalls.dzr, HashLookup.kgy(45404), HashLookup.kgy(7710), NativeCalls.eqv(Add(((Ped)ped).GetBoneCoord(Bone.SKEL_ROOT), Scale(Vector3.WorldDown, 0.25f))), new Vector3(-55f, 0f, 0f), 0.15d, 1d, false, lifetime, attachTo, -1d, 1d, true);
                if (spawnParticles)
                {
                    // The angles are 0, 72, 144, 216, 288 and 360, which makes six particles. The
                    // first and last start in the same direction before jitter. The checked short
                    // add cannot overflow, because the loop stops at 432.
                    for (short angle = 0; angle <= 360; angle = checked((short)(angle + 72)))
                    {
                        // Each particle starts at the spine, offset upward by up to 0.5 and
                        // downward by up to 0.5, so the start height varies by about ±0.5.
                        PedScript.PedBleedEffect.Particle particle = new PedScript.PedBleedEffect.Particle(this, Add(Add(((Ped)ped).GetBoneCoord(Bone.SKEL_Spine0), Scale(GetWorldUp(), 0.5f) * (float)((Random)randomSource).NextDouble()), Scale(Scale(Vector3.WorldUp, -0.5f), (float)NextRandom(randomSource))), angle);
                        particles.Add(particle);
                    }
                }

                // The body is deleted only after every position above has been sampled from it.
                DeleteEntity(ped);
                // The effect is registered and its clock is started last. startTime is the moment
                // setup finished, not the moment of construction.
                bleedEffects.Add(this);
                startTime = GetNow();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UpdateParticles()
            {
                DateTime now = GetNow();
                TimeSpan elapsed = now.Subtract(startTime);
                // progress is the fraction of duration that has passed. With duration = 500, 250
                // ms gives 0.5.
                double progress = elapsed.TotalMilliseconds / (double)duration;
                foreach (PedScript.PedBleedEffect.Particle particle in particles)
                {
                    try
                    {
                        // Each particle is advanced inside its own try. A failing particle has its
                        // error recorded and then cleared, so the remaining particles still update
                        // on this tick.
                        ExecuteParticle(particle);
                    }
                    catch (Exception ex)
                    {
                        SetError(ex);
                        ClearError();
                    }
                }

                // Once more than duration (500 ms) has passed, this throws after the particles'
                // final update. Callers must catch it.
                if (progress > 1d)
                {
                    throw new Exception((string)GetText(17030));
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 SnapToGround(Vector3 position)
            {
                return NativeCalls.edr(position);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static float AbsFloat(float value)
            {
                return Math.Abs(value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 GetPosition(object entity) => ((Entity)entity).Position;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 Subtract(Vector3 first, Vector3 second)
            {
                return first - second;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 Normalize(Vector3 vector)
            {
                return Vector3.Normalize(vector);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 Add(Vector3 first, Vector3 second)
            {
                return first + second;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 GetWorldUp()
            {
                return Vector3.WorldUp;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 Scale(Vector3 vector, float factor)
            {
                return vector * factor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetText(int id)
            {
                return HashLookup.kgy(id);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 GetBoneCoords(object ped, Bone bone) => ((Ped)ped).GetBoneCoord(bone);
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 ProjectToGround(Vector3 position)
            {
                return NativeCalls.eqv(position);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static double RoundValue(double value)
            {
                return Math.Round(value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static double NextRandom(object random) => ((Random)random).NextDouble();
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void DeleteEntity(object entity) => ((Entity)entity).Delete();
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static DateTime GetNow()
            {
                return DateAndTime.Now;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsStateEmpty() => cachedEffect == null;
            /// <summary>
            /// This cast does not check for null; call IsStateEmpty first.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static PedScript.PedBleedEffect GetState() => (PedScript.PedBleedEffect)cachedEffect;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ExecuteParticle(object particle) => ((PedScript.PedBleedEffect.Particle)particle).RunTimedMovement();
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetError(object exception)
            {
                ProjectData.SetProjectError((Exception)exception);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ClearError()
            {
                ProjectData.ClearProjectError();
            }
            internal partial class Particle
            {
                private object owner;
                private int effectHandle;
                private Vector3 velocity;
                private Vector3 origin;
                private Vector3 position;
                private static object cachedInstance;
                [MethodImpl(MethodImplOptions.NoInlining)]
                public Particle(PedScript.PedBleedEffect effect, Vector3 start, short angle)
                {
                    Bootstrap.kjx();
                    owner = effect;
                    origin = start;
                    // position starts at origin and then moves on its own; origin keeps the spawn
                    // point.
                    position = origin;
                    // The heading is the slot angle plus up to 15 random units, which spreads
                    // particles within their 72-unit slot.
                    velocity = VectorFromDouble(angle + 15d * ((Random)randomSource).NextDouble());
                    // The upward speed is between 0 and 0.35, so particles never start out moving
                    // downward.
                    velocity.Z = (float)(NextRandom(randomSource) * 0.35d);
                    // Each particle's effect lasts duration minus 50 ms (450 with the default),
                    // which ends it before the parent effect's 500 ms run. A duration under 50
                    // would give a negative lifetime; checked only guards against overflow.
                    effectHandle = NativeCalls.efw(NativeCalls.dzr, HashLookup.kgy(45334), (string)GetErrorText(45392), NativeCalls.eqv(origin), default(Vector3), 1d, 1d, false, checked(((PedScript.PedBleedEffect)owner).duration - 50), (Entity)((PedScript.PedState)((PedScript.PedBleedEffect)owner).owner).Target, -1d, 1d, true);
                }
            }
        }
    }
}
