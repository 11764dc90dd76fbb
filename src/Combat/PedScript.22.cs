using System;
using System.Linq;
using Microsoft.VisualBasic;
using GTA;
using GTA.Native;
using GTA.Math;
using Engine;
using Localization;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            /// <summary>
            /// Seeds the default label list only when it is still empty; the three chase targets
            /// are appended on every call, so calling this twice without clearing Candidates leaves
            /// duplicate entries.
            /// </summary>
            void LoadRecords()
            {
                ChaseTarget a;
                // Both branches add the same three targets, and only the label seeding depends on
                // this check.
                if (Labels.Count == 0)
                {
                    Labels.Add((string)LookupValue(45454));
                    Labels.Add(HashLookup.kgy(46400));
                    Labels.Add((string)LookupValue(45598));
                    Labels.Add(HashLookup.kgy(46444));
                    Labels.Add(HashLookup.kgy(11220));
                    Labels.Add((string)LookupValue(46470));
                    a = new ChaseTarget();
                    a.target = HashLookup.kgy(46524);
                    a.owner = HashLookup.kgy(46556);
                    Candidates.Add(a);
                    a = new ChaseTarget();
                    a.target = LookupValue(46646);
                    a.owner = LookupValue(46694);
                    Candidates.Add(a);
                    a = new ChaseTarget();
                    a.target = LookupValue(46784);
                    a.owner = HashLookup.kgy(46832);
                    Candidates.Add(a);
                }
                else
                {
                    a = new ChaseTarget();
                    a.target = HashLookup.kgy(46524);
                    a.owner = HashLookup.kgy(46556);
                    Candidates.Add(a);
                    a = new ChaseTarget();
                    a.target = LookupValue(46646);
                    a.owner = LookupValue(46694);
                    Candidates.Add(a);
                    a = new ChaseTarget();
                    a.target = LookupValue(46784);
                    a.owner = HashLookup.kgy(46832);
                    Candidates.Add(a);
                }
            }
            void RefreshParts()
            {
                bool hasItem;
                // Runs the whole setup only while Candidates2 is empty, so a second call changes
                // nothing until that list is cleared.
                if (GetRecordCount(Candidates2) == 0)
                {
                    // The attack parts, in the order they were built, go into ActiveParts before
                    // the copy loop, so they land in Candidates2 and are left out of the hide
                    // pass; the flags set below pick the random and flying attacks among them.
                    ActiveParts.AddRange(new TaskBase[] { (TaskBase)FirstPart, (TaskBase)ThirdPart, (TaskBase)FourthPart,
                        (TaskBase)FinisherField, (TaskBase)FifthPart, (TaskBase)SixthPart, (TaskBase)PunchField, (TaskBase)EighthPart,
                        (TaskBase)NinthPart, (TaskBase)stateMachine, (TaskBase)TenthPart, (TaskBase)EleventhPart, (TaskBase)TwelfthPart });
                    foreach (TaskBase havuzdakiOge in ActiveParts)
                    {
                        Candidates2.Add(havuzdakiOge);
                    }

                    Candidates2.Add((TaskBase)ThirteenthPart);
                    Candidates2.Add((TaskBase)Anchor4);
                    Candidates2.Add((TaskBase)NextHandler);
                    // NextHandler goes into both Candidates2 and Effects; its visibility is turned
                    // off separately further down.
                    Effects.Add((TaskBase)NextHandler);

                    ((BlastEffectRoutine)EighthPart).HasDetectedTarget = true;
                    ((TaskBase)FinisherField).canDrop = false;
                    ((TaskBase)NinthPart).canDrop = false;

                    // Only entries that are in Candidates2 but not in ActiveParts are hidden and
                    // unsilenced here.
                    foreach (TaskBase havuzdakiOge in Candidates2)
                    {
                        hasItem = ActiveParts.Contains(havuzdakiOge);
                        if (hasItem == false)
                        {
                            havuzdakiOge.isVisible = false;
                            havuzdakiOge.isSilent = false;
                        }
                    }

                    ((TaskBase)ThirdPart).isVisible = false;
                    ((TaskBase)FirstPart).isVisible = false;
                    ((TaskBase)NextHandler).isVisible = false;
                    ((TaskBase)TenthPart).isVisible = false;
                    ((TaskBase)FifthPart).isVisible = false;
                    ((TaskBase)SixthPart).isVisible = false;
                    ((TaskBase)PunchField).isVisible = false;
                    ((TaskBase)EighthPart).isVisible = false;
                    ((TaskBase)FifthPart).isSilent = false;
                    ((TaskBase)SixthPart).isSilent = false;
                    ((TaskBase)FinisherField).isSilent = false;
                    ((TaskBase)NinthPart).isSilent = false;
                    ((TaskBase)EleventhPart).isSilent = false;
                    ((TaskBase)TwelfthPart).isSilent = false;
                    ((TaskBase)TenthPart).isSilent = false;
                    ((TaskBase)FirstPart).SetCaption((string)LookupValue(46922));
                    // The caption and record name are set after the visibility flags, and the
                    // flags do not undo them.
                    SetRecordName(NextHandler, LookupValue(46974));

                    // This second pass over the same inactive entries clears IsFleeing, after all
                    // flag changes are done.
                    foreach (TaskBase havuzdakiOge in Candidates2)
                    {
                        hasItem = ActiveParts.Contains(havuzdakiOge);
                        if (hasItem == false)
                        {
                            havuzdakiOge.IsFleeing = false;
                        }
                    }
                }
            }

            void ApplyOverlayStyle(NativeCalls.ActionBinding o)
            {
                // Each call builds a new binding and replaces the previous Context before copying
                // settings from o.
                Context = new NativeCalls.ActionBinding("");
                ((NativeCalls.ActionBinding)Context).hby(o);
                ((NativeCalls.ActionBinding)Context).hbs(75);
                // The sequencer is reset after the binding is configured and before it is styled;
                // StartSequencer runs only after all styling and handler wiring below.
                ResetSequencer(Context);
                ((NativeCalls.ActionBinding)Context).gzu = 2.08;
                ((NativeCalls.ActionBinding)Context).hak = 1.45;
                ((NativeCalls.ActionBinding)Context).gzq = false;
                ((NativeCalls.ActionBinding)Context).hai = MakeColor(225, 255, 255, 255);
                ((NativeCalls.ActionBinding)Context).gzf = false;
                ((NativeCalls.ActionBinding)Context).gzj = 1D;
                ((NativeCalls.ActionBinding)Context).had = ConcatStrings(NativeCalls.eas(), LookupValue(47018));
                ((NativeCalls.ActionBinding)Context).haf = 0.7;
                ((NativeCalls.ActionBinding)Context).hae = MakeColor(150, 255, 255, 255);
                ((NativeCalls.ActionBinding)Context).ham = ConcatStrings(GetSessionValue(), LookupValue(47070));
                // Every entry in every attack group gets the same position and size, so all
                // entries overlap at one spot.
                foreach (NativeCalls.ActionBinding.AttackGroup a in ((NativeCalls.ActionBinding)Context).hag)
                {
                    foreach (NativeCalls.ActionBinding.AttackEntry ab in a.hgz)
                    {
                        ab.hfp = new Vector2(0.4997F, 0.523F);
                        ab.hfq = new Vector2(0.30807027F, 0.29788712F);
                    }
                }

                ((NativeCalls.ActionBinding)Context).gza = PedScript.sharedObject;
                AttachHandler(Context, null);
                // The binding is loaded with no file first (which reads nothing) and then from the
                // spawn entry's settings, in that order, before the sequencer starts.
                DetachHandler(Context, ((SpawnMod.ScriptMain.SpawnEntry)Source).Context);
                StartSequencer(Context);
                // SpecialAttack is read from the binding only after StartSequencer has run.
                SpecialAttack = ((NativeCalls.ActionBinding)Context).hcg().hfd;
            }

            bool CheckReady()
            {
                bool functionReturnValue = false;
                return functionReturnValue;
            }

            double GetScale()
            {
                double functionReturnValue = 0;
                // Enabled state gives a quarter scale; otherwise the scale stays at 1.
                if (IsEnabled)
                {
                    functionReturnValue = 0.25d;
                }
                else
                {
                    functionReturnValue = 1d;
                }

                return functionReturnValue;
            }

            void ClearState()
            {
            }

            /// <summary>
            /// Order matters: effects and flight state are torn down and the event is unsubscribed
            /// before the ped is changed, and Target is cleared last so the steps above can still
            /// reach it.
            /// </summary>
            public void remove()
            {
                bool o;
                NativeCalls.eob(Target, 1d);
                ApplyCandidateEffects();
                if (IsEnabled)
                {
                    UpdateFlightState(false, false);
                }

                Cleanup();
                // The helper prop of the impact effects goes with the state.
                ((NativeCalls.EntityHandle)PlayerHandle).huj();
                UnsubscribeEvent(Handle);
                if (IsValidEntity(Target))
                {
                    // Max health goes back to 200, and a living ped above 100 health is lowered to
                    // 100; a dead or low-health ped keeps its current value.
                    SetPedMaxHealth(Target, 200);
                    if (IsEntityAlive(Target))
                    {
                        o = ((Entity)Target).Health > 100;
                    }
                    else
                    {
                        o = false;
                    }

                    if (o)
                    {
                        SetEntityHealth(Target, 100);
                    }

                    ((Ped)Target).CanRagdoll = true;
                    // Only a ped that is already dead gets the fatal-injury ragdoll; a living ped
                    // is just allowed to ragdoll.
                    if (IsEntityDead(Target))
                    {
                        NativeCalls.ecy(Target, 1000, 1000, NativeCalls.TRagdollType.FatalInjury, true, true, false);
                    }
                }

                Target = null;
            }

            void UpdateTimer(int o)
            {
                var n = DateAndTime.Now;
                var t = n.Subtract(LastUpdate);
                // LastUpdate moves forward at most once per second; calls within 1000 ms of the
                // last update leave it as it is. The argument o is not read.
                if (!(t.TotalMilliseconds < 1000.0d))
                {
                    LastUpdate = GetNow();
                }
            }

            bool IsRecentlyHit()
            {
                bool functionReturnValue = false;
                // An inactive or dead target never counts as hit, even when an event is pending.
                if (!IsActive || !IsEntityAlive(Target))
                {
                    functionReturnValue = false;
                }
                else if (HasPendingEvent)
                {
                    functionReturnValue = true;
                }
                else
                {
                    DateTime n = GetNow();
                    var t = n.Subtract(LastEvent);
                    // Counts as recently hit for 200 ms after LastEvent; at 150 ms this is true,
                    // at 250 ms it is false.
                    functionReturnValue = t.TotalMilliseconds < 200.0d;
                }

                return functionReturnValue;
            }

            /// <summary>
            /// The armed and unarmed values use different static factors, and the armed value also
            /// gets a fixed multiplier of 5. The other factor getters below follow the same
            /// pattern, with 3 for lean.
            /// </summary>
            double GetImpulse()
            {
                double o; 

                if (IsArmed)
                {
                    o = 5d * PedScript.scaleFactor4 * PedScript.scaleFactor1;
                }
                else
                {
                    o = 1d * PedScript.multiplier4 * PedScript.multiplier1;
                }

                return o;
            }

            double GetLeanFactor()
            {
                double o;
                if (IsArmed)
                {
                    o = 3d * PedScript.scaleFactor5 * PedScript.scaleFactor1;
                }
                else
                {
                    o = 1d * PedScript.multiplier5 * PedScript.multiplier1;
                }

                return o;
            }

            double GetBlendWeight()
            {
                double o;
                if (IsArmed)
                {
                    o = 5d * PedScript.scaleFactor3 * PedScript.scaleFactor1;
                }
                else
                {
                    o = 1d * PedScript.multiplier3 * PedScript.multiplier1;
                }

                return o;
            }

            double GetDamageScale()
            {
                double o;
                if (IsArmed)
                {
                    o = 5d * PedScript.scaleFactor2 * PedScript.scaleFactor1;
                }
                else
                {
                    o = 1d * PedScript.multiplier2 * PedScript.multiplier1;
                }

                return o;
            }
        }
    }

}
