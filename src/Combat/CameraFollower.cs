// Members that src uses on Combat.PedScript.PedState.CameraFollower but that no file of it declared (notes: gaps.md, part B).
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
            partial class CameraFollower
            {
                // Same helper as Combat.PedScript.PositionSmoother.InitializeHost (Combat/PedScript.12.cs:57); called at Combat/PedScript.46.cs:351.
                internal static void InitializeHost()
                {
                    ScriptHost.Bootstrap.kjx();
                }

                // Ends the host's glide, as the attack parts do before they hold their ped
                // (e.g. Combat.PedScript.PedState.DashTracker.ResetPunch, Combat/PedScript.71.cs:310).
                internal static void ReleaseHost(object state) => ((PedState)state).UpdateBlend2();

                // Same helper as Combat.PedScript.PedState.TaskBase.RefreshHost (Combat/PedScript.53.cs:31); called at Combat/PedScript.46.cs:388.
                internal static void RefreshHost(object state) => ((PedState)state).EnablePathing();

                // The ground under a point, so the follow anchor lies on the ground below the subject.
                internal static GTA.Math.Vector3 Stabilize(GTA.Math.Vector3 position) => Engine.NativeCalls.edr(position);

                internal static GTA.Math.Vector3 GetUpOffset() => GTA.Math.Vector3.WorldUp;
            }
        }
    }
}
