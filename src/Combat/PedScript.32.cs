using GTA;
using GTA.Math;
using GTA.Native;
using NAudio.Wave;
using System;
using System.Linq;
using Microsoft.VisualBasic;
using System.Media;
using System.Runtime.CompilerServices;



namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)] private void RefreshHandles()
            {
                // While active, effects are respawned at most once per second; lastSyncTime is
                // reset only when a batch is spawned.
                if (drawableDirty)
                {
                    DateTime now = DateAndTime.Now;
                    TimeSpan timeSpan = now.Subtract(lastSyncTime);
                    bool s = timeSpan.TotalMilliseconds > 1000.0;

                    if (s == true)
                    {
                        lastSyncTime = GetNow();
                        SpawnEffects2();
                    }

                    return;
                }

                // When inactive, tracked effects are released once and the list emptied, so later
                // calls do nothing until the next activation.
                if (handles2.Count > 0)
                {
                    foreach (int o in handles2)
                    {
                        Engine.NativeCalls.egn(o, false);
                    }

                    ClearIntList(handles2);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)] private void SpawnEffects2()
            {
                checked
                {
                    // Pair count scales with the engine value times 5, never below 1; e.g. 0.5
                    // gives 2.5, rounded to 2 or 3 depending on RoundDouble, so up to two pairs
                    // per call.
                    int num = (int)RoundDouble(MaxDouble(1.0, 5.0 * Engine.NativeCalls.est()));
                    int num2 = 1;
                    while (true)
                    {
                        int num3 = num2;
                        int num4 = num;
                        if (num3 > num4)
                        {
                            break;
                        }

                        // Each pass spawns a mirrored pair: this effect uses the configured offset
                        // with Y and Z swapped into place and the first axis scaled by 1.1; the
                        // next differs only in the last component being negated.
                        Engine.NativeCalls.egc(Target, 31086, LookupValue(17096), LookupValue(7812), new Vector3((float)(((PedScript.ActorData)Config).TargetPosition.Z * 1.1), ((PedScript.ActorData)Config).TargetPosition.Y, ((PedScript.ActorData)Config).TargetPosition.X), new Vector3(0f, 0f, 0f), 0.0, 0.15 * fadeScale, 1100, (Entity)Target, -1.0, -1.0, true);
                        handles2.Add(GetActiveCount());
                        Engine.NativeCalls.egc(Target, 31086, LookupValue(17096), LookupValue(7812), new Vector3((float)(((PedScript.ActorData)Config).TargetPosition.Z * 1.1), ((PedScript.ActorData)Config).TargetPosition.Y, ((PedScript.ActorData)Config).TargetPosition.X * -1f), new Vector3(0f, 0f, 0f), 0.0, 0.15 * fadeScale, 1100, (Entity)Target, -1.0, -1.0, true);
                        handles2.Add(Engine.NativeCalls.eqh());
                        num2 = num3 + 1;
                    }

                    // The boost from fadeScale only applies to the first batch after it is set;
                    // later batches use scale 1.0.
                    fadeScale = 1.0;

                    // Settings are reapplied to every tracked handle, including ones added in
                    // earlier batches, since handles2 keeps growing while active.
                    foreach (int num5 in handles2)
                    {
                        ApplyVectorSetting(num5, 255.0, 7.0, 2.0);
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)] private void ApplyPedComponents()
            {
                checked
                {
                    if (drawableDirty)
                    {
                        return;
                    }

                    // The flag is set before spawning so that RefreshHandles keeps this batch
                    // instead of clearing it.
                    drawableDirty = true;
                    lastSyncTime = GetNow();
                    SpawnEffects2();
                    // A drawable of -1 means no outfit change is applied for this set.
                    if (((PedScript.ActorData)Config).HandsDrawable == (Engine.NativeCalls.pedDrawableID)(-1) == false)
                    {
                        Engine.NativeCalls.eav(Target, ((PedScript.ActorData)Config).HandsDrawable, (short)((PedScript.ActorData)Config).FeetDrawable, (short)((PedScript.ActorData)Config).HairDrawable, 0);
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)] private void ApplyPedProps()
            {
                if (!drawableDirty)
                {
                    return;
                }

                checked
                {
                    // Clearing the flag lets the next RefreshHandles release the effects spawned
                    // while active.
                    drawableDirty = false;
                    if (((PedScript.ActorData)Config).HeadDrawable == (Engine.NativeCalls.pedDrawableID)(-1) == false)
                    {
                        Engine.NativeCalls.eav(Target, ((PedScript.ActorData)Config).HeadDrawable, (short)((PedScript.ActorData)Config).TorsoDrawable, (short)((PedScript.ActorData)Config).LegsDrawable, 0);
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)] public void ShowStatus()
            {
                // The notice and outfit both toggle from the current flag, so each call flips the
                // state.
                if (drawableDirty)
                {
                    Engine.NativeCalls.ekw(ConcatStrings(Engine.NativeCalls.eas(), LookupValue(48744)), Target, false, 1.0, 150.0, false, false, 0.0);
                    ApplyPedProps();
                }
                else
                {
                    Engine.NativeCalls.ekw(string.Concat(Engine.NativeCalls.eas(), (string)LookupValue(48800)), Target, false, 1.0, 150.0, false, false, 0.0);
                    ApplyPedComponents();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)] public bool HasRagdollExpired()
            {
                bool result;
                // A ragdoll only counts within 2 seconds of lastCheckTime; after that this always
                // returns false.
                if (GetNow().Subtract(lastCheckTime).TotalMilliseconds >= 2000.0)
                {
                    result = false;
                }
                else
                {
                    result = ((Ped)Target).IsRagdoll;
                }
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)] public bool WasPolledRecently()
            {
                bool result;
                // Anything under 150 ms since lastPollTime counts as recent; at exactly 150 ms it
                // does not.
                if (DateAndTime.Now.Subtract(lastPollTime).TotalMilliseconds < 150.0)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }
    }
}
