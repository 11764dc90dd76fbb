using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic.CompilerServices;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void UpdateBehaviour2()
            {
                // Priority runs 0 (off), 1 (animation requested) and 2 (animation confirmed). The
                // early returns here leave Priority unchanged; only the two guards below reset it.
                if (IsGrounded)
                    return;
                if (IsInOrEnteringVehicle())
                    return;
                if (Priority == 0)
                    return;
                if (IsFlightReady() || IsEnabled)
                {
                    ResetState();
                    return;
                }
                if (IsAiming)
                {
                    ResetState();
                    return;
                }
                if (Priority == 1)
                {
                    // In stage 1 the animation is requested again every tick until it reports as
                    // playing; only then does Priority move to 2.
                    if (!Engine.NativeCalls.IsEntityPlayingAnim(Target, LookupValue(8020), LookupValue(50080), 1d))
                        Engine.NativeCalls.PlayEntityAnim(Target, Localization.HashLookup.Get(8020), LookupValue(50080), 8d, Engine.NativeCalls.animFlags.unk2_air, false, 1d, 0.1, true);
                    else
                        Priority = 2;
                }
                else if (Priority == 2)
                {
                    // In stage 2, once the animation is no longer detected, the state is reset.
                    if (!Engine.NativeCalls.IsEntityPlayingAnim(Target, Localization.HashLookup.Get(8020), LookupValue(50080), 0.25))
                        ResetState();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ResetState()
            {
                // The animation is stopped only when a stage is active, so repeated resets never
                // issue extra stop calls.
                if (Priority > 0)
                {
                    Priority = 0;
                    Engine.NativeCalls.StopEntityAnim(Target, LookupValue(8020), Localization.HashLookup.Get(50080), 1d);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UpdateMovement()
            {
                if (IsEnabled)
                    return;
                if (IsFlightReady())
                {
                    ClearMode();
                    return;
                }
                // Ragdoll, death or attachment cancels the move before any velocity is applied.
                if (((Ped)Target).IsRagdoll || !IsEntityAlive(Target) || IsEntityAttached(Target))
                {
                    ClearMode();
                    return;
                }
                if (HasNoSegments() || IsActive2)
                {
                    ClearMode();
                    return;
                }
                // While a move is already running, this only refreshes the timestamp that keeps it
                // alive; the boost is not repeated.
                if (Level2 != 0)
                {
                    LastCheckTime3 = GetNow();
                    return;
                }
                // A recent poll is handled by UpdateState instead of starting a new boost.
                if (WasPolledRecently())
                {
                    UpdateState(false);
                    return;
                }
                Level2 = 1;
                // The horizontal velocity at takeoff becomes the stored steering speed. Z is
                // zeroed so vertical motion does not count toward that speed.
                Velocity2 = ((Entity)Target).Velocity;
                Velocity2.Z = 0f;
                double lift = 1d;
                if (IsRecentlyHit())
                    lift = 1d;
                // The particles, sound and camera shake play only when Blend exceeds the
                // configured GlideAngle. The upward push below applies either way.
                if (Blend > ((ActorData)Config).GlideAngle)
                {
                    ApplyEffects(null, 20, true, 0.6);
                    Engine.NativeCalls.PlaySoundAtEntity(string.Concat((string)GetSessionValue(), (string)LookupValue(48854)), Target, false, 0.8, 150d, false, false, 0d);
                    Engine.NativeCalls.ShakeCamera(2, 0.05);
                    double effectScale = 0.1;
                    double effectAlpha = 0.5;
                    Engine.NativeCalls.StartParticleFxOnPedBone(Target, 57005, LookupValue(47424), LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), effectScale, effectAlpha, 1000, (Entity)Target, -1d, -1d, true);
                    Engine.NativeCalls.StartParticleFxOnPedBone(Target, 18905, Localization.HashLookup.Get(47424), LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), effectScale, effectAlpha, 1000, (Entity)Target, -1d, -1d, true);
                    Engine.NativeCalls.StartParticleFxOnPedBone(Target, 52301, LookupValue(47424), LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), effectScale, effectAlpha, 1000, (Entity)Target, -1d, -1d, true);
                    Engine.NativeCalls.StartParticleFxOnPedBone(Target, 14201, LookupValue(47424), LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), effectScale, effectAlpha, 1000, (Entity)Target, -1d, -1d, true);
                    Engine.NativeCalls.StartParticleFxOnPedBone(Target, 31086, LookupValue(47424), LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), effectScale, effectAlpha, 1000, (Entity)Target, -1d, -1d, true);
                    Engine.NativeCalls.StartParticleFxOnPedBone(Target, 45509, LookupValue(47424), LookupValue(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), effectScale, effectAlpha, 1000, (Entity)Target, -1d, -1d, true);
                    Engine.NativeCalls.StartParticleFxOnPedBone(Target, 40269, LookupValue(47424), Localization.HashLookup.Get(7772), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), effectScale, effectAlpha, 1000, (Entity)Target, -1d, -1d, true);
                    if (IsSessionActive())
                    {
                        // The loop includes both 0 and 360, so nine bursts are spawned, with the
                        // first and last at the same rotation.
                        for (double angle = 0d; angle <= 360d; angle += 45d)
                        {
                            // Each burst is spawned half a unit below the entity's position.
                            Engine.NativeCalls.StartParticleFxAtCoord(Engine.NativeCalls.DefaultParticleAsset, LookupValue(47116), Localization.HashLookup.Get(45392), ComputeOffset(AddVectors(GetEntityPosition(Target), ScaleVector(GetWorldDown(), 0.5f))), new Vector3(90f, (float)angle, 0f), 2d, 1d);
                        }
                    }
                }
                Ped ped = (Ped)Target;
                // Adds an upward push of Altitude times Blend on top of the current velocity, with
                // Blend never below 0.5. For example, Altitude 10 and Blend 0.3 give 10 * 0.5 = 5
                // units added to Z; lift stays 1 on every path.
                SetEntityVelocity(Target, ((Entity)ped).Velocity + ScaleVector(GetWorldUp() * (float)((ActorData)Config).Altitude, (float)MaxDouble(0.5, Blend)) * (float)lift);
                StartTime4 = GetNow();
                LastCheckTime3 = GetNow();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UpdateIdle()
            {
                // Flight state is updated only when no move stage is active.
                if (Level2 == 0)
                    UpdateFlightState(false, false);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void UpdateVelocity()
            {
                if (IsEnabled)
                {
                    ClearMode();
                    return;
                }
                // These states skip the tick without clearing, so the stage resumes afterward.
                // Past the 200 ms limit, though, the next tick will clear it.
                if (((Ped)Target).IsGettingIntoAVehicle || IsPedGettingUp(Target) || IsPedRagdoll(Target) || IsEntityDead(Target))
                    return;
                if (Level2 > 0)
                {
                    if (Level2 == 1)
                    {
                        // The first tick after the boost only advances the stage. This lets the
                        // boost velocity take effect before the glide clamp starts overriding Z.
                        Level2 = 2;
                    }
                    else if (Level2 == 2 && Blend > ((ActorData)Config).GlideAngle)
                    {
                        Vector3 velocity = ((Entity)Target).Velocity;
                        double lift = 1d;
                        if (IsRecentlyHit())
                            lift = 1d;
                        // Z velocity is held at Altitude or higher while gliding, so the fall is
                        // slowed but an existing faster climb is never reduced.
                        velocity.Z = (float)MaxDouble(((ActorData)Config).Altitude * lift, velocity.Z);
                        SetEntityVelocity(Target, velocity);
                    }
                    DateTime now = Microsoft.VisualBasic.DateAndTime.Now;
                    // If UpdateMovement has not refreshed LastCheckTime3 within 200 ms, the move
                    // is cleared. This keeps the glide from running on after the calls that
                    // refresh it stop.
                    if (now.Subtract(LastCheckTime3).TotalMilliseconds > 200d)
                        ClearMode();
                    if (IsSettled && Level2 == 2)
                    {
                        ClearMode();
                        return;
                    }
                }
                // Steering needs a recent poll and both IsActive and CanAct. Otherwise the stored
                // speed only coasts.
                bool steering = WasPolledRecently() && IsActive && CanAct;
                if (!(Velocity2.Length() > 0.01 || steering))
                    return;
                UpdateHeading(Offset, true, 1d);
                bool stop;
                // Being off the ground only ends steering once 500 ms have passed since the boost.
                // Without that grace period the first frames after takeoff would clear Velocity2
                // before the character leaves the ground.
                if (!Engine.NativeCalls.IsNearGround(Target, 1d, (IntersectOptions)(-1), 0.5) && GetNow().Subtract(StartTime4).TotalMilliseconds > 500d)
                    stop = true;
                else
                    stop = !((Entity)Target).IsAlive || ((Entity)Target).IsAttached() || IsPedRagdoll(Target);
                if (stop)
                {
                    Velocity2 = default(Vector3);
                    return;
                }
                Vector3 newVelocity = ((Entity)Target).Velocity;
                double speed = Velocity2.Length();
                Vector3 heading = Offset;
                // Only X and Y are replaced, so the engine's Z velocity (gravity and the boost) is
                // kept. The stored speed is applied along Offset. This assumes Offset is a
                // unit-length direction; a longer Offset would scale the speed.
                newVelocity.X = (float)(heading.X * speed);
                newVelocity.Y = (float)(heading.Y * speed);
                SetEntityVelocity(Target, newVelocity);
                if (!steering)
                {
                    // Without steering input the stored speed decays by 2% per tick. At 0.98 per
                    // tick, 100 ticks leave about 13%. Once it drops to 0.01 or below, the length
                    // check above stops further updates.
                    Velocity2 = Velocity2 * 0.98f;
                    return;
                }
                // Below speed 10 the stored velocity moves 10% of the way toward heading * 10 each
                // tick. For example, from zero it becomes 1, then 1.9, then 2.71, approaching 10
                // but never passing it by this step.
                if (Velocity2.Length() < 10f)
                    Velocity2 = AddVectors(Velocity2, SubtractVectors(ScaleVector(heading, 10f), Velocity2) * 0.1f);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ClearMode()
            {
                // Level2 runs 0, then 1 (boosted by UpdateMovement), then 2 (promoted in
                // UpdateVelocity). Only stage 2 resets directly. A clear during stage 1 sets
                // IsSettled instead, and UpdateVelocity then ends the move once stage 2 is
                // reached.
                if (Level2 == 2)
                    Level2 = 0;
                else if (Level2 > 0)
                    IsSettled = true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool HasNoInstance() => Instance == null;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static PedState GetInstance() => (PedState)Instance;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsValidEntity(object entity)
            {
                return Engine.NativeCalls.EntityExists(entity);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetVisible(object entity, bool visible) => ((Entity)entity).IsVisible = visible;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetAlpha(object entity, int alpha) => ((Entity)entity).Alpha = alpha;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool GetVisible(object entity) => ((Entity)entity).IsVisible;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool GetFreezePosition(object entity) => ((Entity)entity).FreezePosition;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetFreezePosition(object entity, bool frozen) => ((Entity)entity).FreezePosition = frozen;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AttachTo2(object entity, object target, int boneIndex, Vector3 position, Vector3 rotation) => ((Entity)entity).AttachTo((Entity)target, boneIndex, position, rotation);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetBoneIndex2(object ped, Bone bone) => ((Ped)ped).GetBoneIndex(bone);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsAttachedTo4(object entity, object target) => ((Entity)entity).IsAttachedTo((Entity)target);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 ZeroVector()
            {
                return Vector3.Zero;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 ScaleVector(Vector3 vector, double factor)
            {
                return Engine.NativeCalls.MultiplyVector(vector, factor);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToInputArgument(object prop)
            {
                return (InputArgument)(Prop)prop;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CallNative(Hash hash, object arguments)
            {
                Function.Call(hash, (InputArgument[])arguments);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int ToInt(object value)
            {
                return Conversions.ToInteger(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsInEntitySet(object parts, object entity) => ((App.MediaPlayer.Actions.BodyParts)parts).MatchesRecord((Entity)entity);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsStateCheckPassed(object controller) => ((AttachmentController)controller).CheckEntriesValid();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool GetToggleable(object context) => ((AttackContext)context).IsAttachmentAllowed();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetToggleable(object context, bool value) => ((AttackContext)context).Detach2(value);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsMovable(object handler) => ((App.Grabbing.AttachmentController.AttachmentHandler)handler).IsPositive();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEntityChecked(object combatant, object entity) => ((App.MediaPlayer.Squad.Combatant)combatant).ScanEntity((Entity)entity);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEqualObjects(object first, object second)
            {
                return Engine.NativeCalls.ObjectsEqual(first, second);
            }
        }
    }
}
