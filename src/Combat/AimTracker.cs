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
        partial class AimTracker
        {
            // True until the first pass with a valid prop launches it.
            internal bool IsActive;

            // The start hook the constructor runs first (ScriptHost.Bootstrap).
            internal static void ResetState()
            {
                ScriptHost.Bootstrap.kjx();
            }

            // The flight's particle loops, stopped when it ends; -1 marks one that never started.
            internal System.Collections.Generic.List<int> Pedestrians;

            // The weapon prop held by the ped, found within 1 unit of it.
            internal GTA.Prop Owner;

            // The thrower: its blasts spare it and credit it with the damage.
            internal GTA.Ped ExcludedEntity;

            // Handle of the thrown prop, taken from entityList and given back there at the end.
            internal Engine.NativeCalls.EntityHandle Context;

            // Where the thrown prop is now; each pass moves it on by twice Origin.
            internal GTA.Math.Vector3 Position;

            // The direction of flight, set at launch.
            internal GTA.Math.Vector3 Origin;

            // Launch time; the flight ends 1000 ms after it.
            internal System.DateTime Timestamp;
        }
    }
}
