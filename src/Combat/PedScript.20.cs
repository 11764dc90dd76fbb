using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Engine;
using Localization;
using ScriptHost;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class ActionHelper
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSessionObject()
            {
                return NativeCalls.eas();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 GetBoneCoordinate(object ped, Bone bone)
            {
                // The cast throws InvalidCastException if the object passed in is not a Ped.
                return ((GTA.Ped)ped).GetBoneCoord(bone);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 GetOffsetFromWorld(object entity, Vector3 position)
            {
                // Returns the position expressed relative to the entity's own axes, not in world
                // axes.
                return ((Entity)entity).GetOffsetFromWorldCoords(position);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static double RoundValue(double value)
            {
                // Math.Round rounds halves to the nearest even number, so 2.5 becomes 2 and 3.5
                // becomes 4.
                return Math.Round(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void DeleteEntity(object entity)
            {
                ((Entity)entity).Delete();
            }
        }

        /// <summary>
        /// Drives one hit effect on a body part through timed phases, and owns the falling drips it
        /// spawns until each one expires.
        /// </summary>
        private class BoneStrikeEffect
        {
            private object target;
            private object effectHandle;
            public Bone bone;
            public Vector3 localOffset;
            public Vector3 localDirection;
            /// <summary>
            /// Milliseconds phase 1 waits. It stays 0 unless a caller sets it, and then phase 1
            /// advances on the first Update where the native check also passes.
            /// </summary>
            public int maxDuration;
            /// <summary>
            /// Phase 1 waits for the first timeout, phase 2 waits briefly, and phase 3 repeats
            /// until RunSpatter ends the effect. The constructor leaves it at 1, so Update never
            /// sees 0.
            /// </summary>
            private short phase;
            private DateTime startTime;
            private List<TimedEffect> effects;
            public bool finished;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public BoneStrikeEffect(ActionHelper owner)
            {
                EnsureInitialized();
                effectHandle = null;
                maxDuration = 0;
                phase = 0;
                effects = new List<TimedEffect>();
                finished = false;
                // Kept as object and cast back to ActionHelper wherever the ped is needed, so the
                // owner passed in must stay valid for as long as this effect is updated.
                target = owner;
                effectHandle = new NativeCalls.EntityHandle(HashLookup.kgy(46120), NativeCalls.EntityHandle.TEntType.Props, NativeCalls.eic(50.0, 15.0, true), default(Vector3), false, 50, null, VehicleSeat.None);
                // The phase is set only after the prop handle exists, so Update never runs phase
                // logic without a handle.
                phase = 1;
                startTime = Now();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Update()
            {
                // After RunSpatter the effect is closed, and any further Update is treated as an
                // error rather than a no-op.
                if (finished)
                {
                    throw new Exception(Conversions.ToString(LookupString(46142)));
                }
                if (phase == 1)
                {
                    TimeSpan elapsed = DateAndTime.Now.Subtract(startTime);
                    // Both conditions must hold. Once the time has run out, phase 1 keeps waiting
                    // until the native check on the prop handle passes.
                    if (elapsed.TotalMilliseconds > (double)maxDuration && NativeCalls.ecz(((NativeCalls.EntityHandle)effectHandle).htt))
                    {
                        phase = 2;
                        // The clock restarts at each phase change, so each later delay is measured
                        // from the moment that phase began.
                        startTime = Now();
                        Vector3 boneCoord = GetBoneCoord4(((ActionHelper)target).Ped, bone);
                        NativeCalls.efv(NativeCalls.dzr, Conversions.ToString(LookupString(46164)), Conversions.ToString(LookupString(7864)), NativeCalls.eqv(boneCoord), default(Vector3), 0.55, 1.0);
                        NativeCalls.efv(NativeCalls.dzr, Conversions.ToString(LookupString(46222)), Conversions.ToString(LookupString(46242)), ToGameVector(boneCoord), default(Vector3), 1.0, 1.0);
                        Vector3 ground = ComputeTarget(boneCoord);
                        // The floor decal is placed only when the bone is less than 1 unit above
                        // the ground point, so a strike high in the air leaves no splatter.
                        if (boneCoord.Z - ground.Z < 1f)
                        {
                            // NextDouble is in [0, 1), so the decal size is in [1.5, 2.5). For
                            // example, 0.4 gives 1.9 for both width and height.
                            double size = 1.5 + NextRandom(randomSource);
                            NativeCalls.eir(ground, NativeCalls.TDecalTypes.splatters_blood2, size, size, 20.0, 1.0, 0.85, 0.92, 1.0);
                        }
                    }
                }
                else if (phase == 2)
                {
                    TimeSpan elapsed = Now().Subtract(startTime);
                    // There is a 200 ms gap between the first burst and attaching the prop to the
                    // bone.
                    if (elapsed.TotalMilliseconds > 200.0)
                    {
                        phase = 3;
                        startTime = Now();
                        // The prop is fixed at localOffset and localDirection relative to the bone
                        // index, so both fields must be set before phase 2 fires.
                        NativeCalls.ehm(((NativeCalls.EntityHandle)effectHandle).htt, ((ActionHelper)target).Ped, 0, ((Ped)((ActionHelper)target).Ped).GetBoneIndex(bone), localOffset, localDirection, false, false, false, true, true);
                        NativeCalls.eqg(NativeCalls.efw(((NativeCalls.EntityHandle)effectHandle).htt, HashLookup.kgy(46264), HashLookup.kgy(7904), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1.0, 1.0, false, -1, null, -1.0, -1.0, true), ((NativeCalls.EntityHandle)effectHandle).htt, 10000, -1.0, -1.0, true);
                    }
                }
                else if (phase == 3)
                {
                    TimeSpan elapsed = Now().Subtract(startTime);
                    // A new drip is spawned every 300 ms. Resetting startTime below makes the
                    // interval repeat instead of firing on every frame after the first.
                    if (elapsed.TotalMilliseconds > 300.0)
                    {
                        startTime = Now();
                        TimedEffect effect = new TimedEffect(ToGameVector(GetBoneCoord4(((ActionHelper)target).Ped, bone)));
                        effects.Add(effect);
                    }
                }
                // The loop runs backwards so that RemoveAt(k) only shifts items that have already
                // been visited. A forward loop would skip the item after each removal.
                for (int k = checked(CountEffects(effects) - 1); k >= 0; k = checked(k + -1))
                {
                    try
                    {
                        // TimedEffect.Update throws when its drip has run its course. The catch
                        // below is therefore the normal way expired drips leave the list.
                        effects[k].Update();
                    }
                    catch (Exception ex)
                    {
                        // This is the Visual Basic error-state pattern. The project error is set
                        // and cleared around the removal so that no error state lingers after this
                        // catch.
                        SetProjectError(ex);
                        effects.RemoveAt(k);
                        ClearProjectError();
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void RunSpatter()
            {
                // The effect is marked finished first, so any Update call from here on throws
                // instead of spawning more drips into a stopped effect.
                finished = true;
                StopEffect(effectHandle);
                Vector3 boneCoord = ((Ped)((ActionHelper)target).Ped).GetBoneCoord(bone);
                Vector3 ground = ComputeTarget(boneCoord);
                // The same rule as in phase 1 applies: the splatter goes down only within 1 unit
                // of the ground.
                if (boneCoord.Z - ground.Z < 1f)
                {
                    // The final splatter is larger. Its size is in [2.5, 3.5), for example 3.0
                    // when NextDouble returns 0.5.
                    double size = 2.5 + NextRandom(randomSource);
                    NativeCalls.eir(ground, NativeCalls.TDecalTypes.splatters_blood, size, size, 20.0, 1.0, 0.85, 0.92, 1.0);
                }
                // The closing particle burst is played only when this check passes. The floor
                // decal above does not depend on it.
                if (IsReady())
                {
                    // This uses 0.35 where the phase 1 burst uses 0.55 in the same argument slot.
                    NativeCalls.efv(NativeCalls.dzr, Conversions.ToString(LookupString(46164)), Conversions.ToString(LookupString(7864)), NativeCalls.eqv(GetBoneCoord4(((ActionHelper)target).Ped, bone)), default(Vector3), 0.35, 1.0);
                    NativeCalls.efv(NativeCalls.dzr, Conversions.ToString(LookupString(46222)), Conversions.ToString(LookupString(46242)), ToGameVector(((Ped)((ActionHelper)target).Ped).GetBoneCoord(bone)), default(Vector3), 1.0, 1.0);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void EnsureInitialized()
            {
                Bootstrap.kjx();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static DateTime Now()
            {
                return DateAndTime.Now;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object LookupString(int o)
            {
                return HashLookup.kgy(o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 GetBoneCoord4(object o, Bone s)
            {
                return ((Ped)o).GetBoneCoord(s);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 ToGameVector(Vector3 o)
            {
                return NativeCalls.eqv(o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Vector3 ComputeTarget(Vector3 o)
            {
                return NativeCalls.edr(o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static double NextRandom(object o)
            {
                // The result is always in [0, 1). The object must be a System.Random, and the
                // callers pass randomSource.
                return ((Random)o).NextDouble();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int CountEffects(object o)
            {
                // The cast throws if anything other than a List<TimedEffect> is passed in.
                return ((List<TimedEffect>)o).Count;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetProjectError(object o)
            {
                ProjectData.SetProjectError((Exception)o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ClearProjectError()
            {
                ProjectData.ClearProjectError();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void StopEffect(object o)
            {
                ((NativeCalls.EntityHandle)o).huj();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsReady()
            {
                return NativeCalls.equ();
            }

            /// <summary>
            /// A single drip. It is created at a point, slides straight down for one second, and
            /// then signals its own expiry by throwing.
            /// </summary>
            internal class TimedEffect
            {
                private DateTime createdAt;
                private Vector3 position;
                private int handle;
                [MethodImpl(MethodImplOptions.NoInlining)]
                public TimedEffect(Vector3 o)
                {
                    EnsureInitialized();
                    handle = 0;
                    createdAt = DateAndTime.Now;
                    position = o;
                    // The handle is 0 until the native call returns, so a drip whose creation
                    // fails holds 0.
                    handle = NativeCalls.efw(NativeCalls.dzr, LookupString(70300), HashLookup.kgy(7928), position, default(Vector3), 1.0, 0.15, false, -1, null, -1.0, -1.0, true);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void Update()
                {
                    DateTime now = DateAndTime.Now;
                    TimeSpan elapsed = now.Subtract(createdAt);
                    // Elapsed time is converted to seconds, for example 650 ms becomes 0.65 s.
                    double seconds = elapsed.TotalMilliseconds / 1000.0;
                    // After one second the drip hands its handle to a native call together with
                    // the player character, then throws so the owner removes it from its list.
                    if (seconds >= 1.0)
                    {
                        NativeCalls.eqg(handle, ((Player)GetPlayer()).Character, 500, -1.0, 0.15, true);
                        throw new Exception(Conversions.ToString(LookupString(17030)));
                    }
                    // The drip moves down 0.2 units per second from where it was created. At 0.5 s
                    // it sits 0.1 units below its start point, and at the end of the second about
                    // 0.2 units below.
                    NativeCalls.egf(handle, position + Scale(WorldDown() * (float)seconds, 0.2f), default(Vector3));
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void EnsureInitialized()
                {
                    Bootstrap.kjx();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object LookupString(int o)
                {
                    return HashLookup.kgy(o);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static object GetPlayer()
                {
                    return Game.Player;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 WorldDown()
                {
                    return Vector3.WorldDown;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static Vector3 Scale(Vector3 o, float s)
                {
                    return o * s;
                }
            }
        }

        private partial class PedState
        {
            public object Config;
            public object Source;
            public object Context;
            public object Target;
            public bool IsActive;
            public bool IsAirborne;
            public double Threshold;
            public double Gain;
            public bool IsPaused;
            public bool IsReady;
            public double Limit;
            public double Threshold2;
            public double Rate;
            public double Distance;
            public double DistanceStep;
            public object AttachedEntity;
            private object anchorEntity;
            private bool isAttached;
            private object Handler;
            public object Handle;
            private List<Entity> trackedEntities;
            public bool IsDisabled;
            public object Filter;
            private DateTime LastUpdate;
            public double FallHeight;
            private double CurrentSpeed;
            private DateTime LastStateTime;
            public bool CanStumble;
            public bool IsHeld;
            public DateTime LastEvent;
            public bool HasPendingEvent;
            private bool IsArmed;
            private List<int> handles;
            private DateTime lastScan;
            private List<AirDashRecord> entries;
            private DateTime LastUpdate2;
            public double Blend;
            public DateTime StartTime;
            public DateTime LastUpdate3;
            private object Source2;
            private double ForceScale;
            private double BlastRadius;
            public object Anchor;
            private List<ChaseTarget> Candidates;
            private List<ChaseTarget> Selected;
            private object Target2;
            private bool HasTarget;
            private object Label;
            private List<string> Labels;
            private List<string> ActiveLabels;
            public DateTime LastTick;
            private DateTime StartTime2;
            private Vector3 PreviousPosition;
            private Vector3 Offset;
            private List<int> SpawnedEffects;
            private DateTime LastSpawnTime;
            private bool WasTriggered;
            private DateTime LastResetTime;
            private double BlendWeight;
            private DateTime LastCheckTime;
            public bool IsEnabled;
            public Vector3 Position;
            public Vector3 LastPosition;
            private Vector3 Direction;
            private DateTime LastUpdateTime;
            private DateTime LastCheckTime2;
            private bool HasTarget2;
            private bool IsAlerted;
            private bool ShouldPlay;
            private bool IsReady2;
            private byte Level;
            private bool HasCooldown;
            private bool IsInverted;
            private bool IsCleanupNeeded;
            private bool IsAirborne2;
            private bool IsLoaded;
            private bool IsBusy;
            private int HitCount;
            private bool IsQueued;
            public bool IsSlowMotion;
            private double Multiplier;
            private Vector3 LastPosition2;
            private DateTime LastHitTime;
            private double SpeedFactor;
            private double Distance2;
            private double Delay;
            private object LeftThruster;
            private object RightThruster;
            private object Body;
            private object Headline;
            private double Accumulator;
            private double Acceleration;
            private double LowerLimit;
            private double Delta;
            private double Direction2;
            private double Intensity;
            private bool IsDirty;
            private int Mode;
            private DateTime LastSampleTime;
            public double TurnRate;
            public double ClimbRate;
            public double MinAngle;
            private double Heading;
            private double TargetHeight;
            private double PreviousVelocity;
            private DateTime PressStart;
            private bool IsHolding;
            private DateTime PreviousTime;
            private object PlayerHandle;
            private DateTime LastUpdateTime2;
            private bool HasHitPending;
            private bool IsStarted;
            private DateTime LastCheck;
            private object LastTarget;
            private byte Charges;
            private DateTime SpawnTime;
            private object Current;
            private List<TaskBase> Entries;
            private List<TaskBase> Selected2;
            private bool IsPending;
            private int Counter;
            public bool CanAdvance;
            public bool IsAttacking;
            public double Distance3;
            private double BrakeInput;
            public double BlendAmount;
            public double Height;
            public DateTime LastPitchTime;
            public DateTime LastRollTime;
            public DateTime LastYawTime;
            public DateTime LastBrakeTime;
            public DateTime LastThrustTime;
            public DateTime LastLiftTime;
            public Vector3 Heading2;
            private Vector3 LastHeading;
            public Vector3 Offset2;
            public DateTime LastEventTime;
            public bool CanAct;
            public bool IsIdle;
            public bool IsLocked;
            public bool HasCover;
            public bool HasContact;
            public bool IsAiming;
            public TForcedFlightState FlightState;
            private bool IsDrawableApplied;
            private bool drawableDirty;
            private DateTime lastSyncTime;
            private List<int> handles2;
            private double fadeScale;
            private DateTime lastCheckTime;
            private bool isStaggering;
            private DateTime stumbleStart;
            private bool IsNotOnSurface;
            private double VerticalSpeed;
            private object startBone;
            private object endBone;
            private double impactRadius;
            private double fallThreshold;
            private double ReachDistance;
            private DateTime lastPollTime;
            private bool IsPrepared;
            private Vector3 swayVector;
            private bool IsSuspended;
            private DateTime recoverStart;
            private byte Phase;
            private DateTime LastTime;
            private short IntervalMs;
            private double Intensity2;
            public bool IsBusy2;
            private Vector3 Anchor2;
            private Vector3 Aim;
            private Vector3 CurrentPosition;
            public double Momentum;
            public bool IsCollided;
            public bool IsEngaged;
            public bool IsLocked2;
            private double Urgency;
            private double Alertness;
            private double Caution;
            private double Fatigue;
            private DateTime LastTick2;
            private double Damping;
            private Vector3 Drift;
            private Vector3 ImpactVector;
            private DateTime NextCheckTime;
            private double TargetAngle;
            private double Smoothing;
            private short Direction3;
            private double Rate2;
            private double Tolerance;
            private double Threshold3;
            private object TargetBone;
            private object SourceBone;
            private double CurrentOffset;
            private double BlendWeight2;
            private double Progress;
            private double TargetOffset;
            private double Scale;
            private object LengthSetting;
            private object FromBone;
            private object ToBone;
            private short Step;
            private double Blend2;
            private byte Phase2;
            private int Slot;
            private bool IsFlagged;
            private bool IsPaused2;
            private DateTime ragdollStartTime;
            private bool NeedsReset;
            private double MaxSpeed;
            private DateTime StartTime3;
            private bool IsInterrupted;
            private double Multiplier2;
            private bool IsPending2;
            private bool IsReset;
            public object DefaultAnchor;
            public Vector3 Direction4;
            private bool Initialized;
            public DateTime LastUpdate4;
            private double Intensity3;
            public bool IsActive2;
            public DateTime LastUpdate5;
            private double Ratio;
            public Vector3 Anchor3;
            private object AnimName;
            private object AnimDictionary;
            private double Radius;
            private bool IsPlaying;
            private DateTime ReferenceTime;
            private bool IsInitialized;
            private DateTime PreviousTime2;
            private Vector3 LastPosition3;
            private double Accumulator2;
            private DateTime BaseTime;
            private bool IsSlideActive;
            private DateTime ActionTime;
            private DateTime StopTime;
            private DateTime HoldTime;
            private bool IsDisabled2;
            private object formation;
            private bool IsActive3;
            private List<Entity> NearbyEntities;
            private List<Entity> MarkedEntities;
            public object Carrier;
            private object CurrentEffect;
            private object FirstPart;
            private object NextHandler;
            private object ThirdPart;
            private object FinisherField;
            private object FifthPart;
            private object SixthPart;
            private object PunchField;
            private object EighthPart;
            private object NinthPart;
            private object stateMachine;
            private object TenthPart;
            private object EleventhPart;
            private object TwelfthPart;
            private object ThirteenthPart;
            public object Anchor4;
            private DateTime LastUpdateTime3;
            public List<TaskBase> Candidates2;
            private bool IsDirty2;
            private object ActiveHandler;
            private object DefaultAction;
            public List<ControllerLog> Records;
            private DateTime FirstSeen;
            private DateTime LastSeen;
            private bool HasFirst;
            private bool HasLast;
            public List<ControllerLog> ResolvedTargets;
            private List<Entity> NearbyEntities2;
            private List<TaskBase> ActiveParts;
            private List<TaskBase> ActiveItems;
            private List<TaskBase> Candidates3;
            private List<TaskBase> Effects;
            private DateTime LastStamp;
            private byte RagdollState;
            private DateTime RagdollStartTime;
            private int RetryCount;
            private bool IsRagdollPending;
            private double DamageAmount;
            private byte HitCount2;
            private byte PreviousStage;
            private bool IsEngaged2;
            private DateTime LastHitTime2;
            private bool IsGrounded;
            private double Height2;
            private object AnimName2;
            private object AnimDict;
            private double HeadingDelta;
            private double PreviousDelta;
            private double Blend3;
            public bool IsOnGround;
            public DateTime LastTime2;
            private int GroupId;
            private bool HasTarget3;
            private Vector3 Velocity;
            private DateTime ChangeTime;
            private byte Priority;
            private byte Level2;
            private DateTime LastCheckTime3;
            private DateTime StartTime4;
            private Vector3 Velocity2;
            private bool IsSettled;
            /// <summary>
            /// Shared by every PedState instance. It is not tied to any single ped.
            /// </summary>
            internal static object Instance;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ProcessAbility()
            {
                // The pose reset runs at least once, because do/while checks its condition only
                // after the body has run. It then repeats for as long as GetInstance returns
                // non-null.
                do
                {
                    ((ActorData)Config).ResetHyperUpPose();
                }
                while (GetInstance() != null);
            }
        }
    }
}
