using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using NAudio;
namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class AvoidanceState
        {
            /// <summary>
            /// Creates the character of the definition at the position, with its state (Agent) in
            /// the squad and binding given, and adds it to displayRecords; IsArmed tells whether
            /// the character exists. The other combat and avoidance fields get a fixed starting
            /// value; the caller fills the target and other links afterwards.
            /// </summary>
            public AvoidanceState(SpawnMod.ScriptMain.SpawnEntry spawnEntry, App.MediaPlayer.Squad squad, Engine.NativeCalls.ActionBinding binding, Vector3 position)
            {
                // ResetState runs first, so any field it touches is then overwritten by the
                // explicit assignments below.
                ResetState();
                Ped ped = World.CreatePed(spawnEntry.PedModel, position);
                IsArmed = IsValidTarget(ped);
                Agent = IsArmed ? new PedState(GetInstance(), ped, spawnEntry, squad, binding) : null;
                GroupLeader = null;
                TargetPed = null;
                nearbyPeds = new List<Ped>();
                dir = null;
                isFleeing = false;
                isCharging = false;
                canRetreat = false;
                RetreatHealth = 0;
                aggressionLevel = 0;
                attackCooldown = 0;
                retreatPoint = GetZeroPosition();
                Accuracy = 0;
                attackCounter = 0;
                attackLimit = 0;
                specialAttacks = new List<TSpecialAttack>();
                isHeavyAttacking = false;
                lastPosition = GetZeroPosition();
                dodgeChance = 0;
                canAttack = false;
                isAggressive = false;
                attackCount = 0;
                isKnockedDown = false;
                hasLineOfSight = false;
                knockdownStartTime = GetNow();
                hitCount = 0;
                isLocked = false;
                isCircling = false;
                startTime = Microsoft.VisualBasic.DateAndTime.Now;
                IsInvincible = false;
                // Detection range and ammo start at 1000 while grenades start at zero.
                detectionRange = 1000;
                ammoCount = 1000;
                grenadeCount = 0;
                aimSpread = 0;
                desiredVelocity = default(Vector3);
                failCount = 0;
                currentWeapon = null;
                retryCount = 0;
                attackIds = new List<int>();
                // The state begins ready even though canAttack starts false.
                isReady = true;
                mode = 0;
                reactionDelay = 20;
                maxDuration = 1000;
                if (IsArmed)
                {
                    displayRecords.Add(this);
                }
            }

            /// <summary>
            /// Order matters: the marker and target are released while Agent is still in the world,
            /// and the entity is deleted last.
            /// </summary>
            public void remove()
            {
                bool blipValid = IsEntityValid(dir);
                if (blipValid)
                {
                    RemoveBlip(dir);
                }

                // Agent is cast to PedState without a null check, so remove needs Agent set first.
                bool targetValid = IsValidTarget(((PedState)Agent).Target);
                if (targetValid)
                {
                    Engine.NativeCalls.enl(((PedState)Agent).Target, 10000, false);
                }

                RemoveEntity(Agent);
            }
        }
    }
}
