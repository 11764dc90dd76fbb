// Members that src uses on App.MediaPlayer.Squad.Combatant but that no file of it declared (notes: gaps.md, part B).
// A "TODO(app)" member has a placeholder body or is a plain field nothing sets yet; an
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

namespace App
{
    partial class MediaPlayer
    {
        partial class Squad
        {
            partial class Combatant
            {
                // TODO(app) placeholder; used at App/MediaPlayer.15.cs:90 and 2 more
                internal Combatant(App.MediaPlayer.Squad p0, GTA.Ped p1) { throw new System.NotImplementedException(); }

                // Undeclared before; set and read at App/PedHooks.dll_C.cs:24 and 1 more.
                internal System.DateTime kca;

                // TODO(app) never set; read at App/PedHooks.dll_C.cs:32 and 3 more
                internal System.Collections.Generic.List<GTA.Entity> kcb;

                // TODO(app) never set; read at App/PedHooks.dll_C.cs:82
                internal object kbp;

                // TODO(app) never set; read at App/PedHooks.dll_C.cs:111 and 1 more
                internal static App.MediaPlayer.Squad.Combatant kcm;
            }
        }
    }
}
