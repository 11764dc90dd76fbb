// Members that src uses on App.Grabbing.AttachmentController.AttachmentHandler but that no file of it declared (notes: gaps.md, part B).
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
        partial class AttachmentHandler
        {
            // Undeclared before; set and read at App/Grabbing/AttachmentController.9.cs:21 and 4 more.
            internal int img;
        }
    }
}
