using System;

namespace App
{
    public partial class MediaPlayer
    {
        public partial class Actions
        {
            public partial class BodyParts
            {
                public partial class AttachmentController
                {
                    private const long CloneToTargetHash = -1634008131152794214L;
                    private const long PedSetupHash = -6222817867460529944L;
                    private const long ApplyBloodHash = -1221222974738294001L;
                    private const long PreparePedHash = -5134454549476615409L;
                    private const long ResurrectPedHash = 8195582117541601333L;
                    private const long ReviveInjuredPedHash = -8247553802756056626L;

                    public AttachmentController(GTA.Ped ped, BodyParts owner)
                    {
                        Initialize();
                        this.Ped = null;
                        this.LastTarget = null;
                        this.ActiveTarget = null;
                        this.isActive = false;
                        this.Finished = false;
                        this.Companion = null;
                        this.IsLocked = false;
                        this.Force = default(GTA.Math.Vector3);
                        this.ForceOffset = default(GTA.Math.Vector3);
                        this.Ped = ped;
                        this.controller = owner;
                        GTA.Model sourceModel = GetModel(Ped);
                        sourceModel.Request();
                        // The double is built from Ped's model and spawned away from the player.
                        // It stays invisible and transparent until the damage and animation are in
                        // place, so the clone setup is never seen.
                        LastTarget = CreatePedAt(((GTA.Entity)Ped).Model, Engine.NativeCalls.GetPositionAroundPlayer(50d, 15d, true));
                        Pause3(0);
                        // If the spawn failed, nothing has been registered yet, so returning here
                        // leaves isActive false and startTime unset.
                        if (!Exists(LastTarget))
                        {
                            return;
                        }

                        SetVisible(LastTarget, false);
                        SetAlpha(LastTarget, 0);
                        // Copies the source ped's appearance onto LastTarget. This must happen
                        // before the damage packs and blood, or the clone would overwrite them.
                        GTA.Native.Function.Call<GTA.Ped>(unchecked((GTA.Native.Hash)CloneToTargetHash), new GTA.Native.InputArgument[] {
                            (GTA.Native.InputArgument)PedToArgument(Ped),
                            (GTA.Native.InputArgument)(GTA.Ped)LastTarget
                        });
                        CallNative(unchecked((GTA.Native.Hash)PedSetupHash), new GTA.Native.InputArgument[] {
                            (GTA.Native.InputArgument)(GTA.Ped)LastTarget,
                            (GTA.Native.InputArgument)BoolToArgument(true)
                        });
                        GTA.Model propModel = new GTA.Model(780047980);
                        propModel.Request();
                        ActiveTarget = CreatePropAt(propModel, Engine.NativeCalls.GetPositionAroundPlayer(15d, 15d, true), false, false);
                        GTA.Script.Wait(0);
                        // If the prop failed to spawn, the double is deleted so that no half-built
                        // ped is left behind.
                        if (!Engine.NativeCalls.EntityExists(ActiveTarget))
                        {
                            DeleteEntity(LastTarget);
                            return;
                        }

                        Engine.NativeCalls.ConfigureProp(ActiveTarget, 10000, true);
                        // Attaching and then immediately detaching moves the double to a point 2
                        // units in front of Ped without leaving it attached.
                        AttachEntity(LastTarget, Ped, 0, Scale(GetRelativeFront(), 2f), GetZeroVector());
                        DetachEntity(LastTarget);
                        Engine.NativeCalls.ApplyDamagePack(LastTarget, Localization.HashLookup.Get(72740), 1d, 1d);
                        Engine.NativeCalls.ApplyDamagePack(LastTarget, Localization.HashLookup.Get(38346), 1d, 1d);
                        Engine.NativeCalls.ApplyDamagePack(LastTarget, GetHash(38452), 1d, 1d);
                        Engine.NativeCalls.ApplyDamagePack(LastTarget, GetHash(38320), 1d, 1d);
                        Engine.NativeCalls.ApplyDamagePack(LastTarget, Localization.HashLookup.Get(38384), 1d, 1d);
                        // Rows step posY by 0.05 from 0 to 0.2, and columns step posX by 0.04 from
                        // 0.3 to 0.7. That is about 5 by 11 blood decals, though floating-point
                        // error can drop the last row or column.
                        for (double posY = 0d; posY <= 0.2; posY += 0.05)
                        {
                            for (double posX = 0.3; posX <= 0.7; posX += 0.04)
                            {
                                CallNative(unchecked((GTA.Native.Hash)ApplyBloodHash), new GTA.Native.InputArgument[] {
                                    (GTA.Native.InputArgument)(GTA.Ped)LastTarget,
                                    (GTA.Native.InputArgument)IntToArgument(1),
                                    (GTA.Native.InputArgument)DoubleToArgument(posX),
                                    (GTA.Native.InputArgument)posY,
                                    (GTA.Native.InputArgument)DoubleToArgument(279.33099365234375),
                                    (GTA.Native.InputArgument)DoubleToArgument(1d),
                                    (GTA.Native.InputArgument)6,
                                    (GTA.Native.InputArgument)0d,
                                    (GTA.Native.InputArgument)StringToArgument(GetHash(72780))
                                });
                            }
                        }

                        // Three vertical bands of blood run down from height 1.0 toward 0.8, in
                        // steps of 0.05. Accumulated floating-point error can stop the last step
                        // short of 0.8, so there may be four bands instead of five.
                        for (double height = 1d; height >= 0.8; height += -0.05)
                        {
                            // Horizontal offsets step by 0.03 from -0.13 and are added to 0.73,
                            // giving positions of about 0.60 to 0.84. Floating-point rounding
                            // decides whether the final step at 0.14 is skipped.
                            for (double shift = -0.13; shift <= 0.13; shift += 0.03)
                            {
                                CallNative(unchecked((GTA.Native.Hash)ApplyBloodHash), new GTA.Native.InputArgument[] {
                                    (GTA.Native.InputArgument)PedToArgument(LastTarget),
                                    (GTA.Native.InputArgument)IntToArgument(0),
                                    (GTA.Native.InputArgument)DoubleToArgument(0.73 + shift),
                                    (GTA.Native.InputArgument)DoubleToArgument(height),
                                    (GTA.Native.InputArgument)279.33099365234375,
                                    (GTA.Native.InputArgument)DoubleToArgument(1d),
                                    (GTA.Native.InputArgument)IntToArgument(6),
                                    (GTA.Native.InputArgument)0d,
                                    (GTA.Native.InputArgument)StringToArgument(GetHash(72780))
                                });
                            }
                        }

                        AttachProp();
                        GTA.Model targetModel = GetModel(LastTarget);
                        int targetHash = targetModel.Hash;
                        // The torso component variation is set only when the clone uses the model
                        // named by this lookup.
                        targetModel = new GTA.Model((string)GetHash(18610));
                        if (targetHash == targetModel.Hash)
                        {
                            Engine.NativeCalls.SetComponentVariation(LastTarget, Engine.NativeCalls.pedDrawableID.Torso, 2, 0, 0);
                        }

                        ClearTasks(GetTask(LastTarget));
                        // The same dictionary and clip pair is used in RunRoutine. Keep them in
                        // step there so that IsPlayingAnimation finds this animation.
                        Engine.NativeCalls.PlayAnimation(LastTarget, GetHash(11044), GetHash(48912), 20d, (Engine.NativeCalls.animFlags)10, false, 1d, 0.5, true);
                        SetVisible(LastTarget, true);
                        ResetEntityAlpha(LastTarget);
                        // Both peds are registered with the owning BodyParts: the source by its
                        // pelvis and the double by its head.
                        PartTask part = new PartTask((GTA.Ped)Ped, (BodyParts)controller);
                        part.BodyPart = BodyParts.TBodyPart.pelvis;
                        ((BodyParts)controller).entries.Add(part);
                        part = new PartTask((GTA.Ped)LastTarget, (BodyParts)controller);
                        part.BodyPart = BodyParts.TBodyPart.head;
                        ((BodyParts)controller).entries.Add(part);
                        Engine.NativeCalls.StartParticleOnBone(Ped, 24818, GetHash(72694), GetHash(7644), new GTA.Math.Vector3(0f, 0f, 0f), new GTA.Math.Vector3(0f, 90f, 0f), 1d, 1d);
                        Engine.NativeCalls.StartParticleOnBone(Ped, 24818, GetHash(50002), GetHash(45392), new GTA.Math.Vector3(0f, 0f, 0f), new GTA.Math.Vector3(0f, 90f, 0f), 1d, 1d);
                        // Set last, so that only a fully built controller has isActive set to true
                        // and a valid startTime.
                        isActive = true;
                        startTime = GetCurrentTime();
                    }

