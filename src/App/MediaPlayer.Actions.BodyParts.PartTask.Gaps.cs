// Members that src uses on App.MediaPlayer.Actions.BodyParts.PartTask but that no file of it declared (notes: gaps.md, part B).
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
        partial class Actions
        {
            partial class BodyParts
            {
                partial class PartTask
                {
                    // TODO(app) placeholder; used at App/MediaPlayer.10.cs:124 and 4 more
                    internal PartTask(GTA.Ped p0, App.MediaPlayer.Actions.BodyParts p1) { throw new System.NotImplementedException(); }
                }
            }
        }
    }
}
