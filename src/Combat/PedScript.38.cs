using System;
using System.Text;
using GTA;
using GTA.Native;
using GTA.Math;
using System.Windows.Forms;
using System.Media;
using NAudio.Wave;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace Combat

{
    public partial class PedScript : Script

    {
        partial class PedState

        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private bool IsInOrEnteringVehicle()
            {
                // A target already in a vehicle or just getting into one counts.
                if (IsValidEntity(GetPedVehicle(Target)))
                {
                    return true;
                }

                return IsPedEnteringVehicle(Target);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private Entity GetTargetEntity()
            {
                // A target is withheld only when targeting is suspended for all scripts and this
                // state is active.
                bool suppressed = PedScript.TargetingSuspended && IsActive;
                if (suppressed)
                {
                    return null;
                }

                return (Entity)Target;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private void ApplyVisionEffects()
            {
                // Exactly one sound is played for the stored mode; a mode not listed here,
                // including normal, plays nothing.
                TVisionMode mode = ((ActorData)Config).VisionMode;
                if (mode == TVisionMode.Level1)
                {
                    Engine.NativeCalls.PlaySound(LookupValue(49310), 0.83);
                }
                else if (mode == TVisionMode.Level2)
                {
                    Engine.NativeCalls.PlaySound(LookupValue(49336), 1.1);
                }
                else if (mode == TVisionMode.Level3)
                {
                    Engine.NativeCalls.PlaySound(LookupValue(49368), 0.94);
                }
                else if (mode == TVisionMode.Level4)
                {
                    Engine.NativeCalls.PlaySound(LookupValue(49392), 1.0);
                }
                else if (mode == TVisionMode.Level5)
                {
                    Engine.NativeCalls.PlaySound(LookupValue(49416), 1.0);
                }
                else if (mode == TVisionMode.default_mode)
                {
                    Engine.NativeCalls.PlaySound(LookupValue(49450), 0.93);
                }
                else if (mode == TVisionMode.Level7)
                {
                    Engine.NativeCalls.PlaySound(LookupValue(49486), 1.0);
                }
                else if (mode == TVisionMode.Level8)
                {
                    Engine.NativeCalls.PlaySound(LookupValue(49520), 1.0);
                }
                else if (mode == TVisionMode.Level9)
                {
                    Engine.NativeCalls.PlaySound(LookupValue(49562), 1.0);
                }
                else if (mode == TVisionMode.Level10)
                {
                    Engine.NativeCalls.PlaySound(LookupValue(49588), 1.0);
                }
                else if (mode == TVisionMode.Level11)
                {
                    Engine.NativeCalls.PlaySound(LookupValue(49636), 1.0);
                }
                else if (mode == TVisionMode.Level12)
                {
                    Engine.NativeCalls.PlaySound(LookupValue(49682), 1.0);
                }
                else if (mode == TVisionMode.Level13)
                {
                    Engine.NativeCalls.PlaySound(Localization.HashLookup.GetString(49708), 1.0);
                }
                else if (mode == TVisionMode.Level14)
                {
                    Engine.NativeCalls.PlaySound(LookupValue(49734), 1.0);
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetVisionMode(TVisionMode tvisison = TVisionMode.normal)
            {
                if (!IsActive)
                {
                    return;
                }

                // Flipped before anything else, so every later check of IsActive3 in this method
                // sees the new state; calling this twice with the same mode turns the vision off
                // again.
                IsActive3 = !IsActive3;
                // Passing normal (the default) keeps the stored mode and only toggles, so a plain
                // toggle never clears the chosen mode.
                if (tvisison != TVisionMode.normal)
                {
                    ((ActorData)Config).VisionMode = tvisison;
                }

                // Alpha is restored on each marked entity before the list is cleared below; once
                // cleared, any entity still faded would no longer be reachable here.
                foreach (Entity entity in MarkedEntities)
                {
                    // Each entity is handled in its own try so one entity that fails does not stop
                    // the others from being restored.
                    try
                    {
                        if (IsValidEntity(entity))
                        {
                            ResetEntityAlpha(entity);
                        }
                    }
                    catch (Exception ex)
                    {
                        SetErrorState(ex);
                        ClearErrorState();
                    }
                }

                // IsActive3 already holds the new state, so the first sound plays when vision was
                // just switched off and the second when it was just switched on.
                if (!IsActive3)
                {
                    Engine.NativeCalls.PlaySoundOnEntity(ConcatStrings(Engine.NativeCalls.eas(), Localization.HashLookup.GetString(49760)), Target, false, 1.0, 150.0, false, false, 0.0);
                }
                else
                {
                    Engine.NativeCalls.PlaySoundOnEntity(ConcatStrings(GetSessionValue(), Localization.HashLookup.GetString(49808)), Target, false, 1.0, 150.0, false, false, 0.0);
                }

                ForwardToHost(LookupValue(49860), 300, false);
                MarkedEntities.Clear();
                // Night and see-through vision are always turned off, even when switching on; the
                // effects for the new mode are then applied by ApplyVisionEffects.
                CallNative(Hash.SET_NIGHTVISION, new InputArgument[] { false });
                Function.Call(Hash.SET_SEETHROUGH, new InputArgument[] { WrapBool(false) });
                CommitPending();
                // Nearby entities gathered for the previous mode are dropped so no old entity is
                // carried into the new mode.
                ClearEntityList(NearbyEntities);
                if (IsActive)
                {
                    ForwardToPrimary(Localization.HashLookup.GetString(49906));
                }

                // The sound for the mode only plays when vision ends up switched on.
                if (IsActive3)
                {
                    ApplyVisionEffects();
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private void CollectNearbyEntities()
            {
                // The list is rebuilt from scratch on every call, so entities that have moved out
                // of range are not kept.
                ClearEntityList(NearbyEntities);

                // People are searched within 150 units, vehicles within 100 and props within 50,
                // all measured from the target.
                Ped[] peds = World.GetNearbyPeds(GetEntityPosition(Target), 150.0F);
                for (int i = 0; i < peds.Length; i++)
                {
                    Entity ped = peds[i];
                    try
                    {
                        // The target is left out by comparing handles, so it never marks itself.
                        if (IsValidEntity(ped) && !(GetEntityHandle(ped) == GetEntityHandle(Target)))
                        {
                            NearbyEntities.Add(ped);
                        }
                    }
                    catch (Exception ex)
                    {
                        SetErrorState(ex);
                        ClearErrorState();
                    }
                }

                // Vehicles and props are not checked against the target, unlike people; a vehicle
                // the target sits in is also collected.
                Vehicle[] vehicles = (Vehicle[])FindNearbyVehicles(GetEntityPosition(Target), 100.0F);
                for (int i = 0; i < vehicles.Length; i++)
                {
                    Entity vehicle = vehicles[i];
                    try
                    {
                        if (IsValidEntity(vehicle))
                        {
                            NearbyEntities.Add(vehicle);
                        }
                    }
                    catch (Exception ex2)
                    {
                        SetErrorState(ex2);
                        ProjectData.ClearProjectError();
                    }
                }

                Prop[] props = (Prop[])GetNearbyProps(((Entity)Target).Position, 50.0F);
                for (int i = 0; i < props.Length; i++)
                {
                    Entity prop = props[i];
                    try
                    {
                        if (IsValidEntity(prop))
                        {
                            NearbyEntities.Add(prop);
                        }
                    }
                    catch (Exception ex3)
                    {
                        ProjectData.SetProjectError(ex3);
                        ClearErrorState();
                    }
                }
            }
        }
    }
}
