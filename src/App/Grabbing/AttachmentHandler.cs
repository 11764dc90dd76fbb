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
            // The stage of the grab Tick plays: 0 none, 1 pulls the target in, 2 animates and
            // attaches, 10 only releases. Only Tick moves it (from 1 to 2), so it stays 0.
            internal int img;
        }
    }
}
