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
            private void ApplyCandidateEffects()
            {
                // Applies eef to every candidate pair, whether or not it is the current choice.
                foreach (ChaseTarget candidate in Candidates)
                    Engine.NativeCalls.eef(Target, candidate.owner, candidate.target, 1d);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Cleanup()
            {
                IsDirty = false;
                UpdateBlend2();
                ClearMode();
                if (!IsSubscriptionActive(Handle))
                    ((global::App.Grabbing.AttachmentController)Handle).RunMainLoop(true, true, true, false, false);
                ((PickupController)Handler).Drop2();
                // Every tracked task and effect gets its record flag set. ActiveHandler and
                // DefaultAction are flagged only when they are not null.
                foreach (TaskBase task in Candidates3)
                    SetRecordFlag(task, true);
                foreach (TaskBase task in Effects)
                    SetRecordFlag(task, true);
                ResetTarget(true);
                ShowNotices();
                if (ActiveHandler != null)
                    SetRecordFlag(ActiveHandler, true);
                if (DefaultAction != null)
                    SetRecordFlag(DefaultAction, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ApplyEffects()
            {
                Engine.NativeCalls.eef(Target, LookupValue(8310), LookupValue(43208), 1.5);
                Engine.NativeCalls.eef(Target, LookupValue(8310), Localization.HashLookup.kgy(43268), 1.5);
                Engine.NativeCalls.eef(Target, Localization.HashLookup.kgy(8232), LookupValue(47262), 1.5);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool TryPlayAnim()
            {
                bool result;
                // Returns true only when the animation is already playing. Otherwise it starts it
                // and returns false, so callers poll until it reports true.
                if (!Engine.NativeCalls.efc(Target, LookupValue(8310), LookupValue(43208), 1d))
                {
                    Engine.NativeCalls.eeo(Target, Localization.HashLookup.kgy(8310), LookupValue(43208), 2d, Engine.NativeCalls.animFlags.unk2_air, false, 1d, 0.0928097349405289, true);
                    result = false;
                }
                else
                {
                    ApplyEffect(Target, LookupValue(8310), LookupValue(43208), 0d);
                    result = true;
                }
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool TryStopEffect()
            {
                bool result;
                if (!Engine.NativeCalls.efc(Target, LookupValue(8310), LookupValue(43268), 1d))
                {
                    Engine.NativeCalls.eeo(Target, LookupValue(8310), LookupValue(43268), 2d, Engine.NativeCalls.animFlags.unk2_air, false, 1d, 0.202793335169554, true);
                    result = false;
                }
                else
                {
                    Engine.NativeCalls.efj(Target, Localization.HashLookup.kgy(8310), LookupValue(43268), 0d);
                    result = true;
                }
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool TryApplyEffect()
            {
                bool result;
                // Same polling rule as TryPlayAnim: true means already playing, false means it was
                // just started.
                if (Engine.NativeCalls.efc(Target, LookupValue(8232), Localization.HashLookup.kgy(47262), 1d))
                {
                    ScheduleEffect(Target, LookupValue(8232), LookupValue(47262), 0.49213250875473);
                    result = true;
                }
                else
                {
                    Engine.NativeCalls.eeo(Target, LookupValue(8232), LookupValue(47262), 2d, Engine.NativeCalls.animFlags.unk2_air, false, 1d, 0.49213250875473, true);
                    result = false;
                }
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void UpdateTargets()
            {
                DateTime s = Microsoft.VisualBasic.DateAndTime.Now;
                // This block runs at most once every 500 ms. StartTime2 is reset before any work
                // so the interval holds even when nothing can be done.
                if (s.Subtract(StartTime2).TotalMilliseconds > 500d)
                {
                    StartTime2 = GetNow();
                    bool canAct;
                    if (IsFlightReady() && !HasActiveSegment())
                        canAct = false;
                    else if (Engine.NativeCalls.eli(Target, 1d, IntersectOptions.Everything, 0.5))
                        canAct = false;
                    else
                        canAct = !((Ped)Target).IsInVehicle();

                    if (canAct)
                    {
                        // The weapon is switched only when the pedestrian is not already unarmed,
                        // which keeps it unarmed without a select call every pass.
                        if (((Weapon)GetCurrentWeapon(GetPedWeapons(Target))).Hash != WeaponHash.Unarmed)
                            SelectWeapon(GetPedWeapons(Target), WeaponHash.Unarmed);

                        bool playing = false;
                        foreach (ChaseTarget current in Candidates)
                        {
                            if (Engine.NativeCalls.efc(Target, current.owner, current.target, 1d))
                            {
                                playing = true;
                                break;
                            }
                        }

                        if (!playing)
                        {
                            // HasTarget is set only once the chosen animation was seen playing.
                            // When none is playing any more, the current choice is dropped so the
                            // next one is picked below.
                            if (HasTarget)
                            {
                                HasTarget = false;
                                Target2 = null;
                                Vector3 velocity = GetEntityVelocity(Target);
                                // A label is cleared only while the pedestrian is slow (speed
                                // under 5), so a new sound is picked on the next one-second pass.
                                if (velocity.Length() < 5f)
                                    Label = "";
                            }
                            if (Target2 == null)
                            {
                                if (GetEventCount(Selected) == 0)
                                {
                                    // Loops until Selected holds every candidate in random order,
                                    // so Candidates must be non-empty and hold no equal entries.
                                    // An empty list leaves Selected empty and Selected[0] then
                                    // throws. With equal entries Selected can never reach the full
                                    // count.
                                    while (GetEventCount(Selected) < GetEventCount(Candidates))
                                    {
                                        int index = NextRandomInt(PedScript.randomSource, 0, GetEventCount(Candidates));
                                        if (!Selected.Contains(Candidates[index]))
                                            Selected.Add(Candidates[index]);
                                    }
                                }
                                // Takes the head of the shuffled list and removes it, so each
                                // candidate is played once before a new shuffle starts.
                                Target2 = Selected[0];
                                RemoveEventAt(Selected, 0);
                            }
                        }

                        if (Target2 != null)
                        {
                            // The first pass starts the animation. A later pass that finds it
                            // playing marks HasTarget and applies the candidate's weight.
                            if (!Engine.NativeCalls.efc(Target, ((ChaseTarget)Target2).owner, ((ChaseTarget)Target2).target, 1d))
                            {
                                Engine.NativeCalls.eeo(Target, ((ChaseTarget)Target2).owner, ((ChaseTarget)Target2).target, 1d, Engine.NativeCalls.animFlags.upper_body | Engine.NativeCalls.animFlags.secondary, false, 1d, 0d, true);
                            }
                            else
                            {
                                HasTarget = true;
                                Engine.NativeCalls.efj(Target, ((ChaseTarget)Target2).owner, ((ChaseTarget)Target2).target, ((ChaseTarget)Target2).weight);
                            }
                        }
                    }
                }

                s = GetNow();
                // Runs only when more than 1000 ms have passed since LastTick.
                if (s.Subtract(LastTick).TotalMilliseconds > 1000d)
                {
                    CallNative(unchecked((Hash)(-8589571964800369710L)), new InputArgument[] { (Ped)Target, WrapInt(0), WrapInt(0) });
                    // An empty label means a new sound is due. It is drawn from ActiveLabels, a
                    // shuffled copy of Labels, refilled only when used up. The same non-empty,
                    // no-duplicate rule applies to Labels.
                    if (CompareStrings(Label, "", false) == 0)
                    {
                        if (GetStringCount(ActiveLabels) == 0)
                        {
                            while (ActiveLabels.Count < Labels.Count)
                            {
                                int index = NextRandomInt(PedScript.randomSource, 0, GetStringCount(Labels));
                                if (!ActiveLabels.Contains(Labels[index]))
                                    ActiveLabels.Add(Labels[index]);
                            }
                        }
                        Label = ActiveLabels[0];
                        RemoveStringAt(ActiveLabels, 0);
                    }
                    Engine.NativeCalls.eof(Target, Label, 1d);
                }

                // Checked only when globalCounter is a multiple of 500, e.g. 0, 500, 1000, not on
                // every pass.
                if (PedScript.globalCounter % 500 == 0 && !Engine.NativeCalls.eqb(Target, ((Player)GetPlayer()).Character))
                    ReleaseHandle(Target);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UpdatePosition(GTA.Math.Vector3 position)
            {
                // While active and eqn(200) holds, the new position is ignored and the last stored
                // offset is kept.
                if (IsActive && Engine.NativeCalls.eqn(200))
                {
                    Offset = PreviousPosition;
                    return;
                }
                Offset = position;
                // Only the horizontal part is kept, e.g. (3, 4, 7) becomes (3, 4, 0). This is also
                // the value later restored from PreviousPosition.
                Offset.Z = 0f;
                PreviousPosition = Offset;
            }
        }
    }
}
