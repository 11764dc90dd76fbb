// Members that src uses on Combat.PedScript.PedState but that no file of it declared (notes: gaps.md, part B).
// A "Nothing sets it" field is read by the code but set by nothing; an
// "Undeclared before" field is one the code sets and reads; a "Same helper as" member is the
// small helper a sibling class already defines, with the same body.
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
            // Undeclared before; set and read at Combat/PedScript.9.cs:31 and 2 more.
            internal Combat.PedScript.PedState.ActivityState Activity;

            // Undeclared before; set and read at Combat/PedScript.9.cs:146 and 1 more.
            internal bool HasAimPoint;

            // Nothing sets it; read at Combat/PedScript.9.cs:230 (whether the aim search takes
            // props as well, the place where SpawnAnchor passes true)
            internal bool TargetFilter;

            // Undeclared before; set by CreatePedRecord for a character spawned hostile (ahead),
            // read by nothing.
            internal bool IsHostile;

            // Undeclared before; set by CreatePedRecord for a character spawned on the road, whose
            // step (AvoidanceState.Update) then keeps it in its place.
            internal bool IsStationary;

            // Undeclared before; the settings sheet of a previewed character (OpenSettingsSheet),
            // read at Combat/PedScript.5.cs:47 and 15 more.
            internal App.MediaPlayer.OptionGroup Menu;

            // Undeclared before; set at Combat/PedScript.21.cs:62, read at Combat/Program.cs:80 and 3
            // more.
            internal System.Collections.Generic.List<int> HitHandles;

            // Undeclared before; set and read at Combat/Program.cs:83 and 1 more.
            internal System.DateTime LastHitClearTime;

            // Undeclared before; set and read at Combat/Program.cs:108 and 1 more.
            internal System.DateTime ThrusterStartTime;

            // Undeclared before; set and read at Combat/Program.cs:109 and 2 more.
            internal bool RightThrusterPending;

            // Nothing sets it; read at Combat/Program.cs:156
            internal bool IsStable;

            // Undeclared before; set at Combat/PedScript.21.cs:67, read at Combat/Program.cs:170 and 1
            // more.
            internal double AnimPhase;

            // Undeclared before; set at Combat/PedScript.21.cs:68, read at Combat/Program.cs:278 and 2
            // more.
            internal double AnimTime;

            // Each entity the flying character or its blast hits (RunCrashSequence, ApplyBlastDamage):
            // kept among the entities just struck, which the collision pass (HandleVehicleImpact)
            // leaves alone for a second, with the hit sound at the point, strong for a blast.
            internal void Strike(GTA.Entity entity, GTA.Math.Vector3 position, bool blast)
            {
                TrackEntity2(entity);
                PlayHitSound(position, blast ? TPunchHitSound.strong : TPunchHitSound.medium);
            }

            // Undeclared before; set at Combat/PedScript.21.cs:26, read at Combat/PedScript.44.cs:245
            // (a pickup of a free target is allowed).
            internal bool CanMove;

            // Undeclared before; set at Combat/PedScript.21.cs:27, read at Combat/PedScript.44.cs:231
            // (a gentle pickup is allowed).
            internal bool CanAttack;

            // Undeclared before; set at Combat/PedScript.21.cs:28, read at Combat/PedScript.44.cs:252
            // (a pickup of a heavy target is allowed).
            internal bool CanGrab;

            // Undeclared before; set and read at Combat/PedScript.21.cs:30.
            internal bool IsVisible;

            // Undeclared before; set and read at Combat/PedScript.21.cs:31.
            internal double SpeedScale;

            // Undeclared before; set and read at Combat/PedScript.21.cs:32.
            internal double DamageScale;

            // Undeclared before; set and read at Combat/PedScript.21.cs:42.
            internal int HealthPoints;

            // Undeclared before; set and read at Combat/PedScript.21.cs:43.
            internal bool CanRun;

            // Undeclared before; set and read at Combat/PedScript.21.cs:60.
            internal double TimeScale;

            // Undeclared before; set and read at Combat/PedScript.21.cs:110.
            internal System.Collections.Generic.List<Combat.PedScript.PedState.HazardSnapshot> hazards;

            // Undeclared before; set and read at Combat/PedScript.21.cs:123.
            internal Combat.PedScript.PedState.DashTracker FourthPart;

            // Undeclared before; set and read at Combat/PedScript.21.cs:141.
            internal System.Collections.Generic.List<Combat.PedScript.PedState.TaskBase> QueuedParts;

            // Undeclared before; set at Combat/PedScript.21.cs:150, read at Combat/PedScript.54.cs:75.
            internal Combat.PedScript Owner;

            // Undeclared before; set and read at Combat/PedScript.26.cs:159 and 1 more.
            internal System.DateTime bar;

            // Undeclared before; the play-rate factor of the attack clips, set at
            // Combat/PedScript.21.cs:115, read at Combat/PedScript.70.cs:141 and 32 more.
            internal double AnimSpeed;

            // Nothing sets it; read at Combat/PedScript.23.cs:17
            internal bool ImpactEnabled;

            // Nothing sets it; read at Combat/PedScript.23.cs:136 and 1 more
            internal double TrackedImpactForce;

            // Nothing sets it; read at Combat/PedScript.23.cs:151 and 1 more
            internal double ImpactForce;

            // Undeclared before; set and read at Combat/PedScript.23.cs:240 and 2 more.
            internal System.DateTime pinStart;

            // Undeclared before; set and read at Combat/PedScript.23.cs:241 and 2 more.
            internal GTA.Math.Vector3 pinPosition;

            // Undeclared before; the blend-in factor of the attack clips, set at
            // Combat/PedScript.21.cs:116, read at Combat/PedScript.70.cs:126 and 10 more.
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

            // Undeclared before; set and read at Combat/PedScript.59.cs:313.
            internal bool axw;

            // Each tick, after the parts (UpdateSegments): the steps of the powers that run every
            // frame and that nothing else calls: the grab controller, the prop pickup, the vehicle
            // break-in, the grab-and-launch routine, flight (its poses, the hyper mode, the launch
            // and impact routine, the powered look that flight turns on) and the vision marks. The player also starts each idle attack
            // part whose key (ProcessPressedKeys) is down on the aimed target, as UpdateFollowLogic
            // starts its attack, but for ChaseBehavior, which has no per-frame step; and he breaks
            // into the vehicle he tries to enter as his settings say.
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
                    if (IsHandlerReady(part) && !part.HasPain() && HasSlotItem(Context, part.slot) && !(part is ChaseBehavior))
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

            // Same helper as Combat.PedScript.PedState.BlastEffectRoutine.SetVelocity (Combat/PedScript.64.cs:159); called at Combat/PedScript.46.cs:391.
            internal static void SetVelocity(object entity, Vector3 velocity)
            {
                ((Entity)entity).Velocity = velocity;
            }
        }
    }
}
