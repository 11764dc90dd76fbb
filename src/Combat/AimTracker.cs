// Members that src uses on Combat.PedScript.AimTracker but that no file of it declared (notes: gaps.md, part B).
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
        partial class AimTracker
        {
            // Undeclared before; set and read at Combat/PedScript.16.cs:35 and 2 more.
            internal bool IsActive;

            // Same helper as Combat.PedScript.AvoidanceState.ResetState (Combat/PedScript.74.cs:335); called at Combat/PedScript.16.cs:30.
            internal static void ResetState()
            {
                ScriptHost.Bootstrap.kjx();
            }

            // Undeclared before; set and read at Combat/PedScript.16.cs:31 and 5 more.
            internal System.Collections.Generic.List<int> Pedestrians;

            // Undeclared before; set and read at Combat/PedScript.16.cs:32 and 9 more.
            internal GTA.Prop Owner;

            // Undeclared before; set and read at Combat/PedScript.16.cs:33 and 8 more.
            internal GTA.Ped ExcludedEntity;

            // Undeclared before; set and read at Combat/PedScript.16.cs:34 and 12 more.
            internal Engine.NativeCalls.EntityHandle Context;

            // Undeclared before; set and read at Combat/PedScript.16.cs:91 and 8 more.
            internal GTA.Math.Vector3 Position;

            // Undeclared before; set and read at Combat/PedScript.16.cs:145 and 3 more.
            internal GTA.Math.Vector3 Origin;

            // Undeclared before; set and read at Combat/PedScript.16.cs:153 and 1 more.
            internal System.DateTime Timestamp;
        }
    }
}
