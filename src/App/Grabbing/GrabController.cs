// Members that src uses on App.Grabbing.AttachmentController.GrabController but that no file of it declared (notes: gaps.md, part B).
// An "Undeclared before" field is one the code sets and reads.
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
        partial class GrabController
        {
            // Undeclared before; set and read at App/Grabbing/AttachmentController.10.cs:184 and 22 more.
            internal Engine.NativeCalls.PedAssigner holdAnim;

            // Undeclared before; set and read at App/Grabbing/AttachmentController.11.cs:57 and 2 more.
            internal Engine.NativeCalls.PedAssigner inv;
        }
    }
}
