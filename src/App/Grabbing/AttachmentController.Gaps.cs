// Members that src uses on App.Grabbing.AttachmentController but that no file of it declared (notes: gaps.md, part B).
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

namespace App.Grabbing
{
    partial class AttachmentController
    {
        // TODO(app) placeholder; used at Combat/PedScript.21.cs:182
        internal AttachmentController(object p0) { throw new System.NotImplementedException(); }

        // TODO(app) never set; read at App/Grabbing/AttachmentController.2.cs:141
        internal bool ids;

        // Undeclared before; set and read at App/Grabbing/AttachmentController.2.cs:178 and 15 more.
        internal int idx;

        // Undeclared before; set and read at App/Grabbing/AttachmentController.2.cs:269 and 1 more.
        internal double ico;

        // TODO(app) placeholder; used at App/Grabbing/AttachmentController.5.cs:499 and 1 more
        internal bool CanGrabMore(bool p0) { throw new System.NotImplementedException(); }
    }
}
