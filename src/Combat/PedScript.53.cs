using System;
using System.Windows.Forms;
using GTA;
using GTA.Math;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            public partial class TaskBase
            {
                internal static bool IsKeyPressed2(Keys key)
                {
                    return Engine.NativeCalls.IsKeyPressed(key);
                }
                internal static bool VectorEquals(Vector3 first, Vector3 second)
                {
                    return first == second;
                }
                internal static Vector3 ScaleVector(Vector3 vector, float factor)
                {
                    return vector * factor;
                }
                internal static bool IsEntityValid(object entity)
                {
                    return Engine.NativeCalls.EntityExists(entity);
                }
                internal static Vector3 GetWorldOffset(object entity, Vector3 offset) => ((Entity)entity).GetOffsetInWorldCoords(offset);
                internal static void RefreshHost(object state) => ((PedState)state).EnablePathing();

                public class ActionTimer
                {
                    public Vector3 TargetPosition;
                    public object Target;
                    public double Threshold;
                    private int timeoutMs;
                    private DateTime startedAt;
                    public bool finished;
                    public bool active;
                    public bool cancelled;

                    public ActionTimer(int timeout = -1)
                    {
                        Initialize();
                        finished = true;
                        active = false;
                        cancelled = false;
                        timeoutMs = timeout;
                    }
                    public void Tick()
                    {
                        // Only the first Tick sets the start time, so repeated calls never extend
                        // the timeout.
                        if (!active)
                        {
                            active = true;
                            startedAt = Microsoft.VisualBasic.DateAndTime.Now;
                        }
                    }
                    public void CheckTimeout()
                    {
                        if (active)
                        {
                            DateTime now = GetNow();
                            TimeSpan span = now.Subtract(startedAt);
                            // The default timeout of -1 makes any elapsed time count as over the
                            // limit, so a timer built without a value cancels on its first check
                            // after Tick.
                            if (span.TotalMilliseconds > timeoutMs)
                            {
                                active = false;
                                cancelled = true;
                                // The timer is marked cancelled and inactive before the throw, so
                                // callers that catch the exception see a consistent state.
                                throw new Exception((string)GetText(17030));
                            }
                        }
                    }
                    internal static void Initialize()
                    {
                        ScriptHost.Bootstrap.EnsureStarted();
                    }
                    internal static DateTime GetNow()
                    {
                        return Microsoft.VisualBasic.DateAndTime.Now;
                    }
                    internal static object GetText(int id)
                    {
                        return Localization.HashLookup.GetString(id);
                    }
                }
            }

            internal partial class CombatTask : TaskBase
            {
                private DateTime lastCheck;
                private DateTime phaseStart;
                private DateTime lastHit;
                private bool pendingHit;
                private short attackPhase;
                private short idleTicks;
                internal static object ActiveState;

                private Ped GetPed()
                {
                    return (Ped)((PedState)Owner).Target;
                }
                public CombatTask(PedState owner, int timeout = -1) : base(owner, timeout)
                {
                    ResetScriptState();
                    pendingHit = false;
                    attackPhase = 1;
                    idleTicks = 1;
                }
                public override void ClearEntries(Entity target, Vector3 hitPos = default(Vector3))
                {
                    // Grabbing starts only from the idle state (PainLevel 0), for a valid target
                    // within 5 units of the attacker; any other call leaves the state untouched.
                    bool inReach = PainLevel == 0 && IsPedValid(target) && GetEntityPosition(target).DistanceTo(GetEntityPosition(GetPed())) < 5f;
                    if (inReach)
                    {
                        PainLevel = 1;
                        IsQueued = false;
                        IsPending = false;
                        Target = target;
                        BasePosition = default(Vector3);
                        attackPhase = 1;
                        // The first blow of this grab also resets the victim in PlayHitReaction;
                        // later blows leave the flag cleared.
                        pendingHit = true;
                        // Both timers start at grab time, so the 2000 ms stall check in UpdateAim
                        // counts from here.
                        lastCheck = GetCurrentTime3();
                        phaseStart = GetCurrentTime3();
                    }
                }
                public bool HasActiveState()
                {
                    return PainLevel > 0;
                }
                public override bool IsInterruptible()
                {
                    // Interruption is only considered past state 4, and then only once weightLimit
                    // milliseconds have gone by since lastHit.
                    if (PainLevel > 4)
                    {
                        DateTime now = GetCurrentTime3();
                        TimeSpan span = now.Subtract(lastHit);
                        return span.TotalMilliseconds > weightLimit;
                    }
                    return false;
                }
                public override bool IsBlocked()
                {
                    return PainLevel > 1;
                }
                public override void UpdateAim()
                {
                    base.UpdateAim();
                    if (PainLevel <= 0)
                        return;
                    // A ragdolled or dead attacker cannot keep its hold, so the whole sequence
                    // resets at once.
                    if (IsPedRagdoll(GetPed()) || !IsEntityAlive(GetPed()))
                    {
                        Reset(true);
                        return;
                    }
                    DateTime now = Microsoft.VisualBasic.DateAndTime.Now;
                    TimeSpan span = now.Subtract(lastCheck);
                    // Any state except 4 that goes 2000 ms without lastCheck being refreshed is
                    // handed back through UpdateTaskState; each state change refreshes lastCheck
                    // to stay under this limit.
                    if (span.TotalMilliseconds > 2000d && PainLevel != 4)
                    {
                        UpdateTaskState(this, true);
                        return;
                    }
                    // Only state 2 keeps turning the attacker toward the target while the bite
                    // animation is lined up.
                    if (PainLevel > 1 && PainLevel < 3)
                        ((PedState)Owner).UpdateHeading(Vector3.Normalize(ComputeOffset(false, 1d) - GetEntityPosition(GetPed())), true, 1d);

                    if (PainLevel == 1)
                    {
                        // Following only happens while the target is attached and still beyond 1.5
                        // units; a failed move drops the whole attack.
                        bool following = !((PedState)Owner).IsWithinRange((Entity)Target, 1.5) && Engine.NativeCalls.IsEntityAttached(Target);
                        if (following)
                        {
                            if (!((PedState)Owner).TryMoveEntity(ComputeOffset(true, 1d), (Entity)Target, 80, 1d, true))
                                Reset(true);
                        }
                        // Only a ped goes on to the bite, which the later stages hold as a ped;
                        // any other target ends the attack.
                        else if (TestEntityState(Target))
                        {
                            PainLevel = 2;
                            // The victim's offset is stored 15% further out than measured, e.g. a
                            // local offset of (0, 1, 0) becomes (0, 1.15, 0).
                            BasePosition = GetLocalOffset(Target, ((Entity)GetPed()).Position) * 1.15f;
                            RefreshContext(Owner);
                            Engine.NativeCalls.SetMoveRateOverride(GetPed(), 2d);
                            lastCheck = GetCurrentTime3();
                        }
                        else
                        {
                            UpdateTaskState(this, true);
                        }
                    }
                    else if (PainLevel == 2)
                    {
                        // Once the animation has played to its end, it is reversed at AnimSpeed
                        // and the back-and-forth bite stage (state 3) begins.
                        if (Engine.NativeCalls.IsAnimTimeBelow(GetPed(), GetHash(9636), GetHash(70746), 1d))
                        {
                            Engine.NativeCalls.SetAnimSpeed(GetPed(), GetHash(9636), Localization.HashLookup.GetString(70746), -1d * ((PedState)Owner).AnimSpeed);
                            // A direction of -1 means the clip now runs backward toward the lower
                            // limit checked in state 3.
                            attackPhase = -1;
                            pendingHit = true;
                            PainLevel = 3;
                            ClearTasks(((Ped)Target).Task);
                            Engine.NativeCalls.TaskLookAtEntity(Target, GetPed(), 2500);
                            lastCheck = GetCurrentTime3();
                        }
                        else
                        {
                            Engine.NativeCalls.animFlags flags = Engine.NativeCalls.animFlags.unk2_air;
                            // The clip blends in at twice BlendSpeed, starting from the same
                            // phase that state 3 uses as its upper bite limit.
                            Engine.NativeCalls.PlayAnimation(GetPed(), GetHash(9636), GetHash(70746), 2d * ((PedState)Owner).BlendSpeed, flags, false, 1d, 0.272994263768196, true);
                        }
                    }
                    else if (PainLevel == 3)
                    {
                        RunRagdollSequence();
                        now = Microsoft.VisualBasic.DateAndTime.Now;
                        span = now.Subtract(lastCheck);
                        // The bite stage lasts 1000 ms from entering state 3, after which the
                        // victim is released and pushed downward.
                        if (span.TotalMilliseconds > 1000d)
                        {
                            PainLevel = 4;
                            lastCheck = GetCurrentTime3();
                            SetEntityProperty(GetPed(), GetHash(9636), GetHash(70746), 0.1);
                            if (Engine.NativeCalls.IsEntityAttached(Target))
                            {
                                DetachEntity(Target);
                                SetVelocity(Target, Vector3.WorldDown);
                            }
                            return;
                        }
                        // While the clip is moving (+1 forward, -1 backward), this call keeps
                        // passing that direction to the animation; phases 0 and 2 are pauses.
                        if (attackPhase == -1 || attackPhase == 1)
                            SetEntityProperty(GetPed(), GetHash(9636), GetHash(70746), attackPhase);
                        if (attackPhase == 1)
                        {
                            // Reaching the upper limit clamps the clip there, lands a bite, and
                            // starts the pause by setting the phase to 0.
                            if (!Engine.NativeCalls.IsAnimTimeBelow(GetPed(), GetHash(9636), GetHash(70746), 0.272994263768196))
                            {
                                attackPhase = 0;
                                SetEntityValue(GetPed(), Localization.HashLookup.GetString(9636), GetHash(70746), 0.272994263768196);
                                PlayHitReaction();
                                phaseStart = GetCurrentTime3();
                            }
                        }
                        else if (attackPhase == -1)
                        {
                            // Reaching the lower limit clamps the clip there, lands a bite, and
                            // starts a pause of two ticks by setting the phase to 2.
                            if (!Engine.NativeCalls.IsAnimTimeAbove(GetPed(), GetHash(9636), GetHash(70746), 0.192994263768196))
                            {
                                attackPhase = 2;
                                SetEntityValue(GetPed(), GetHash(9636), GetHash(70746), 0.192994263768196);
                                PlayHitReaction();
                                phaseStart = Microsoft.VisualBasic.DateAndTime.Now;
                            }
                        }
                        else
                        {
                            // Each pause tick steps the phase down by one: 2 goes to 1 (forward)
                            // and 0 goes to -1 (backward). With a 0 ms threshold this happens on
                            // the next tick.
                            now = GetCurrentTime3();
                            span = now.Subtract(phaseStart);
                            if (span.TotalMilliseconds > 0d)
                                attackPhase = checked((short)(attackPhase - 1));
                        }
                    }
                    else if (PainLevel == 4)
                    {
                        UpdateTaskState(this, false);
                    }
                }
                private void PlayHitReaction()
                {
                    // If the victim is no longer a valid ped, there are no pain or blood effects.
                    if (!IsPedValid(Target))
                        return;
                    PlayPainAnimation((Ped)Target, Engine.NativeCalls.TPainType.pain_long);
                    // Blood bursts are spawned on a bone of the victim (scale 2) and a bone of the
                    // attacker (scale 1).
                    Engine.NativeCalls.StartParticleOnBone(Target, 39317, GetHash(52244), Localization.HashLookup.GetString(52294), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 2d, 1d);
                    Engine.NativeCalls.StartParticleOnBone(GetPed(), 31086, GetHash(52244), Localization.HashLookup.GetString(52294), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1d, 1d);
                    if (pendingHit)
                    {
                        pendingHit = false;
                        ResetPed((Ped)Target);
                    }
                }
            }
        }
    }
}
