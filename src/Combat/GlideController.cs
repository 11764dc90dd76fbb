// Members that src uses on Combat.PedScript.PedState.GlideController but that no file of it declared (notes: gaps.md, part B).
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
            partial class GlideController
            {
                // Same start-up call as Combat.PedScript.PedState.PedChaseTask.ResetSharedState (Combat/n.p.u.5d.cs:220); called at Combat/PedScript.68.cs:310.
                internal static void ClearSharedState()
                {
                    ScriptHost.Bootstrap.kjx();
                }
            }
        }
    }
}
