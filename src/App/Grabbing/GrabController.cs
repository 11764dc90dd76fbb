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
            // The target ped's hold animation for the current grab anim; TryStartHoldAnim makes it
            // and SetAnimWeight stops it.
            internal Engine.NativeCalls.PedAssigner holdAnim;

            // An animation on the target ped that RunGrabSequence stops and clears.
            internal Engine.NativeCalls.PedAssigner inv;
        }
    }
}
