// Members that src uses on Trainer.MenuScreen but that no file of it declared (notes: gaps.md, part B).
// A "TODO(trainer)" member has a placeholder body or is a plain field nothing sets yet; an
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

namespace Trainer
{
    partial class MenuScreen
    {
        // TODO(trainer) placeholder; used at App/MediaPlayer.12.cs:542 and 1 more
        internal MenuScreen(string p0, bool p1, bool p2) { throw new System.NotImplementedException(); }

        // TODO(trainer) placeholder; used at Trainer/MenuScreen.cs:1282 and 5 more
        internal Trainer.MenuScreen.menuResult ise(System.Windows.Forms.Keys p0) { throw new System.NotImplementedException(); }

        // TODO(trainer) placeholder; used at Combat/PedScript.10.cs:302
        internal Trainer.MenuScreen.menuResult MenuChoiceFor(System.Windows.Forms.Keys p0) { throw new System.NotImplementedException(); }
    }
}
