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
        partial class PedState
        {
            partial class GlideController
            {
                // The start hook the constructor runs first, as PedChaseTask.ResetSharedState is.
                internal static void ClearSharedState()
                {
                    ScriptHost.Bootstrap.kjx();
                }
            }
        }
    }
}
