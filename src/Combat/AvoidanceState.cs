using System;
using System.Collections.Generic;
using GTA;
using GTA.Math;


namespace Combat
{
	public partial class PedScript
	{
		private partial class AvoidanceState
		{
			/// <summary>
			/// Untyped ped references here are cast at use; a wrong runtime type fails only then.
			/// </summary>
			public object Agent;

			public bool IsArmed;

			public object GroupLeader;

			public object TargetPed;

			/// <summary>
			/// The list can be null until it is first assigned.
			/// </summary>
			public List<Ped> nearbyPeds;

			public object Companion;

			private bool isFleeing;

			private bool isCharging;

			private DateTime stunStartTime;

			private DateTime lastSeenTime;

			private bool canRetreat;

			/// <summary>
			/// A short holds at most 32767, so larger values cannot be stored.
			/// </summary>
			public short RetreatHealth;

			private double aggressionLevel;

			private DateTime lastAttackTime;

			private short attackCooldown;

			private DateTime lastMoveTime;

			private Vector3 retreatPoint;

			public double Accuracy;

			/// <summary>
			/// Bytes cap the counter and limit at 255; incrementing past that wraps to 0 unless
			/// checked.
			/// </summary>
			private byte attackCounter;

			private byte attackLimit;

			private List<TSpecialAttack> specialAttacks;

			private bool isHeavyAttacking;

			private DateTime heavyStartTime;

			private Vector3 lastKnownPosition;

			private Vector3 lastPosition;

			private DateTime cooldownStart;

			private DateTime dodgeStartTime;

			private double dodgeChance;

			private DateTime blockStartTime;

			private DateTime counterStartTime;

			private bool canAttack;

			private bool isAggressive;

			private int attackCount;

			private DateTime comboStartTime;

			private bool isKnockedDown;

			private bool hasLineOfSight;

			private DateTime knockdownStartTime;

			private int hitCount;

			private bool isLocked;

			private bool isCircling;

			/// <summary>
			/// DateTime fields start at DateTime.MinValue, so an elapsed time taken before
			/// assignment is huge.
			/// </summary>
			private DateTime startTime;

			public bool IsInvincible;

			private int detectionRange;

			private int ammoCount;

			private int grenadeCount;

			private DateTime lastCheckTime;

			private Vector3 aimPosition;

			private double aimSpread;

			private Vector3 desiredVelocity;

			private Vector3 lastPosition2;

			private DateTime sprintStartTime;

			private DateTime lastHitTime;

			private short failCount;

			private object currentWeapon;

			private short retryCount;

			private List<int> attackIds;

			private bool isReady;

			private byte mode;

			private DateTime lastTauntTime;

			private double reactionDelay;

			private short maxDuration;

			private DateTime lastSpeechTime;

			/// <summary>
			/// Static, so one value is shared by every instance.
			/// </summary>
			private static object cachedProfile;
		}
	}
}
