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
            partial class DashTracker
            {
                // The punch weight starts where Reset puts it back: 1.
                internal DashTracker(Combat.PedScript.PedState owner, int slot = -1) : base(owner, slot)
                {
                    Weight = 1d;
                }

                // Starts the punch on a ped, as its twin ApproachBehavior does; only an idle tracker
                // takes one.
                public override void ClearEntries(Entity target, Vector3 position = default(Vector3))
                {
                    if (PainLevel == 0 && Engine.NativeCalls.IsPed(target))
                    {
                        PainLevel = 1;
                        Target = target;
                        BasePosition = default(Vector3);
                        lastTick = GetNow();
                    }
                }

                // The attacker: the owner's ped, read again on every update.
                internal object owner;

                // When the current stage began; a stage that stalls for 2 seconds ends the punch.
                internal System.DateTime lastTick;

                // A positive value replaces the hit's computed damage; Reset puts it back to 0.
                internal int DamageOverride;

                // Scales the force of the hit; Reset puts it back to 1.
                internal double Weight;

                // When the last punch landed.
                internal System.DateTime lastPunchTime;

                // The shared instance IsInstanceNull3 and GetInstance6 look at; it stays null.
                internal static Combat.PedScript.PedState.DashTracker cachedInstance;
            }
        }
    }
}
