using System;

namespace Combat
{
    public partial class PedScript : GTA.Script
    {
        #region Nested Types [Supplemental]

        private partial class PedBleedEffect
        {
            internal partial class Particle
            {
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public void RunTimedMovement()
                {
                    // Each call moves the origin by 0.075 of the velocity; a velocity of (4, 0, 0)
                    // moves it 0.3 units per step.
                    origin += Scale(velocity, 0.075f);
                    // The normalized origin, not the raw one, is passed as the position, with a
                    // zero rotation.
                    ApplyMotion(effectHandle, Normalize(origin), default(GTA.Math.Vector3));

                    // Elapsed time is measured from the owner's start time on the wall clock, so
                    // it does not pause with the game.
                    System.DateTime now = Microsoft.VisualBasic.DateAndTime.Now;
                    System.TimeSpan elapsed = now.Subtract(((PedBleedEffect)owner).startTime);
                    // Once more time has passed than the owner's duration allows, the step throws
                    // instead of returning, so the caller's handler is what ends the effect.
                    if (elapsed.TotalMilliseconds > ((PedBleedEffect)owner).duration)
                    {
                        // The message text is looked up by numeric id, not written inline.
                        throw new System.Exception((string)GetErrorText(17030));
                    }
                }

                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static GTA.Math.Vector3 VectorFromDouble(double value)
                {
                    return Engine.NativeCalls.VectorFromDouble(value);
                }

                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static double NextRandom(object random) => ((System.Random)random).NextDouble();

                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static object GetErrorText(int id)
                {
                    return Localization.HashLookup.GetString(id);
                }

                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static bool HasNoInstance() => cachedInstance == null;

                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static Particle GetInstance() => (Particle)cachedInstance;

                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static GTA.Math.Vector3 Scale(GTA.Math.Vector3 vector, float factor)
                {
                    return vector * factor;
                }

                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static GTA.Math.Vector3 Normalize(GTA.Math.Vector3 vector)
                {
                    return Engine.NativeCalls.Normalize(vector);
                }

                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                internal static void ApplyMotion(int handle, GTA.Math.Vector3 position, GTA.Math.Vector3 rotation)
                {
                    Engine.NativeCalls.ApplyMotion(handle, position, rotation);
                }
            }
        }

        private partial class DrunkAnimator
        {
            private object Target;

            public object Context;

            private byte State;

            private System.DateTime StateStart;

            private TStartupAnim startupAnim;

            private double drunkFactor;

            private int Argument;

            private System.DateTime dropTime;

            public object Target2;

            private System.DateTime lastCheck;

            private System.DateTime cooldownStart;

            private short delayTicks;

            private System.DateTime phaseStart;

            private System.DateTime lastHitTime;

            private System.DateTime endedAt;

            public int PedHandle;

            private static object Current;

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public DrunkAnimator(PedScript owner, PedState pedState)
            {
                // The cache is reset before any field is assigned, so a new animator never starts
                // from a previous animator's state.
                ResetStateCache();

                Target = null;
                Context = null;
                State = 1;
                startupAnim = TStartupAnim.Drunk;
                drunkFactor = 0d;
                Argument = 0;
                Target2 = null;
                delayTicks = 100;
                PedHandle = 0;

                Target = owner;
                Context = pedState;
                PedHandle = GetPed().Handle;
                // The ped's current relationship group is read into Argument before the next call
                // moves it into the owner script's group.
                Argument = GetRelationshipGroup(GetPed());
                CallNative(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, new GTA.Native.InputArgument[] { GetPed(), ((PedScript)Target).groupIndex });
                // The owner is linked to the handle of the ped state's target.
                SetOwnerHandle(Target, GetHandle(((PedState)Context).Target));
                ((GTA.WeaponCollection)WeaponsOf(GetPed())).Drop();
                // The start time is taken last, so it marks the moment the ped was fully taken
                // over.
                StateStart = Microsoft.VisualBasic.DateAndTime.Now;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private GTA.Ped GetPed()
            {
                // Throws if the ped state's target is not a GTA.Ped.
                return (GTA.Ped)((PedState)Context).Target;
            }
        }

        #endregion Nested Types [Supplemental]
    }
}
