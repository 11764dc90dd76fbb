// Members that src uses on Combat.PedScript but that no file of it declared (notes: gaps.md, part B).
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
        // TODO(combat) placeholder; used at Combat/PedScript.2.cs:144
        internal void ProcessKey(System.Windows.Forms.Keys p0) { throw new System.NotImplementedException(); }

        // TODO(combat) placeholder; used at Combat/PedScript.2.cs:153 and 1 more
        internal void ResetControls() { throw new System.NotImplementedException(); }

        // Undeclared before; set and read at Combat/PedScript.5.cs:40 and 2 more.
        internal bool overlayShown;

        // Undeclared before; set and read at Combat/PedScript.5.cs:80 and 2 more.
        internal bool menuWasOpen;

        // TODO(combat) placeholder; used at Combat/PedScript.5.cs:218
        internal void UpdateOverlay() { throw new System.NotImplementedException(); }

        // Undeclared before; set and read at Combat/PedScript.5.cs:228 and 1 more.
        internal bool inputActive;

        // Undeclared before; set and read at Combat/PedScript.5.cs:252 and 2 more.
        internal bool wasPressed;

        // Undeclared before; set and read at Combat/PedScript.5.cs:296 and 4 more.
        internal short tickCounter;

        // TODO(combat) placeholder; used at Combat/PedScript.5.cs:315
        internal void DrawStatusBars() { throw new System.NotImplementedException(); }

        // Undeclared before; set and read at Combat/PedScript.5.cs:328 and 1 more.
        internal bool playerWasDead;

        // TODO(combat) never set; read at Combat/PedScript.5.cs:334
        internal bool releaseOnRespawn;

        // TODO(combat) never set; read at Combat/PedScript.5.cs:338
        internal bool pruneOnRespawn;

        // TODO(combat) placeholder; used at Combat/PedScript.7.cs:230
        internal void UpdateTargets() { throw new System.NotImplementedException(); }

        // TODO(combat) never set; read at Combat/Program.cs:250
        internal static bool suppressNotices;

        // TODO(combat) never set; read at Combat/Program.cs:286 and 1 more
        internal static int frameCount;

        // TODO(combat) never set; read at Combat/Program.cs:322 and 1 more
        internal static bool isMuted;

        // Undeclared before; set and read at Combat/PedScript.21.cs:162 and 1 more.
        internal static bool pendingNotice;

        // TODO(combat) placeholder; used at Combat/PedScript.cs:653 and 2 more
        internal void UpdateSettings() { throw new System.NotImplementedException(); }

        // TODO(combat) never set; read at Combat/PedScript.28.cs:225
        internal static bool AreaEffectsDisabled;

        // TODO(combat) never set; read at Combat/PedScript.22.cs:165
        internal static object mb;

        // TODO(combat) never set; read at Combat/PedScript.22.cs:296
        internal static double kz;

        // TODO(combat) never set; read at Combat/PedScript.22.cs:296 and 3 more
        internal static double kw;

        // TODO(combat) never set; read at Combat/PedScript.22.cs:300
        internal static double lf;

        // TODO(combat) never set; read at Combat/PedScript.22.cs:300 and 3 more
        internal static double lc;

        // TODO(combat) never set; read at Combat/PedScript.22.cs:311
        internal static double la;

        // TODO(combat) never set; read at Combat/PedScript.22.cs:315
        internal static double lg;

        // TODO(combat) never set; read at Combat/PedScript.22.cs:326
        internal static double ky;

        // TODO(combat) never set; read at Combat/PedScript.22.cs:330
        internal static double le;

        // TODO(combat) never set; read at Combat/PedScript.22.cs:341
        internal static double kx;

        // TODO(combat) never set; read at Combat/PedScript.22.cs:345
        internal static double ld;

        // TODO(combat) placeholder; used at FlightAssist/PedScript.cs:48 and 1 more
        internal void ResetState() { throw new System.NotImplementedException(); }

        // TODO(combat) placeholder; used at FlightAssist/PedScript.cs:195
        internal void ApplySettings() { throw new System.NotImplementedException(); }

        // TODO(combat) never set; read at Combat/PedScript.12.cs:189 and 1 more
        internal static int mz;

        // TODO(combat) never set; read at Combat/PedScript.26.cs:212
        internal static bool HasHeightLimit;

        // TODO(combat) never set; read at Combat/PedScript.26.cs:214
        internal static float HeightLimit;

        // TODO(combat) never set; read at Combat/PedScript.38.cs:38
        internal static bool TargetingSuspended;

        // TODO(combat) never set; read at Combat/PedScript.23.cs:77
        internal static bool DetectVehicles;

        // TODO(combat) never set; read at Combat/PedScript+PedState+ChargeMeter.cs:184
        internal static string ki;

        // TODO(combat) never set; read at Combat/PedScript.39.cs:26 and 2 more
        internal static int FrameCounter;

        // TODO(combat) placeholder; used at Combat/PedScript.43.cs:800
        internal static void ApplyNativeFlag(object p0, int p1, bool p2) { throw new System.NotImplementedException(); }

        // TODO(combat) placeholder; used at Combat/PedScript.43.cs:815
        internal static void ClearNativeState(object p0) { throw new System.NotImplementedException(); }

        // TODO(combat) placeholder; used at Combat/PedScript.44.cs:37
        internal static bool HasMatchingEntity(object p0) { throw new System.NotImplementedException(); }

        // TODO(combat) placeholder; used at Combat/PedScript.44.cs:42
        internal static bool ContainsEntity(object p0) { throw new System.NotImplementedException(); }

        // TODO(combat) never set; read at Combat/PedScript.30.cs:39
        internal static bool IsLocked;

        // Same helper as Combat.PedScript.AimTracker.GetNativeHash (Combat/PedScript.2.2.cs:246); called at Combat/PedScript.15.cs:30.
        internal static object GetNativeHash(int key)
        {
            return HashLookup.Get(key);
        }

        // Same helper as Combat.PedScript.PedState.TaskBase.GetPosition (Combat/PedScript.52.cs:409); called at Combat/PedScript.15.cs:106 and 7 more.
        internal static Vector3 GetPosition(object entity)
        {
            return ((Entity)entity).Position;
        }

        // Same helper as Combat.PedScript.PedState.PedChaseTask.GetVelocity (Combat/n.p.u.5d.cs:270); called at Combat/PedScript.15.cs:119 and 1 more.
        internal static GTA.Math.Vector3 GetVelocity(object entity) => ((GTA.Entity)entity).Velocity;
    }
}
