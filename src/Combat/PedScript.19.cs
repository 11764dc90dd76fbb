using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Combat
{
    public partial class PedScript : GTA.Script
    {
        private partial class ActionHelper
        {
            internal static object activeController;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Pulse(bool flushAll)
            {
                hasStarted = true;

                // The flush path fires every effect once, shows a text line and empties the list.
                // It never touches lastAttackTime, so the throttle window is unaffected.
                if (flushAll)
                {
                    if (GetCount(particles) > 0)
                    {
                        // Random.Next has an exclusive upper bound, so the number shown is 1, 2 or
                        // 3. This line uses scale 0.85, the throttled path uses 0.75 and the
                        // finishing path uses 1.0.
                        Engine.NativeCalls.ShowFloatingText(ConcatText(Engine.NativeCalls.eas(), GetLocalizedString(46076), IntToString(RandomNext(PedScript.randomSource, 1, 4)), GetLocalizedString(38884)), Ped, false, 0.85, 55d, false, false, 0d);

                        foreach (BoneStrikeEffect effect in particles)
                        {
                            RunSpatter(effect);
                        }

                        // Clearing comes after the spatter loop. Clearing first would leave
                        // nothing to fire, and clearing inside the foreach would break the
                        // enumeration.
                        ClearList(particles);
                    }
                    return;
                }

                DateTime now = GetNow();
                TimeSpan elapsed = now.Subtract(lastAttackTime);
                // Effects fire only once more than 500 ms have passed since the last firing. A
                // call at exactly 500 ms is still rejected.
                if (!(elapsed.TotalMilliseconds > 500d))
                {
                    return;
                }

                // The timestamp is reset before the empty-list check, so a call with no particles
                // still starts a new 500 ms window.
                lastAttackTime = DateAndTime.Now;

                if (!(GetCount(particles) > 0))
                {
                    return;
                }

                // Each effect is picked on its own with a 50% chance. With n effects, the expected
                // number picked is n / 2, and every effect can be skipped at once.
                List<BoneStrikeEffect> selected = new List<BoneStrikeEffect>();
                foreach (BoneStrikeEffect effect in particles)
                {
                    if (NextRandom(PedScript.randomSource) < 0.5)
                    {
                        selected.Add(effect);
                    }
                }

                // If the random pass picked nothing, the first particle is used, so every accepted
                // call fires at least one effect.
                if (GetCount(selected) == 0)
                {
                    // This is reached only after the count check above, so index 0 exists.
                    selected.Add(particles[0]);
                }

                foreach (BoneStrikeEffect effect in selected)
                {
                    RunSpatter(effect);
                }

                // The prefix here comes from GetSessionObject, the same folder (eas()) as in the
                // flush path.
                Engine.NativeCalls.ShowFloatingText(ConcatText(GetSessionObject(), GetLocalizedString(46076), IntToString(RandomNext(PedScript.randomSource, 1, 4)), GetLocalizedString(38884)), Ped, false, 0.75, 55d, false, false, 0d);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SpawnParticles()
            {
                BoneStrikeEffect effect;

                // This first effect never sets maxDuration, so it keeps the value BoneStrikeEffect
                // starts with.
                effect = new BoneStrikeEffect(this);
                effect.bone = Bone.SKEL_Spine0;
                effect.localOffset = new Vector3(-0.185f, 0f, 0.112f);
                // The X and Z components get 0–5 of random jitter, so repeated spawns are not
                // identical. The Y component fixes the main aim of the effect.
                effect.localDirection = new Vector3((float)(5d * NextRandom(PedScript.randomSource)), 90f, (float)(5d * NextRandom(PedScript.randomSource)));
                particles.Add(effect);

                effect = new BoneStrikeEffect(this);
                effect.bone = Bone.SKEL_Spine0;
                effect.localOffset = new Vector3(-0.185f, 0f, -0.112f);
                effect.localDirection = new Vector3((float)(5d * NextRandom(PedScript.randomSource)), 90f, (float)(5d * NextRandom(PedScript.randomSource)));
                effect.maxDuration = 50;
                particles.Add(effect);

                effect = new BoneStrikeEffect(this);
                effect.bone = Bone.SKEL_Spine3;
                effect.localOffset = new Vector3(-0.185f, 0f, -0.112f);
                // This effect adds 180 to the X component, pointing it opposite to the other
                // Spine3 effect below.
                effect.localDirection = new Vector3((float)(180d + 5d * NextRandom(PedScript.randomSource)), -45f, (float)(5d * NextRandom(PedScript.randomSource)));
                effect.maxDuration = 100;
                particles.Add(effect);

                effect = new BoneStrikeEffect(this);
                effect.bone = Bone.SKEL_Spine3;
                effect.localOffset = new Vector3(-0.185f, 0f, -0.112f);
                effect.localDirection = new Vector3((float)(5d * NextRandom(PedScript.randomSource)), 45f, (float)(5d * NextRandom(PedScript.randomSource)));
                effect.maxDuration = 150;
                particles.Add(effect);

                effect = new BoneStrikeEffect(this);
                effect.bone = Bone.SKEL_Head;
                effect.localOffset = new Vector3(-0.55f, 0f, 0f);
                effect.localDirection = new Vector3((float)(5d * NextRandom(PedScript.randomSource)), 90f, (float)(5d * NextRandom(PedScript.randomSource)));
                effect.maxDuration = 50;
                particles.Add(effect);

                effect = new BoneStrikeEffect(this);
                effect.bone = Bone.SKEL_L_Thigh;
                effect.localOffset = new Vector3(0.398f, 0f, 0f);
                effect.localDirection = new Vector3((float)(5d * NextRandom(PedScript.randomSource)), -90f, (float)(5d * NextRandom(PedScript.randomSource)));
                effect.maxDuration = 200;
                particles.Add(effect);

                effect = new BoneStrikeEffect(this);
                effect.bone = Bone.SKEL_R_Thigh;
                effect.localOffset = new Vector3(0.398f, 0f, 0f);
                effect.localDirection = new Vector3((float)(5d * NextRandom(PedScript.randomSource)), -90f, (float)(5d * NextRandom(PedScript.randomSource)));
                effect.maxDuration = 200;
                particles.Add(effect);

                effect = new BoneStrikeEffect(this);
                effect.bone = Bone.SKEL_L_Calf;
                effect.localOffset = new Vector3(0.55f, 0f, 0f);
                // The calves use -100 and -80 instead of a shared value, so the two legs spray
                // slightly apart.
                effect.localDirection = new Vector3((float)(5d * NextRandom(PedScript.randomSource)), -100f, (float)(5d * NextRandom(PedScript.randomSource)));
                effect.maxDuration = 250;
                particles.Add(effect);

                effect = new BoneStrikeEffect(this);
                effect.bone = Bone.SKEL_R_Calf;
                effect.localOffset = new Vector3(0.55f, 0f, 0f);
                effect.localDirection = new Vector3((float)(5d * NextRandom(PedScript.randomSource)), -80f, (float)(5d * NextRandom(PedScript.randomSource)));
                effect.maxDuration = 250;
                particles.Add(effect);

                effect = new BoneStrikeEffect(this);
                effect.bone = Bone.SKEL_ROOT;
                // This takes the right foot's position in the ped's own frame and anchors it to
                // the root bone.
                effect.localOffset = GetOffsetFromWorld(Ped, GetBoneCoordinate(Ped, Bone.SKEL_R_Foot));
                // X and Y are scaled by a factor in [0.5, 0.75), which pulls the point toward the
                // body. For example, X = 0.2 becomes between 0.10 and 0.15. Z keeps the foot
                // height.
                effect.localOffset.X = (float)(effect.localOffset.X * (0.5 + NextRandom(PedScript.randomSource) * 0.25));
                effect.localOffset.Y = (float)(effect.localOffset.Y * (0.5 + NextRandom(PedScript.randomSource) * 0.25));
                // Unlike the bone effects, all three direction components here are random in [0,
                // 10).
                effect.localDirection = new Vector3((float)(10d * NextRandom(PedScript.randomSource)), (float)(10d * NextRandom(PedScript.randomSource)), (float)(10d * NextRandom(PedScript.randomSource)));
                effect.maxDuration = 15;
                particles.Add(effect);

                effect = new BoneStrikeEffect(this);
                effect.bone = Bone.SKEL_ROOT;
                effect.localOffset = GetOffsetFromWorld(Ped, GetBoneCoordinate(Ped, Bone.SKEL_L_Foot));
                effect.localOffset.X = (float)(effect.localOffset.X * (0.5 + NextRandom(PedScript.randomSource) * 0.25));
                effect.localOffset.Y = (float)(effect.localOffset.Y * (0.5 + NextRandom(PedScript.randomSource) * 0.25));
                effect.localDirection = new Vector3((float)(10d * NextRandom(PedScript.randomSource)), (float)(10d * NextRandom(PedScript.randomSource)), (float)(10d * NextRandom(PedScript.randomSource)));
                effect.maxDuration = 25;
                particles.Add(effect);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ProcessTarget()
            {
                // isDone makes this finishing step run at most once. A second call returns with no
                // further damage, kill or effects.
                if (isDone)
                {
                    return;
                }

                // The flag is set before any work, so a throw later in the method still leaves it
                // set and the step is not retried.
                isDone = true;

                ((PedState)animSettings).ApplyDamage((GTA.Ped)Ped, checked((int)RoundValue(((ActorData)((PedState)animSettings).Config).PitchRate)), null, true, -1d);

                // KillPed runs only when wasAlive is set. Otherwise the damage above is the only
                // harm applied here.
                if (wasAlive)
                {
                    KillPed(Ped);
                }

                // The list is not cleared here, so the effects stay in particles after the finish.
                foreach (BoneStrikeEffect effect in particles)
                {
                    RunSpatter(effect);
                }

                Engine.NativeCalls.ShowFloatingText(ConcatText(GetSessionObject(), GetLocalizedString(46076), IntToString(RandomNext(PedScript.randomSource, 1, 4)), Localization.HashLookup.GetString(38884)), Ped, false, 1d, 55d, false, false, 0d);

                // Only dead characters that are not the player's own character are deleted. The
                // player is never removed here.
                if (!((GTA.Entity)Ped).IsAlive)
                {
                    if (!AreEqual(Ped, GetCharacter(GetPlayer())))
                    {
                        DeleteEntity(Ped);
                    }
                }

                // Deletion above can leave Ped nonexistent, so it is checked before unfreezing.
                // The player and any survivor always get unfrozen.
                if (!IsEntityValid(Ped))
                {
                    return;
                }

                SetFrozen(Ped, false);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ResetScript()
            {
                ScriptHost.Bootstrap.Reset();
            }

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
            internal static Vector3 Project(Vector3 vector)
            {
                return Engine.NativeCalls.ProjectToScreen(vector);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetFrozen(object entity, bool frozen) => ((GTA.Entity)entity).FreezePosition = frozen;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void KillPed(object ped) => ((GTA.Ped)ped).Kill();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsPedAlive(object entity) => ((GTA.Entity)entity).IsAlive;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetPedTask(object ped) => ((GTA.Ped)ped).Task;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ClearTasks(object tasks) => ((GTA.Tasks)tasks).ClearAllImmediately();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetLocalizedString(int id)
            {
                return Localization.HashLookup.GetString(id);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object IntToString(int value)
            {
                return Conversions.ToString(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static DateTime GetNow()
            {
                return DateAndTime.Now;
            }

            /// <summary>
            /// The helper counts as idle only while no controller is registered in the shared
            /// static field.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsIdle() => activeController == null;

            /// <summary>
            /// This cast throws if activeController holds an object that is not an ActionHelper. It
            /// returns null when idle.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static ActionHelper GetActiveController() => (ActionHelper)activeController;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEntityValid(object entity)
            {
                return Engine.NativeCalls.EntityExists(entity);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetProjectError(object exception)
            {
                // This sets the Visual Basic runtime's error state, which ClearProjectError
                // resets.
                ProjectData.SetProjectError((Exception)exception);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ClearProjectError()
            {
                ProjectData.ClearProjectError();
            }

            /// <summary>
            /// The argument must be a List&lt;BoneStrikeEffect&gt;; any other type throws
            /// InvalidCastException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetCount(object list) => ((List<BoneStrikeEffect>)list).Count;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ApplyForce3(object entity, Vector3 force) => ((GTA.Entity)entity).ApplyForce(force);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void DetachParticle(object effect) => ((BoneStrikeEffect)effect).Update();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RemoveAt2(object list, int index) => ((List<BoneStrikeEffect>)list).RemoveAt(index);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetMaxHealth(object ped) => ((GTA.Ped)ped).MaxHealth;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetPlayer()
            {
                return Game.Player;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetCharacter(object player) => ((GTA.Player)player).Character;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AreEqual(object first, object second)
            {
                return Engine.NativeCalls.AreSameEntity(first, second);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToPedArgument(object ped)
            {
                return (InputArgument)(GTA.Ped)ped;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToBoolArgument(bool value)
            {
                return (InputArgument)value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetHealth(object entity) => ((GTA.Entity)entity).Health;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CallNative(Hash hash, object arguments)
            {
                Function.Call(hash, (InputArgument[])arguments);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetCanRagdoll(object ped, bool canRagdoll) => ((GTA.Ped)ped).CanRagdoll = canRagdoll;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InvokeEffect(object first, object second, object third, double value)
            {
                Engine.NativeCalls.PlayEffect(first, second, third, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetHealth(object entity, int health) => ((GTA.Entity)entity).Health = health;

            /// <summary>
            /// The maxValue bound is exclusive, so RandomNext(r, 1, 4) returns 1, 2 or 3.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int RandomNext(object random, int minValue, int maxValue) => ((Random)random).Next(minValue, maxValue);

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatText(object first, object second, object third, object fourth)
            {
                // Each argument is cast to string, so every part passed in must be a string or
                // null. A null part adds nothing to the result.
                return string.Concat((string)first, (string)second, (string)third, (string)fourth);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RunSpatter(object effect) => ((BoneStrikeEffect)effect).RunSpatter();

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ClearList(object list) => ((List<BoneStrikeEffect>)list).Clear();

            /// <summary>
            /// This returns a value in [0.0, 1.0). The 0.5 comparison in Pulse therefore gives an
            /// even split.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static double NextRandom(object random) => ((Random)random).NextDouble();
        }
    }
}
