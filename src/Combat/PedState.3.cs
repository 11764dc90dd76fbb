using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Engine;
using Localization;
using IniFiles;

namespace Combat
{
    partial class PedScript
    {
        partial class PedState
        {
            // The grab-and-launch routine; while it runs, the punch and the time scale are left
            // alone.
            internal Combat.PedScript.PedState.ActivityState Activity;

            // Whether the last aim ray hit something; Direction4 then holds the hit point.
            internal bool HasAimPoint;

            // Whether the punch target search takes props as well; it stays false.
            internal bool TargetFilter;

            // Marks a character spawned hostile, ahead of the player (CreatePedRecord).
            internal bool IsHostile;

            // Marks a character spawned on the road (CreatePedRecord); its step
            // (AvoidanceState.Update) then keeps it in its place.
            internal bool IsStationary;

            // The settings sheet of a previewed character (OpenSettingsSheet); null for any other.
            internal App.MediaPlayer.OptionGroup Menu;

            // Handles of the entities the flight has already struck, so each is hit once; cleared
            // at most every 500 ms.
            internal System.Collections.Generic.List<int> HitHandles;

            // When HitHandles was last cleared.
            internal System.DateTime LastHitClearTime;

            // When the left engine sound of the flight started.
            internal System.DateTime ThrusterStartTime;

            // Whether the right engine sound is still to start, 3000 ms after the left one.
            internal bool RightThrusterPending;

            // Whether the launch pose plays on the upper body with a second clip on top, in place
            // of the full launch clip that leads to Level 2. It stays false.
            internal bool IsStable;

            // The phase the launch clip (Headline/Body) starts at.
            internal double AnimPhase;

            // The phase the launch clip is held at while charging up; Level 3 moves on to flight
            // once the clip passes it.
            internal double AnimTime;

            // Each entity the flying character or its blast hits (RunCrashSequence, ApplyBlastDamage):
            // kept among the entities just struck, which the collision pass (HandleVehicleImpact)
            // leaves alone for a second, with the hit sound at the point, strong for a blast.
            internal void Strike(GTA.Entity entity, GTA.Math.Vector3 position, bool blast)
            {
                TrackEntity2(entity);
                PlayHitSound(position, blast ? TPunchHitSound.strong : TPunchHitSound.medium);
            }

            // Arms the chosen special attack: the first call sets IsActive2, stamps LastUpdate5,
            // from which ComputeRatio measures the charge, and takes the part of the attack's slot
            // as DefaultAction; later calls change nothing until ProcessAttacks releases it. The
            // argument is not read.
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void boa(bool value)
            {
                if (!IsActive2)
                {
                    IsActive2 = true;
                    LastUpdate5 = DateAndTime.Now;
                    DefaultAction = FindHandler((PedScript.TSpecialAttack)SpecialAttack);
                }
            }

            // Whether a pickup of a free target is allowed.
            internal bool CanMove;

            // Whether a gentle pickup is allowed.
            internal bool CanAttack;

            // Whether a pickup of a heavy target is allowed.
            internal bool CanGrab;

            internal bool IsVisible;

            internal double SpeedScale;

            internal double DamageScale;

            internal int HealthPoints;

            internal bool CanRun;

            internal double TimeScale;

            internal System.Collections.Generic.List<Combat.PedScript.PedState.HazardSnapshot> hazards;

            // The DashTracker part, one of the attack parts.
            internal Combat.PedScript.PedState.DashTracker FourthPart;

            internal System.Collections.Generic.List<Combat.PedScript.PedState.TaskBase> QueuedParts;

            // The script that created this character, set once all the parts exist.
            internal Combat.PedScript Owner;

            // When RefreshProximity last took the distances to the anchor; UpdateState ignores
            // presses within 500 ms of it.
            internal System.DateTime bar;

            // The play-rate factor of the attack clips.
            internal double AnimSpeed;

            // Whether the collision pass (HandleVehicleImpact) runs; while it is false the pass
            // does nothing.
            internal bool ImpactEnabled;

            // The force the collision pass gives a tracked ped, a quarter of it applied; 0 or less
            // strikes none.
            internal double TrackedImpactForce;

            // The force the collision pass gives any other entity; 0 or less strikes none.
            internal double ImpactForce;

            // When the collision pass last pinned the character; for 500 ms after, it is pulled
            // back to pinPosition.
            internal System.DateTime pinStart;

            // Where the character was pinned.
            internal GTA.Math.Vector3 pinPosition;

            // The blend-in factor of the attack clips.
            internal double BlendSpeed;

            // The punch-hit sound of that strength, from the character itself.
            internal void PlayHitSound(Combat.PedScript.PedState.TPunchHitSound sound)
            {
                PlayHitSound(Target, sound);
            }

            // The hit of an attack on the entity: its sound there, strong or medium.
            internal void ApplyHit(GTA.Entity entity, bool strong)
            {
                PlayHitSound(entity, strong ? TPunchHitSound.strong : TPunchHitSound.medium);
            }

            // The hit sounds are the mod's numbered set (1 to 3, the values of TPunchHitSound) that
            // ActionHelper plays on a struck ped, played from an entity or a point; each hit is the
            // last event IsRecentlyHit counts from.
            private void PlayHitSound(object at, TPunchHitSound sound)
            {
                LastEvent = GetNow();
                Engine.NativeCalls.ShowFloatingText(string.Concat((string)GetSessionValue(), (string)LookupValue(46076), (string)IntToString((int)sound), (string)LookupValue(38884)), at, false, 1d, 55d, false, false, 0d);
            }

            // Set once AttackContext is in one of its stages 30 to 34; nothing clears it.
            internal bool axw;

            // Each tick, after the parts (UpdateSegments): the steps of the powers that run every
            // frame and that nothing else calls: the grab controller, the prop pickup, the vehicle
            // break-in, the grab-and-launch routine, flight (its poses, the hyper mode, the launch
            // and impact routine, the powered look that flight turns on) and the vision marks. The
            // player also starts each idle attack part whose key (ProcessPressedKeys) is down on the
            // aimed target, as UpdateFollowLogic starts its attack (with no valid target in reach
            // none starts), but for ChaseBehavior, which has no per-frame step; and he breaks into
            // the vehicle he tries to enter as his settings say.
            private void UpdatePowers()
            {
                ((App.Grabbing.AttachmentController)Handle).ApplyState();
                ((PickupController)Handler).UpdateAttachment();
                ((CarryBehaviour)Carrier).ProcessInteractionFrame();
                Activity.RunRoutine();
                UpdateTimers();
                UpdateFlightState();
                RunCrashSequence();
                RefreshHandles();
                DrawEntityLights();
                if (!IsActive)
                {
                    return;
                }
                foreach (TaskBase part in Candidates2)
                {
                    if (IsHandlerReady(part) && !part.HasPain() && HasSlotItem(Context, part.slot) && !(part is ChaseBehavior) && IsValidEntity(DefaultAnchor))
                    {
                        Entity target = (Entity)DefaultAnchor;
                        part.ResolveTarget(ref target, Direction4, true);
                        part.ClearEntries(target, Direction4);
                    }
                }
                object vehicle = PedScript.GetVehicleTryingToEnter(Target);
                if (Engine.NativeCalls.ecz(vehicle))
                {
                    AttachEntity(Carrier, vehicle, ((ActorData)Config).Mode);
                }
            }

            // Sets the entity's velocity, as BlastEffectRoutine.SetVelocity does.
            internal static void SetVelocity(object entity, Vector3 velocity)
            {
                ((Entity)entity).Velocity = velocity;
            }
        }
    }
}
