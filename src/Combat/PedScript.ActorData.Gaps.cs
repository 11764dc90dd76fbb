// Members that src uses on Combat.PedScript.ActorData but that no file of it declared (notes: gaps.md, part B).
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
        partial class ActorData
        {
            // TODO(combat) placeholder; used at Combat/PedScript.21.cs:180
            internal ActorData(Combat.PedScript.PedState p0) { throw new System.NotImplementedException(); }

            // TODO(combat) never set; read at Combat/PedScript.31.cs:42
            internal int MaxRagdollTicks;

            // TODO(combat) never set; read at Combat/PedScript.63.cs:224 and 4 more
            internal object dst;
        }
    }
}
