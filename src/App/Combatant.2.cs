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
        partial class Squad
        {
            // The squad's handle files live in a folder named after the mod inside directory (the
            // mod's folder when blank, as IniFile does). Those of an earlier session name handles
            // that no longer exist, so the first Refresh deletes them (debugMode), and for the
            // first 3 s nothing is read or saved (isPaused).
            public Squad(string directory = "")
            {
                ScriptHost.Bootstrap.kjx();
                folderPath = (directory.Trim() != "" ? directory : Engine.NativeCalls.eas()) + (string)GetDefaultSource() + System.IO.Path.DirectorySeparatorChar;
                EnsureDirectory(folderPath);
                entries = new List<Combatant>();
                teamHandles = new List<int>();
                entityHandles = new List<int>();
                pedHandles = new List<int>();
                pedKeys = new List<int>();
                vehicleKeys = new List<int>();
                objectHandles = new List<int>();
                blacklistIds = new List<int>();
                blockedIds = new List<int>();
                excludedIds = new List<int>();
                debugMode = true;
                isPaused = true;
                startTime = GetNow();
            }

            partial class Combatant
            {
                // A member of the squad p0 for the ped p1, with no target yet. The ped is its own
                // anchor until UpdateTarget gives a handled member the player's character, and the
                // distance limits start unscaled.
                internal Combatant(App.MediaPlayer.Squad p0, GTA.Ped p1)
                {
                    InitializeCombatant();
                    owner = p0;
                    kbp = p0;
                    Key = p1;
                    anchor = p1;
                    Value = null;
                    previousCandidate = null;
                    nearbyEntities = new List<Entity>();
                    nearbyEntities2 = new List<Entity>();
                    nearbyPeds = new List<Ped>();
                    kcb = new List<Entity>();
                    spawnRadius = 1d;
                    minDistance = 1d;
                    baseRange = 1d;
                    rangeScale = 1d;
                }

                // When FindTarget last scanned for candidates; it rescans once 1000 ms have passed.
                internal System.DateTime kca;

                // The candidates of FindTarget's last scan.
                internal System.Collections.Generic.List<GTA.Entity> kcb;

                // The squad FindTarget looks a candidate's member up in: the owner.
                internal object kbp;

                // The static instance slot that IsCombatantNull and GetCombatant read. Like
                // Squad.activeInstance and BodyParts.instance it stays null, and neither reader
                // has a caller.
                internal static App.MediaPlayer.Squad.Combatant kcm;
            }
        }
    }
}
