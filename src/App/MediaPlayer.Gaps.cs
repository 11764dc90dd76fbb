// Members that src uses on App.MediaPlayer but that no file of it declared (notes: gaps.md, part B).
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
        // TODO(app) never set; read at App/MediaPlayer.2.cs:365 and 1 more
        internal static App.MediaPlayer instance;
    }
}
