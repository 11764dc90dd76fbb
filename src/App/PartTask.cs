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
                // Nothing tracked yet. Marks are drawn (flashing) unless the settings file says
                // otherwise; ToggleFlashing writes it back there.
                public BodyParts()
                {
                    ScriptHost.Bootstrap.kjx();
                    entries = new List<PartTask>();
                    activePeds = new List<AttachmentController>();
                    heldPeds = new List<Ped>();
                    handles = new List<int>();
                    overlayHandle = new IniFile("", "");
                    flashing = ((IniFile)overlayHandle).ReadOrWriteBool(Localization.HashLookup.kgy(11704), Localization.HashLookup.kgy(4922), true, true);
                }

                partial class PartTask
                {
                    // The whole body of the ped p0, tracked by p1.
                    internal PartTask(GTA.Ped p0, App.MediaPlayer.Actions.BodyParts p1)
                    {
                        Source = p0;
                        owner = p1;
                        BodyPart = BodyParts.TBodyPart.fullBody;
                        companion = null;
                        disabled = false;
                    }
                }
            }
        }
    }
}
