// Members that src uses on Combat.PedScript.ActorData but that no file of it declared (notes: gaps.md, part B).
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
        partial class ActorData
        {
            // The other values are the character's settings and start at zero; the four drawables
            // that decide whether an outfit swap applies start at -1, which marks "no variant"
            // (ApplyDrawable, ApplySecondaryDrawable, ApplyPedComponents, ApplyPedProps).
            internal ActorData(Combat.PedScript.PedState state)
            {
                HandsVariant = (Engine.NativeCalls.pedDrawableID)(-1);
                HeadVariant = (Engine.NativeCalls.pedDrawableID)(-1);
                HandsDrawable = (Engine.NativeCalls.pedDrawableID)(-1);
                HeadDrawable = (Engine.NativeCalls.pedDrawableID)(-1);
            }

            // Nothing sets it; read at Combat/PedScript.31.cs:42
            internal int MaxRagdollTicks;
        }
    }
}
