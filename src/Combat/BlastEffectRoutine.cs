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
            partial class BlastEffectRoutine
            {
                // The ranges start where Reset puts them back: 0 to 1, alert radius 1.
                internal BlastEffectRoutine(Combat.PedScript.PedState owner, int slot = -1) : base(owner, slot)
                {
                    MinimumRange = 0d;
                    MaximumRange = 1d;
                    AlertRadius = 1d;
                }
            }
        }
    }
}
