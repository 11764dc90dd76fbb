using Microsoft.VisualBasic;
using GTA;
using GTA.Math;
using System.Runtime.CompilerServices;
using NativeCalls = Engine.NativeCalls;
using EntityHandle = Engine.NativeCalls.EntityHandle;
using HashLookup = Localization.HashLookup;
namespace Combat
{
	public partial class PedScript : Script
	{
		private partial class PedState
		{
			internal partial class AttachmentController : TaskBase
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				private void RunStateMachine()
				{
					// While PainLevel is below 5 and the victim is free, it is dragged toward the
					// grabber every tick; from stage 5 on, or once attached, the pull stops.
					bool pullTarget = PainLevel < 5 && !IsEntityAttached(Target);
					if (pullTarget)
					{
						// Velocity is ten times the gap, so a 0.5 unit gap gives a speed of 5
						// toward the point in front of the grabber.
						SetEntityVelocity(Target, ScaleVector5(SubtractVectors(GetOffsetPosition(TargetPed, GetRelativeFront()), GetEntityPosition(Target)), 10f));
					}
					if (PainLevel == 2)
					{
						// The animation is started only if it is not already past phase 1.0;
						// otherwise the stage moves to blending and may advance.
						if (!NativeCalls.IsAnimPlayingBefore(TargetPed, GetLabel(9852), GetLabel(71214), 1d))
						{
							NativeCalls.animFlags flags = NativeCalls.animFlags.unk2_air;
							// When the owner is enabled the clip plays on the upper body only, so
							// the lower body keeps its current motion.
							if (((PedState)Owner).IsEnabled)
							{
								flags = NativeCalls.animFlags.upperBodySecondary;
							}
							NativeCalls.PlayAnim(TargetPed, GetLabel(9852), GetLabel(71214), 4d * ((PedState)Owner).BlendSpeed, flags, false, 1d, 0.13, true);
						}
						else
						{
							StartBlend(TargetPed, GetLabel(9852), HashLookup.Resolve(71214), 0.1 * ((PedState)Owner).AnimSpeed);
							// Advances immediately when the owner is disabled or flagged;
							// otherwise it waits until more than 300 ms have passed since the last
							// event.
							if (!((PedState)Owner).IsEnabled || HasFlagD(Owner) || GetCurrentTime5().Subtract(LastEventTime).TotalMilliseconds > 300d)
							{
								PainLevel = 3;
								StartBlend(TargetPed, GetLabel(9852), GetLabel(71214), 0.1 * ((PedState)Owner).AnimSpeed);
								LastEventTime = Microsoft.VisualBasic.DateAndTime.Now;
							}
						}
					}
					else if (PainLevel == 3)
					{
						// The wait scales with GetElapsed(Owner): a value of 2 means more than 250
						// ms.
						if (GetCurrentTime5().Subtract(LastEventTime).TotalMilliseconds > 125d * GetElapsed(Owner))
						{
							PainLevel = 4;
							StartBlend(TargetPed, HashLookup.Resolve(9852), GetLabel(71214), 1d * ((PedState)Owner).AnimSpeed);
							// The held item is attached to the right hand and hidden with zero
							// alpha, so it moves with the hand without being seen.
							if (IsTargetValid(((EntityHandle)TargetHandle).Value))
							{
								NativeCalls.AttachEntityToEntity(((EntityHandle)TargetHandle).Value, TargetPed, 0, GetBoneIndex4(TargetPed, Bone.SkelRightHand), new Vector3(0.122f, -0.005f, -0.022f), new Vector3(235.7f, 169f, -23.8f), false, false, false, true, true);
								SetVisibility(((EntityHandle)TargetHandle).Value, false);
								((Entity)((EntityHandle)TargetHandle).Value).Alpha = 0;
							}
						}
					}
					else if (PainLevel == 4)
					{
						if (!NativeCalls.IsAnimPlayingBefore(TargetPed, GetLabel(9852), GetLabel(71214), 0.234))
						{
							PainLevel = 5;
							// IsSlow is true when the two headings differ by less than 90 degrees,
							// meaning both face roughly the same way.
							IsSlow = AbsoluteValue(GetAngleDifference(GetHeading(TargetPed), GetHeading(Target))) < 90d;
							ClearArea((Ped)Target);
							NativeCalls.PlaySound(ConcatStrings(GetPlayer(), HashLookup.Resolve(71274)), Target, false, 0.85, 150.0, false, false, 0.0);
							// The same prop is attached twice, at +90 and -90 degrees about X,
							// giving two mirrored copies on bone 57005.
							NativeCalls.AttachPropToBone(Target, 57005, GetLabel(50002), GetLabel(45392), new Vector3(0.05f, 0.05f, 0f), new Vector3(90f, 0f, 0f), 1.0, 1.0);
							NativeCalls.AttachPropToBone(Target, 57005, GetLabel(50002), GetLabel(45392), new Vector3(0.05f, 0.05f, 0f), new Vector3(-90f, 0f, 0f), 1.0, 1.0);
							NativeCalls.ResetPedState((Ped)Target);
							// LastTickTime is reset only while the victim is still attached;
							// LastEventTime is reset in every case.
							if (IsEntityAttached(Target))
							{
								LastTickTime = Microsoft.VisualBasic.DateAndTime.Now;
							}
							LastEventTime = Microsoft.VisualBasic.DateAndTime.Now;
						}
					}
					else if (PainLevel == 5)
					{
						ApplyPainReaction(true);
						if (!NativeCalls.IsAnimPlayingBefore(TargetPed, GetLabel(9852), GetLabel(71214), 0.257))
						{
							PainLevel = 6;
							StartBlend(TargetPed, HashLookup.Resolve(9852), GetLabel(71214), 0.15);
							LastEventTime = GetCurrentTime5();
						}
					}
					else if (PainLevel == 6)
					{
						ApplyPainReaction(true);
						if (GetCurrentTime5().Subtract(LastEventTime).TotalMilliseconds > 350.0)
						{
							PainLevel = 7;
							// Speed -1 plays the clip backwards, so the phase checks in stages 7
							// and 8 see a falling phase.
							NativeCalls.SetAnimSpeed(TargetPed, GetLabel(9852), GetLabel(71214), -1.0);
							DetachEntity(Target);
							((global::App.Grabbing.AttachmentController)((PedState)Owner).Handle).RunMainLoop(true, true, false, false, false);
							LastEventTime = GetCurrentTime5();
						}
					}
					else if (PainLevel == 7)
					{
						ApplyPainReaction(false);
						if (!NativeCalls.IsAnimRunningBefore(TargetPed, GetLabel(9852), GetLabel(71214), 0.232))
						{
							PainLevel = 8;
							NativeCalls.StopAnim((Ped)Target, GetLabel(8462), GetLabel(71320), 1d);
							NativeCalls.PlaySound(string.Concat((string)GetPlayer(), (string)GetLabel(71098)), Target, false, 1.0, 150.0, false, false, 0.0);
							NativeCalls.AttachPropToBone(Target, 57005, GetLabel(50002), GetLabel(45392), new Vector3(0.05f, 0.05f, 0f), new Vector3(90f, 0f, 0f), 1.0, 1.0);
							NativeCalls.AttachPropToBone(Target, 57005, GetLabel(50002), HashLookup.Resolve(45392), new Vector3(0.05f, 0.05f, 0f), new Vector3(-90f, 0f, 0f), 1.0, 1.0);
							((PedState)Owner).ApplyDamage((Ped)Target, checked((int)RoundValue(((ActorData)((PedState)Owner).Config).TurnRate)), null, true, -1.0);
							if (!((Entity)Target).IsAlive)
							{
								// A dead victim is tracked in ItemHandles and given a particle
								// effect that is removed after 5000 ms.
								ItemHandles.Add(GetEntityHandle(Target));
								NativeCalls.RemoveAfter(NativeCalls.StartParticleOnBone(Target, 24817, HashLookup.Resolve(71162), GetLabel(7616), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1.0, 1.0, -1, null, -1.0, -1.0, true), Target, 5000, -1.0, -1.0, true);
								// The held item moves to the source entity and is reattached,
								// hidden, to the hand; PhaseIndex 1 starts the follow-up phase.
								if (NativeCalls.EntityExists(((EntityHandle)SourceHandle).Value) && IsTargetValid(((EntityHandle)TargetHandle).Value))
								{
									AttachToEntity(((EntityHandle)SourceHandle).Value, ((EntityHandle)TargetHandle).Value, 0);
									NativeCalls.AttachEntityToEntity(((EntityHandle)TargetHandle).Value, TargetPed, 0, GetBoneIndex4(TargetPed, Bone.SkelRightHand), new Vector3(0.122f, -0.005f, -0.022f), new Vector3(235.7f, 169f, -23.8f), false, false, false, true, true);
									((Entity)((EntityHandle)TargetHandle).Value).IsVisible = false;
									((Entity)((EntityHandle)TargetHandle).Value).Alpha = 0;
									if (!GetVisibility(((EntityHandle)SourceHandle).Value))
									{
										SetVisibility(((EntityHandle)SourceHandle).Value, true);
									}
									TargetProp = (Prop)((EntityHandle)TargetHandle).Value;
									PhaseIndex = 1;
									StartTime = Microsoft.VisualBasic.DateAndTime.Now;
									LastCheckTime = GetCurrentTime5();
								}
							}
							else
							{
								// A living victim ends the source task and releases the held
								// item's handle.
								ResetTask(SourceHandle);
								((EntityHandle)TargetHandle).Release();
							}
							if (!GetVisibility(Target))
							{
								SetVisibility(Target, true);
							}
							// The ragdoll lasts 1000 ms, after which the victim tries to stand up.
							NativeCalls.SetPedToRagdoll((Ped)Target, 1000, 1000, NativeCalls.TRagdollType.try_toStand, true, true, false);
							LastEventTime = Microsoft.VisualBasic.DateAndTime.Now;
						}
					}
					else if (PainLevel == 8)
					{
						if (!NativeCalls.IsAnimRunningBefore(TargetPed, HashLookup.Resolve(9852), HashLookup.Resolve(71214), 0.154))
						{
							PainLevel = 9;
							StartBlend(TargetPed, HashLookup.Resolve(9852), GetLabel(71214), -0.2);
							LastEventTime = GetCurrentTime5();
						}
					}
					else if (PainLevel == 9)
					{
						if (GetCurrentTime5().Subtract(LastEventTime).TotalMilliseconds > 200.0)
						{
							// Branches on whether the item is still valid and attached to the
							// grabber's hand.
							bool stillAttached = IsTargetValid(((EntityHandle)SourceHandle).Value) && NativeCalls.EntityExists(((EntityHandle)TargetHandle).Value) && IsEntityAttached(((EntityHandle)TargetHandle).Value, TargetPed);
							if (stillAttached)
							{
								RunStateMachine(false);
							}
							else
							{
								RunStateMachine(true);
							}
						}
					}
				}
			}
		}
	}
}
