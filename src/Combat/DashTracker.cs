// Members that src uses on Combat.PedScript.PedState.DashTracker but that no file of it declared (notes: gaps.md, part B).
// A "Nothing sets it" field is read by the code but set by nothing; an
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

                // The start, which its twin ApproachBehavior has and DashTracker lacked (its base
                // only re-arms, so the random attacks never ran it): a ped is taken only while idle.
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

                // Undeclared before; set and read at Combat/PedScript.71.cs:27 and 20 more.
                internal object owner;

                // Undeclared before; set and read at Combat/PedScript.71.cs:49 and 7 more.
                internal System.DateTime lastTick;

                // Undeclared before; set and read at Combat/PedScript.71.cs:185 and 2 more.
                internal int DamageOverride;

                // Undeclared before; set and read at Combat/PedScript.71.cs:186 and 1 more.
                internal double Weight;

                // Undeclared before; set and read at Combat/PedScript.71.cs:188.
                internal System.DateTime lastPunchTime;

                // Nothing sets it; read at Combat/PedScript.71.cs:256 and 1 more
                internal static Combat.PedScript.PedState.DashTracker cachedInstance;
            }
        }
    }
}
