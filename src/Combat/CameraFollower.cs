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
                // The start hook the constructor runs first (ScriptHost.Bootstrap).
                internal static void InitializeHost()
                {
                    ScriptHost.Bootstrap.kjx();
                }

                // Blends the host out of its clip, as the attack parts do before they hold their ped
                // (e.g. DashTracker.ResetPunch).
                internal static void ReleaseHost(object state) => ((PedState)state).UpdateBlend2();

                // Marks the host as pending (PedState.EnablePathing).
                internal static void RefreshHost(object state) => ((PedState)state).EnablePathing();

                // The ground under a point, so the follow anchor lies on the ground below the subject.
                internal static GTA.Math.Vector3 Stabilize(GTA.Math.Vector3 position) => Engine.NativeCalls.edr(position);

                internal static GTA.Math.Vector3 GetUpOffset() => GTA.Math.Vector3.WorldUp;
            }
        }
    }
}
