using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Engine;
using Localization;
using Microsoft.VisualBasic;

namespace Combat
{
    public partial class PedScript
    {
        private partial class PedState
        {
            public partial class AttackContext : TaskBase
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                private void UpdateBloodState()
                {
                    // The armed and unarmed attackers run separate stage chains. Both chains start
                    // at 30, and each call moves PainLevel forward by at most one stage.
                    if (isArmed)
                    {
                        if (PainLevel == 30)
                        {
                            bool enabled = ((PedState)Owner).IsEnabled;
                            // If the owner is enabled, the first clip check is skipped and the
                            // chain goes straight to stage 31.
                            if (!enabled)
                            {
                                if (!NativeCalls.efc(targetPed, ResolveKey(9740), ResolveKey(46356), 1))
                                {
                                    NativeCalls.eeo(targetPed, HashLookup.kgy(9740), ResolveKey(46356), 2, NativeCalls.animFlags.unk2_air, false, 1, 0.461120465993881, true);
                                    // Returning here keeps PainLevel at 30, so this branch is
                                    // tried again on the next tick until the check passes.
                                    return;
                                }
                                ApplyEffect(targetPed, ResolveKey(9740), ResolveKey(46356), 1);
                            }
                            // The stage is raised before the effect is applied. A tick that
                            // reaches here always leaves stage 30, even if the effect has no
                            // visible result.
                            PainLevel = 31;
                            ApplyEffect(targetPed, ResolveKey(70922), HashLookup.kgy(70982), 0.1);
                            lastCheckTime = GetCurrentTime6();
                        }
                        else if (PainLevel == 31)
                        {
                            if (NativeCalls.efc(targetPed, HashLookup.kgy(9910), ResolveKey(71434), 1))
                            {
                                PainLevel = 32;
                                NativeCalls.efj(targetPed, ResolveKey(9910), HashLookup.kgy(71434), -0.15);
                                lastCheckTime = GetCurrentTime6();
                            }
                            else
                            {
                                NativeCalls.eeo(targetPed, ResolveKey(9910), ResolveKey(71434), 2, (NativeCalls.animFlags)48, false, 1, 0.047, true);
                            }
                        }
                        else if (PainLevel == 32)
                        {
                            if (!NativeCalls.efd(targetPed, ResolveKey(9910), ResolveKey(71434), 0.022))
                            {
                                PainLevel = 33;
                                lastCheckTime = GetCurrentTime6();
                            }
                        }
                        else if (PainLevel == 33)
                        {
                            NativeCalls.eef(targetPed, HashLookup.kgy(9910), ResolveKey(71434), 5);
                            if (!NativeCalls.efc(targetPed, ResolveKey(10014), HashLookup.kgy(71490), 1))
                            {
                                NativeCalls.eeo(targetPed, ResolveKey(10014), HashLookup.kgy(71490), 12, (NativeCalls.animFlags)48, false, 1, 0.140556607998908, true);
                            }
                            else
                            {
                                PainLevel = 34;
                                NativeCalls.efj(targetPed, ResolveKey(10014), HashLookup.kgy(71490), 2);
                                lastCheckTime = DateAndTime.Now;
                            }
                        }
                        else if (PainLevel == 34)
                        {
                            if (!NativeCalls.efc(targetPed, ResolveKey(10014), ResolveKey(71490), 0.170556607998908))
                            {
                                PainLevel = 35;
                                SpawnBloodDecals();
                                // The offset here, 0.1726, sits 0.002 past the 0.1706 threshold
                                // that ended stage 34. This places the effect just beyond the
                                // point the stage transition was detected at.
                                ApplyOffsetEffect(targetPed, ResolveKey(10014), ResolveKey(71490), 0.172556607998908);
                                lastCheckTime = DateAndTime.Now;
                            }
                        }
                        else if (PainLevel == 35)
                        {
                            DateTime now = GetCurrentTime6();
                            TimeSpan elapsed = now.Subtract(lastCheckTime);
                            // Once the armed sequence reaches stage 35, this check runs on every
                            // tick. ReleaseHold is called on each tick after the 300 ms pause, not
                            // just once.
                            if (elapsed.TotalMilliseconds > 300)
                            {
                                ReleaseHold(false);
                            }
                        }
                        // This return keeps an armed attacker out of the unarmed chain below.
                        return;
                    }

                    if (PainLevel == 30)
                    {
                        if (!NativeCalls.efc(targetPed, ResolveKey(8400), ResolveKey(47680), 1))
                        {
                            NativeCalls.eeo(targetPed, ResolveKey(8400), ResolveKey(47680), 2, NativeCalls.animFlags.unk2_air, false, 1, 0.0278759540617466, true);
                        }
                        else
                        {
                            PainLevel = 31;
                            ApplyEffect(targetPed, ResolveKey(8400), ResolveKey(47680), 1);
                            lastCheckTime = DateAndTime.Now;
                        }
                    }
                    else if (PainLevel == 31)
                    {
                        // The unarmed thresholds rise from stage to stage: 0.0279, 0.2219, 0.2879,
                        // 0.3223 and 0.4369. Each stage waits for a later point in the same clip.
                        // For example, stage 32 starts 0.066 after stage 31 does.
                        if (!NativeCalls.efc(targetPed, ResolveKey(8400), ResolveKey(47680), 0.221875954061747))
                        {
                            PainLevel = 32;
                            ApplyEffect(targetPed, HashLookup.kgy(8400), ResolveKey(47680), 1.35);
                            lastCheckTime = GetCurrentTime6();
                        }
                    }
                    else if (PainLevel == 32)
                    {
                        if (!NativeCalls.efc(targetPed, ResolveKey(8400), HashLookup.kgy(47680), 0.287875954061747))
                        {
                            PainLevel = 33;
                            lastCheckTime = GetCurrentTime6();
                            // Blood is spawned at the same point that the listener is dropped.
                            // SpawnBloodDecals also calls RemoveListener, so on this path the
                            // removal runs twice.
                            SpawnBloodDecals();
                            RemoveListener(Owner2);
                        }
                    }
                    else if (PainLevel == 33)
                    {
                        if (!NativeCalls.efc(targetPed, HashLookup.kgy(8400), ResolveKey(47680), 0.322317435860634))
                        {
                            PainLevel = 34;
                            lastCheckTime = GetCurrentTime6();
                            NativeCalls.efj(targetPed, ResolveKey(8400), ResolveKey(47680), 0.1);
                        }
                    }
                    else if (PainLevel == 34)
                    {
                        DateTime now = DateAndTime.Now;
                        TimeSpan elapsed = now.Subtract(lastCheckTime);
                        // While waiting at stage 34, the effect is reapplied on every tick once
                        // 300 ms have passed since stage 33 ended.
                        if (elapsed.TotalMilliseconds > 300)
                        {
                            ApplyEffect(targetPed, ResolveKey(8400), ResolveKey(47680), 1);
                        }
                        // The unarmed chain ends here. The hold is released on each tick once the
                        // check at 0.4369 fails.
                        if (!NativeCalls.efc(targetPed, ResolveKey(8400), ResolveKey(47680), 0.436875954061747))
                        {
                            ReleaseHold(false);
                        }
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                private void SpawnBloodDecals()
                {
                    // The hit test reads the victim's position before ReleaseTarget runs, so it
                    // uses the spot where the victim was held.
                    CheckSphereHit(1, 0.05, ((Entity)targetPed).Position);
                    ReleaseTarget(targetPed);
                    if (isArmed)
                    {
                        // All five effects on the armed path are attached at bone 28422 with the
                        // same 0.05 offset. Only their rotation and scale differ.
                        NativeCalls.egb(targetPed, 28422, HashLookup.kgy(70560), ResolveKey(45392), new Vector3(0.05f, 0, 0), new Vector3(-90, 0, 0), 1, 1);
                        NativeCalls.egb(targetPed, 28422, ResolveKey(70560), ResolveKey(45392), new Vector3(0.05f, 0, 0), new Vector3(90, 0, 0), 1, 1);
                        NativeCalls.egb(targetPed, 28422, ResolveKey(49978), ResolveKey(45392), new Vector3(0.05f, 0, 0), new Vector3(90, 0, 0), 0.5, 1);
                        NativeCalls.egb(targetPed, 28422, ResolveKey(71512), HashLookup.kgy(45392), new Vector3(0.05f, 0, 0), new Vector3(0, 0, 0), 2, 1);
                        // The result of egc is passed on together with the victim and 1000.
                        NativeCalls.eqg(NativeCalls.egc(targetPed, 28422, ResolveKey(71066), HashLookup.kgy(45392), new Vector3(0.05f, 0, 0), new Vector3(0, 0, 0), 0.35, 1), targetPed, 1000);
                    }
                    else if (IsSessionReady())
                    {
                        // The right hand position is raised by the world up vector and then
                        // projected to the ground. All three effects and the three decals use this
                        // single point, so they line up with each other.
                        Vector3 position = ProjectToGround(AddVectors(GetPedBonePosition(targetPed, Bone.SKEL_R_Hand), GetWorldUp()));
                        NativeCalls.efv(NativeCalls.dzr, ResolveKey(71512), HashLookup.kgy(45392), ProjectVector(position), new Vector3(0, 0, 0), 2, 1);
                        NativeCalls.efv(NativeCalls.dzr, ResolveKey(71548), ResolveKey(45392), ProjectVector(position), new Vector3(0, 0, 0), 1, 1);
                        NativeCalls.efv(NativeCalls.dzr, HashLookup.kgy(70560), ResolveKey(45392), ProjectVector(position), new Vector3(0, 0, 0), 1, 1);
                        NativeCalls.eir(position, NativeCalls.TDecalTypes.porousPool_blood, 0.45, 0.45, 20, 1, 0.2, 0.01, 0.01);
                        NativeCalls.eir(position, NativeCalls.TDecalTypes.splatters_blood, 1.2, 1.2, 20, 1, 0.2, 0.01, 0.01);
                        NativeCalls.eir(position, NativeCalls.TDecalTypes.splatters_blood_mist, 1.2, 1.2, 20, 1, 0.2, 0.01, 0.01);
                    }
                    // This call and the RemoveListener call after it run on both paths, whether or
                    // not any blood was placed.
                    NativeCalls.ekw(JoinStrings(AcquireResource(), HashLookup.kgy(71572)), targetPed, false, 1, 150, false, false, 0);
                    RemoveListener(Owner2);
                }
            }
        }
    }
}
