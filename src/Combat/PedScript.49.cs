using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic;

namespace Combat
{
	public partial class PedScript : Script
	{
		private partial class PedState
		{
			public partial class ControllerEvent
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static object GetPlayerCharacter(object player)
				{
					return ((Player)player).Character;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal static object GetLocalPlayer()
				{
					return Game.Player;
				}
			}

			public partial class CarryBehaviour : TaskBase
			{
				private byte carryLevel;

				private DateTime startTime;

				public object Vehicle;

				private object Driver;

				private object context;

				private Vector3 carryOffset;

				private TMode mode;

				public int SeatIndex;

				private bool isCarrying;

				private DateTime waitStart;

				private bool isBlocked;

				private DateTime grabStartTime;

				private List<int> seatHistory;

				internal static object activeController;

				[MethodImpl(MethodImplOptions.NoInlining)]
				public CarryBehaviour(PedState state, int seatIndex = -1) : base(state, seatIndex)
				{
					carryLevel = 0;
					Vehicle = null;
					Driver = null;
					context = null;
					mode = TMode.carry;
					SeatIndex = -1;
					isCarrying = false;
					isBlocked = false;
					seatHistory = new List<int>();
					context = state;
					SeatIndex = seatIndex;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public void RunEnterSequence(Entity entity, TMode enterMode)
				{
					// Already in a vehicle: either leave it or drop the carry state and detach; a
					// ped in a vehicle never starts a new carry here.
					bool inVehicle = Engine.NativeCalls.ecz(GetContextPed().CurrentVehicle);
					if (inVehicle)
					{
						if (mode != TMode.normalEnterVeh)
						{
							RegisterEntity(context, GetPedVehicle(GetContextPed()));
							Vehicle = GetPedVehicle(GetContextPed());
							GetWorldEntryPoint();
							((Tasks)GetPedTask(GetContextPed())).ClearAllImmediately();
							AttachCarriedObject();
							DetachEntity(GetContextPed());
							bool hasRoom = Engine.NativeCalls.eli(GetContextPed(), 2.0, IntersectOptions.Map, 0.5);
							if (hasRoom && !((PedState)context).IsEnabled)
							{
								((PedState)context).UpdateFlightState(false, false);
							}
						}
						else
						{
							// Passes true when the vehicle moves slower than 5, false otherwise.
							TaskLeaveVehicle(GetPedTask(GetContextPed()), GetPedVehicle(GetContextPed()), (GetVehicleSpeed(GetContextPed().CurrentVehicle) < 5f));
						}
						return;
					}

					// Only a ped not already carrying (carryLevel 0) with a valid, loaded entity
					// may start; anything else returns without changing state.
					bool canEnter = carryLevel == 0 && IsValidEntity(entity) && IsEntityLoaded(entity);
					if (!canEnter)
					{
						return;
					}

					// Normal entry modes are left to the game, so no carry state is recorded for
					// them.
					bool isNormalEnter = enterMode == 0 || enterMode == TMode.normalEnterVeh;
					if (isNormalEnter)
					{
						return;
					}

					mode = enterMode;
					Vehicle = (GTA.Vehicle)entity;
					Driver = GetPedOnSeat2(Vehicle, VehicleSeat.Driver);
					// Every mode except enterVeh needs a valid driver on the driver seat; without
					// one nothing is changed.
					if (mode != TMode.enterVeh && !IsValidEntity(Driver))
					{
						return;
					}

					// From here the carry has started, so a second call returns early at the
					// carryLevel check.
					carryLevel = 1;
					// Bicycles, bikes and quad bikes are flagged separately from other vehicles.
					isCarrying = GetEntityModel(Vehicle).IsBicycle || GetEntityModel(Vehicle).IsBike || GetEntityModel(Vehicle).IsQuadbike;
					if (!IsCarryable(((PedState)context).Handle))
					{
						((App.Grabbing.AttachmentController)((PedState)context).Handle).RunMainLoop(true, true, true, true, true);
					}
					carryOffset = GetEntryPosition();
					startTime = DateAndTime.Now;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private Vector3 GetEntryPosition()
				{
					// Default entry point is 0.75 along the relative left vector from the vehicle;
					// a named bone, when present, overrides it.
					Vector3 position = GetWorldOffset2(Vehicle, ScaleVector3(GetRelativeLeftVector(), 0.75f));
					if (((Entity)Vehicle).HasBone((string)GetHashKey(70644)))
					{
						position = ((Entity)Vehicle).GetBoneCoord((string)GetHashKey(70644));
					}
					else if (HasBoneNamed(Vehicle, GetHashKey(70672)))
					{
						position = GetBoneCoordinate(Vehicle, GetHashKey(70672));
					}
					// Stored relative to the vehicle so the point follows it as it moves.
					return ((Entity)Vehicle).GetOffsetFromWorldCoords(position);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private Vector3 GetWorldEntryPoint()
				{
					// Turns the stored relative offset back into a world position.
					Vector3 vector = GetWorldOffset2(Vehicle, carryOffset);
					return vector;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private Ped GetContextPed()
				{
					return (Ped)((PedState)context).Target;
				}
			}
		}
	}
}
