// Members that src uses on Combat.PedScript.PedState but that no file of it declared (notes: gaps.md, part B).
// A "TODO(combat)" member has a placeholder body or is a plain field nothing sets yet; an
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

            // TODO(combat) never set; read at Combat/PedScript.9.cs:230 (whether the aim search takes
            // props as well, the place where SpawnAnchor passes true)
            internal bool TargetFilter;

            // Undeclared before; set and read at Combat/PedScript.2.cs:299.
            internal bool IsHostile;

            // Undeclared before; set and read at Combat/PedScript.2.cs:311.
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

            // TODO(combat) never set; read at Combat/Program.cs:156
            internal bool IsStable;

            // Undeclared before; set at Combat/PedScript.21.cs:67, read at Combat/Program.cs:170 and 1
            // more.
            internal double AnimPhase;

            // Undeclared before; set at Combat/PedScript.21.cs:68, read at Combat/Program.cs:278 and 2
            // more.
            internal double AnimTime;

            // TODO(combat) placeholder; used at Combat/Program.cs:634 and 1 more: on each entity the
            // flying character or its blast hits; neither the callers nor an uncalled member say what
            // it does
            internal void Strike(GTA.Entity p0, GTA.Math.Vector3 p1, bool p2) { throw new System.NotImplementedException(); }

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

            // Undeclared before; set and read at Combat/PedScript.21.cs:111.
            internal Combat.PedScript.PedState.TVisionMode VisionMode;

            // Undeclared before; set and read at Combat/PedScript.21.cs:123.
            internal Combat.PedScript.PedState.DashTracker FourthPart;

            // Undeclared before; set and read at Combat/PedScript.21.cs:141.
            internal System.Collections.Generic.List<Combat.PedScript.PedState.TaskBase> QueuedParts;

            // Undeclared before; set at Combat/PedScript.21.cs:150, read at Combat/PedScript.54.cs:75.
            internal Combat.PedScript Owner;

            // TODO(combat) placeholder; used at Combat/PedScript.31.cs:137: at each flight toggle; no
            // caller or uncalled member tells which of the per-ped steps it is
            internal void ApplyPedDefaults() { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.31.cs:152: when flight starts in the
            // air; no caller or uncalled member tells what it does
            internal void UpdateShake() { throw new System.NotImplementedException(); }

            // Undeclared before; set and read at Combat/PedScript.26.cs:159 and 1 more.
            internal System.DateTime bar;

            // Undeclared before; the play-rate factor of the attack clips, set at
            // Combat/PedScript.21.cs:115, read at Combat/PedScript.70.cs:141 and 32 more.
            internal double AnimSpeed;

            // TODO(combat) never set; read at Combat/PedScript.23.cs:17
            internal bool ImpactEnabled;

            // TODO(combat) never set; read at Combat/PedScript.23.cs:136 and 1 more
            internal double TrackedImpactForce;

            // TODO(combat) never set; read at Combat/PedScript.23.cs:151 and 1 more
            internal double ImpactForce;

            // Undeclared before; set and read at Combat/PedScript.23.cs:240 and 2 more.
            internal System.DateTime pinStart;

            // Undeclared before; set and read at Combat/PedScript.23.cs:241 and 2 more.
            internal GTA.Math.Vector3 pinPosition;

            // Undeclared before; the blend-in factor of the attack clips, set at
            // Combat/PedScript.21.cs:116, read at Combat/PedScript.70.cs:126 and 10 more.
            internal double BlendSpeed;

            // TODO(combat) placeholder; used at Combat/PedScript.71.cs:172 and 4 more: the punch-hit
            // sound of that strength; the code names no sound for it
            internal void PlayHitSound(Combat.PedScript.PedState.TPunchHitSound p0) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.71.cs:343 and 5 more: the hit of a
            // queued (strong, flag true) attack in place of its hit sound; the code says no more
            internal void ApplyHit(GTA.Entity p0, bool p1) { throw new System.NotImplementedException(); }

            // TODO(combat) placeholder; used at Combat/PedScript.42.cs:21: a guard of
            // UpdateBehaviour2 (in or entering a vehicle, or an effect charged, would fit; neither is
            // sure)
            internal bool IsWithinWindow() { throw new System.NotImplementedException(); }

            // Undeclared before; set and read at Combat/PedScript.59.cs:313.
            internal bool axw;

            // Same helper as Combat.PedScript.PedState.BlastEffectRoutine.SetVelocity (Combat/PedScript.64.cs:159); called at Combat/PedScript.46.cs:391.
            internal static void SetVelocity(object entity, Vector3 velocity)
            {
                ((Entity)entity).Velocity = velocity;
            }
        }
    }
}