                    /// <summary>
                    /// Does nothing unless both the double and the prop still exist. This makes it
                    /// safe to call every tick after either one has been deleted.
                    /// </summary>
                    public void AttachProp()
                    {
                        if (Exists(LastTarget) && Exists(ActiveTarget))
                        {
                            Engine.NativeCalls.AttachToBone(LastTarget, ActiveTarget, ((GTA.Ped)LastTarget).GetBoneIndex(GTA.Bone.SKEL_Head), 0, new GTA.Math.Vector3(0.058f, -0.12f, 0.012f), new GTA.Math.Vector3(0f, 0f, 0f), false, false, false, false, true);
                        }
                    }

                    /// <summary>
                    /// Each delete has its own try block, so a failure on one entity does not stop
                    /// the others from being removed. Errors are swallowed.
                    /// </summary>
                    public void @remove()
                    {
                        try
                        {
                            // Never deletes the player's own ped, even if LastTarget refers to it.
                            if (Engine.NativeCalls.EntityExists(LastTarget) && !AreEqual(LastTarget, GetPlayerPed(GetPlayer())))
                            {
                                DeleteEntity(LastTarget);
                            }
                        }
                        catch (Exception)
                        {
                        }

                        try
                        {
                            if (Exists(Companion) && !AreEqual(Companion, ((GTA.Player)GetPlayer()).Character))
                            {
                                ((GTA.Entity)Companion).Delete();
                            }
                        }
                        catch (Exception)
                        {
                        }

                        try
                        {
                            if (Engine.NativeCalls.EntityExists(ActiveTarget))
                            {
                                DeleteEntity(ActiveTarget);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    /// <summary>
                    /// Kills rather than deletes, so the peds remain in the world. Use remove() to
                    /// despawn them.
                    /// </summary>
                    public void ReleaseEntities()
                    {
                        if (Exists(LastTarget))
                        {
                            KillPed(LastTarget);
                        }

                        if (Exists(Companion))
                        {
                            KillPed(Companion);
                        }
                    }

                    public void RunRoutine()
                    {
                        // Once the double is gone, the routine becomes a no-op, and the IsLocked
                        // check below is skipped as well.
                        if (!Exists(LastTarget))
                        {
                            return;
                        }

                        // Only one helper is hidden per tick. The companion is hidden only when
                        // the prop no longer exists.
                        if (Engine.NativeCalls.EntityExists(ActiveTarget))
                        {
                            if (((GTA.Entity)ActiveTarget).IsVisible)
                            {
                                SetVisible(ActiveTarget, false);
                            }

                            SetAlpha(ActiveTarget, 0);
                        }
                        else if (Exists(Companion))
                        {
                            if (IsEntityVisible(Companion))
                            {
                                SetVisible(Companion, false);
                            }

                            SetAlpha(Companion, 0);
                        }

                        if (!((GTA.Entity)LastTarget).IsVisible)
                        {
                            ((GTA.Entity)LastTarget).IsVisible = true;
                        }

                        ReleaseObject(LastTarget);
                        // This branch toggles the state. If the animation is not playing, a dead
                        // double is revived and a living one is restarted. If it is playing, the
                        // animation is stopped and the ped is killed, so each call moves the
                        // double to the opposite state.
                        if (!Engine.NativeCalls.IsPlayingAnimation(LastTarget, GetHash(11044), GetHash(48912), 1d))
                        {
                            if (!IsEntityAlive(LastTarget))
                            {
                                // Resurrection comes before the injured-revive call and the health
                                // reset. Health and task clearing only take effect on a ped that
                                // is no longer dead.
                                CallNative(unchecked((GTA.Native.Hash)ResurrectPedHash), new GTA.Native.InputArgument[] {
                                    (GTA.Native.InputArgument)PedToArgument(LastTarget)
                                });
                                CallNative(unchecked((GTA.Native.Hash)ReviveInjuredPedHash), new GTA.Native.InputArgument[] {
                                    (GTA.Native.InputArgument)PedToArgument(LastTarget)
                                });
                                SetHealth(LastTarget, 1000);
                                // Clearing tasks after a revive leaves the ped idle. On the next
                                // call the animation is not playing, so the alive path starts it
                                // again.
                                ClearTasks(GetTask(LastTarget));
                            }
                            else
                            {
                                Engine.NativeCalls.PlayAnimation(LastTarget, GetHash(11044), GetHash(48912), 20d, (Engine.NativeCalls.animFlags)10, false, 1d, 0.5, true);
                            }
                        }
                        else
                        {
                            Engine.NativeCalls.StopAnimation(LastTarget, Localization.HashLookup.Get(11044), GetHash(48912), 0.5);
                            // Runs after StopAnimation, with the same dictionary and clip pair
                            // used for PlayAnimation.
                            SetupObject(LastTarget, GetHash(11044), GetHash(48912), 0d);
                            if (IsEntityAlive(LastTarget))
                            {
                                ((GTA.Ped)LastTarget).Kill();
                            }
                        }

                        // The prop is reattached every tick because killing or reviving the ped
                        // can knock it loose from the head bone.
                        AttachProp();
                        GTA.Native.Function.Call(unchecked((GTA.Native.Hash)PreparePedHash), new GTA.Native.InputArgument[] {
                            (GTA.Native.InputArgument)PedToArgument(LastTarget)
                        });
                        ((GTA.Ped)LastTarget).BlockPermanentEvents = true;
                        if (Exists(Companion))
                        {
                            CallNative(unchecked((GTA.Native.Hash)PreparePedHash), new GTA.Native.InputArgument[] {
                                (GTA.Native.InputArgument)PedToArgument(Companion)
                            });
                            ((GTA.Ped)Companion).BlockPermanentEvents = true;
                        }

                        bool expired;
                        if (isActive)
                        {
                            DateTime now = GetCurrentTime();
                            TimeSpan elapsed = now.Subtract(startTime);
                            // The 50 ms window is measured from startTime, which is set only when
                            // construction completes. An early return in the constructor leaves
                            // isActive false, so that expiry path never runs.
                            expired = elapsed.TotalMilliseconds > 50d;
                        }
                        else
                        {
                            expired = false;
                        }

                        if (expired)
                        {
                            RunRoutine(false);
                        }

                        // The double and its prop are deleted before the throw. The exception is
                        // what stops the routine, so callers must expect it every time a tick runs
                        // while IsLocked is set.
                        if (IsLocked)
                        {
                            ((GTA.Entity)LastTarget).Delete();
                            if (Engine.NativeCalls.EntityExists(ActiveTarget))
                            {
                                DeleteEntity(ActiveTarget);
                            }

                            // Exists(LastTarget) was checked on entry to this method, but the
                            // native calls since then may have removed the ped. Delete is called
                            // here without a second check.
                            throw new Exception((string)GetHash(17030));
                        }
                    }
                }
            }
        }
    }
}
