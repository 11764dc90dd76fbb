using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Engine;

namespace Combat
{
	public partial class PedScript : global::GTA.Script
	{
		private partial class PedState
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ControllerLog FindTarget(global::GTA.Entity entity)
			{
				if (!IsValidEntity(entity))
				{
					return null;
				}
				foreach (ControllerLog record in Records)
				{
					if (NativeCalls.IsSameEntity(record.PrimaryTarget, entity))
					{
						return record;
					}
				}
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool HasTarget4(global::GTA.Entity entity)
			{
				return FindTarget(entity) != null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void ResolveTargets()
			{
				// Records are copied into ResolvedTargets before they are cleared.
				ResolvedTargets.AddRange((IEnumerable<ControllerLog>)Records);
				ClearSpawned(Records);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ApplyEffects2()
			{
				if (IsFlightReady())
				{
					return;
				}
				if (IsValidEntity(DefaultAnchor))
				{
					// A tracked ped in a valid vehicle is replaced by that vehicle as the anchor.
					if (CheckTrackedEntity(DefaultAnchor) && IsValidEntity(GetPedVehicle((global::GTA.Ped)DefaultAnchor)))
					{
						DefaultAnchor = GetPedVehicle((global::GTA.Ped)DefaultAnchor);
					}
					if (!CheckTrackedEntity(DefaultAnchor))
					{
						ActiveHandler = NextHandler;
						((TaskBase)ActiveHandler).ClearEntries((global::GTA.Entity)DefaultAnchor, default(global::GTA.Math.Vector3));
						return;
					}
				}
				SelectActiveItem();
				if (ActiveHandler != null)
				{
					NativeCalls.StartCooldown(Target, 2.0);
					// Started as UpdateFollowLogic starts a part: the standing ground punches begin in
					// ResolveTarget, on a valid anchor only, and strike in ClearEntries; the other parts
					// begin in ClearEntries.
					global::GTA.Entity anchor = (global::GTA.Entity)DefaultAnchor;
					if (IsValidEntity(DefaultAnchor))
					{
						((TaskBase)ActiveHandler).ResolveTarget(ref anchor, default(global::GTA.Math.Vector3), true);
					}
					((TaskBase)ActiveHandler).ClearEntries(anchor, default(global::GTA.Math.Vector3));
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void SelectActiveItem()
			{
				RefreshCandidates();
				// Index 0 always exists here, because RefreshCandidates refills ActiveItems
				// whenever it is empty.
				ActiveHandler = ActiveItems[0];
				RemoveRecordAt(ActiveItems, 0);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void RefreshCandidates()
			{
				// The order is rebuilt only after every queued item has been used.
				if (GetRecordCount(ActiveItems) != 0)
				{
					return;
				}
				Candidates3.Clear();
				foreach (TaskBase candidate in Candidates2)
				{
					if (!Candidates3.Contains(candidate) && candidate.isSilent)
					{
						Candidates3.Add(candidate);
					}
				}
				// Walks backwards so that RemoveRecordAt does not shift entries that the loop has
				// not visited yet.
				for (int i = GetRecordCount(Candidates3) - 1; i >= 0; i--)
				{
					// A slot of -1 has no binding, so the candidate is always kept.
					if (Candidates3[i].slot == -1)
					{
						continue;
					}
					bool unavailable = GetSequencerValue(Context, Candidates3[i].slot) == null || !((NativeCalls.ActionBinding)Context).GetBinding(Candidates3[i].slot).IsEnabled;
					if (unavailable)
					{
						if (ActiveItems.Contains(Candidates3[i]))
						{
							ActiveItems.Remove(Candidates3[i]);
						}
						RemoveRecordAt(Candidates3, i);
					}
				}
				// If every candidate was removed, FirstPart becomes the only fallback, so the list
				// is never empty when selection runs.
				if (GetRecordCount(Candidates3) == 0)
				{
					Candidates3.Add((TaskBase)FirstPart);
				}
				// Random draws are repeated until each candidate appears once, which gives a
				// shuffled order. Duplicates are skipped, so this terminates only while
				// ActiveItems holds nothing outside Candidates3.
				while (GetRecordCount(ActiveItems) < GetRecordCount(Candidates3))
				{
					int index = NextRandomInt(PedScript.randomSource, 0, GetRecordCount(Candidates3));
					if (!ActiveItems.Contains(Candidates3[index]))
					{
						ActiveItems.Add(Candidates3[index]);
					}
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public double ComputeRatio()
			{
				// The ratio grows linearly from 0 to 1 over the two seconds after LastUpdate5 and
				// stays at 1 after that; 500 ms gives 0.25.
				return MinDouble(1.0, GetNow().Subtract(LastUpdate5).TotalMilliseconds / 2000.0);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private TaskBase FindHandler(PedScript.TSpecialAttack attack)
			{
				foreach (TaskBase candidate in Candidates2)
				{
					if (ConditionalObjectsEqual((object)candidate.slot, SpecialAttack, false))
					{
						return candidate;
					}
				}
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool ProcessAttacks(bool forced)
			{
				if (IsActive2)
				{
					IsActive2 = false;
					// The flag is cleared before this check, so the pending attack is consumed
					// even when it is not run.
					if (HasLast)
					{
						return false;
					}
					Ratio = ComputeRatio();
					if (ConditionalObjectsEqual(SpecialAttack, PedScript.TSpecialAttack.melee_groundPunch, false))
					{
						((AimAssist)FifthPart).ClearEntries((global::GTA.Entity)DefaultAnchor, Direction4);
					}
					else if (ConditionalObjectsEqual(SpecialAttack, PedScript.TSpecialAttack.melee_groundPunch_standing, false))
					{
						((BlastEffectRoutine)PunchField).ClearEntries((global::GTA.Entity)DefaultAnchor, Direction4);
					}
					else if (ConditionalObjectsEqual(SpecialAttack, PedScript.TSpecialAttack.melee_groundPunch_standing_grab, false))
					{
						((BlastEffectRoutine)EighthPart).ClearEntries((global::GTA.Entity)DefaultAnchor, Direction4);
					}
					else if (ConditionalObjectsEqual(SpecialAttack, PedScript.TSpecialAttack.melee_upperTakeDown, false))
					{
						((ArcCamera)FinisherField).ClearEntries((global::GTA.Entity)DefaultAnchor, Direction4);
					}
					else if (ConditionalObjectsEqual(SpecialAttack, PedScript.TSpecialAttack.melee_upperTakeDownGroundPunch, false))
					{
						((ChaseBehavior)NinthPart).ClearEntries((global::GTA.Entity)DefaultAnchor, Direction4);
					}
					else
					{
						((TaskBase)DefaultAction).ClearEntries((global::GTA.Entity)DefaultAnchor, Direction4);
					}
				}
				return IsFlightReady();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool AnyCharged()
			{
				foreach (TaskBase effect in Effects)
				{
					foreach (TaskBase.ActionTimer timer in effect.ReactionEntries)
					{
						if (timer.finished)
						{
							return true;
						}
					}
				}
				return false;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ApplyDamage(global::GTA.Ped ped, int amount, global::GTA.Ped attacker = null, bool armourFirst = true, double multiplier = -1.0)
			{
				double speed = ((ActorData)Config).SpeedA;
				if (!IsActive)
				{
					speed = ((ActorData)Config).SpeedB;
				}
				if (AreEntitiesEqual(attacker, null))
				{
					attacker = (global::GTA.Ped)Target;
				}
				// A multiplier of -1.0 means none was supplied, so the side force is computed here
				// instead.
				if (multiplier == -1.0)
				{
					multiplier = ComputeSideForce();
				}
				// Damage is amount × speed × multiplier, rounded; for example 20 × 1.5 × 0.8 gives
				// 24. The checked cast throws OverflowException rather than wrapping when the
				// product exceeds the int range.
				int damage = checked((int)RoundDouble(amount * speed * multiplier));
				// Only the player character with MaxHealth under 600 gets the throttled, capped
				// path; every other ped takes the full scaled damage.
				bool weakPlayer = IsEqualObjects(ped, GetPlayerCharacter(GetPlayer())) && ((global::GTA.Ped)GetPlayerCharacter(GetPlayer())).MaxHealth < 600;
				if (weakPlayer)
				{
					// Hits on that player less than 500 ms after the last accepted one are dropped
					// entirely, so a burst of hits lands at most once per half second.
					if (GetNow().Subtract(LastStamp).TotalMilliseconds < 500.0)
					{
						return;
					}
					armourFirst = false;
					// That player also loses the armour-first option and takes at most 10 per hit.
					damage = Math.Min(10, damage);
					LastStamp = GetNow();
				}
				if (HasEntry(ped))
				{
					ActionHelper entry = FindEntry(ped);
					entry.Pulse(false);
				}
				NativeCalls.DamagePed(ped, damage, attacker, armourFirst);
			}
		}
	}
}
