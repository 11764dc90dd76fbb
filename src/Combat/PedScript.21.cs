using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Engine;

namespace Combat {
	public partial class PedScript : Script {
			private partial class PedState {
			/// <summary>
			/// There are two separate special-attack slots, a primary and a secondary, each held
			/// independently.
			/// </summary>
			public TSpecialAttack specialAttack = TSpecialAttack.groundPunch;
			
			public TSpecialAttack secondarySpecialAttack = TSpecialAttack.none;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public PedState(PedScript owner, Ped ped, SpawnMod.ScriptMain.SpawnEntry spawnEntry, App.MediaPlayer.Squad squad, NativeCalls.ActionBinding binding) {
				// The engine is flushed before any field is given its starting value.
				FlushEngine();

				Threshold = 25d;
				Gain = 90d;
				CanMove = true;
				CanAttack = true;
				CanGrab = true;
				// Flight is allowed, as the pickups are: nothing else gives a character the power.
				IsAirborne = true;
				IsReady = true;
				IsVisible = true;
				SpeedScale = 1d;
				DamageScale = 1d;
				// -1 here and in Threshold2 and Slot marks a value that is not yet set, as opposed
				// to zero.
				Limit = -1d;
				Threshold2 = -1d;
				Rate = 1d;
				Distance = 20d;
				DistanceStep = 40d;
				Handler = new PickupController(this);
				trackedEntities = new List<Entity>();
				HealthPoints = 200;
				CanRun = true;
				handles = new List<int>();
				entries = new List<AirDashRecord>();
				Blend = 1d;
				ForceScale = 1d;
				BlastRadius = 0.3;
				Activity = new ActivityState(this);
				Candidates = new List<ChaseTarget>();
				Selected = new List<ChaseTarget>();
				Label = "";
				Labels = new List<string>();
				ActiveLabels = new List<string>();
				SpawnedEffects = new List<int>();
				WasTriggered = true;
				BlendWeight = 1d;
				LastPosition = ZeroVector();
				IsQueued = true;
				TimeScale = 1d;
				Multiplier = 1d;
				HitHandles = new List<int>();
				Body = LookupValue(43208);
				Headline = LookupValue(8104);
				// The launch clip (Headline/Body) starts at AnimPhase and is held at AnimTime, 0.04
				// later.
				AnimPhase = 0.0411534279584885;
				AnimTime = 0.0811534279584885;
				Direction2 = 1d;
				TurnRate = 200d;
				ClimbRate = 1d;
				MinAngle = 3000d;
				Heading = 1d;
				// Placed 25 units along the world down vector, scaled from GetWorldDown().
				PlayerHandle = new NativeCalls.EntityHandle(NativeCalls.DefaultPropModel, NativeCalls.EntityHandle.TEntType.Props, ScaleVector(GetWorldDown(), 25f), default(Vector3), false, 50, null, VehicleSeat.Driver);
				Entries = new List<TaskBase>();
				Selected2 = new List<TaskBase>();
				Heading2 = ZeroVector();
				FlightState = TForcedFlightState.none;
				handles2 = new List<int>();
				fadeScale = 1d;
				startBone = LookupValue(43310);
				endBone = LookupValue(7970);
				impactRadius = 0.104;
				fallThreshold = -60d;
				ReachDistance = 1.2;
				Momentum = 0d;
				Damping = 4d;
				Direction3 = 1;
				Rate2 = 0.0001;
				Tolerance = 0.001;
				Threshold3 = -0.001;
				TargetBone = Localization.HashLookup.Resolve(46316);
				SourceBone = LookupValue(8516);
				CurrentOffset = 0.369;
				BlendWeight2 = 0.5;
				TargetOffset = 0.369;
				Scale = 8d;
				LengthSetting = IntToString(8);
				FromBone = LookupValue(46356);
				ToBone = LookupValue(46368);
				Step = 1;
				Slot = -1;
				MaxSpeed = 10d;
				Multiplier2 = 1d;
				AnimName = LookupValue(43046);
				AnimDictionary = LookupValue(43062);
				IsInitialized = true;
				formation = new CameraFollower(this);
				hazards = new List<HazardSnapshot>();
				NearbyEntities = new List<Entity>();
				MarkedEntities = new List<Entity>();
				Carrier = new CarryBehaviour(this, -1);
				AnimSpeed = 1d;
				BlendSpeed = 1d;

				// These parts receive this state before Owner and Target are assigned further
				// down, so their constructors cannot rely on either.
				FirstPart = new CombatTask(this, -1);
				NextHandler = new ChargeMeter(this, -1);
				ThirdPart = new FlightStateMachine(this, -1);
				FourthPart = new DashTracker(this, -1);
				FinisherField = new ArcCamera(this, 203, false, false, false, false);
				FifthPart = new AimAssist(this, 207, false);
				SixthPart = new AimAssist(this, 207, true);
				PunchField = new BlastEffectRoutine(this, 212);
				EighthPart = new BlastEffectRoutine(this, 213);
				NinthPart = new ChaseBehavior(this, 210);
				stateMachine = new GlideController(this, -1);
				TenthPart = new ApproachBehavior(this, -1);
				EleventhPart = new ChaseState(this, -1);
				TwelfthPart = new PedChaseTask(this, -1);
				ThirteenthPart = new AttachmentController(this, 9);
				Anchor4 = new AttackContext(this, 10);

				Candidates2 = new List<TaskBase>();
				Records = new List<ControllerLog>();
				ResolvedTargets = new List<ControllerLog>();
				NearbyEntities2 = new List<Entity>();
				QueuedParts = new List<TaskBase>();
				ActiveParts = new List<TaskBase>();
				ActiveItems = new List<TaskBase>();
				Candidates3 = new List<TaskBase>();
				Effects = new List<TaskBase>();
				AnimName2 = LookupValue(43046);
				AnimDict = LookupValue(7992);

				// Owner and Target are set only after every part and list exists.
				Owner = owner;
				Target = ped;
				// Backdated by 1 hour, 1 minute and 1 second, so this timestamp already lies in
				// the past when the state is created.
				LastUpdate3 = GetNow().Subtract(new TimeSpan(1, 1, 1));
				// True only when this ped is the player's own character. It decides squad
				// registration and the grab handle's IsReversed below.
				IsActive = NativeCalls.EntitiesEqual(Target, ((Player)GetPlayer()).Character);
				IsSessionActive();

				// The flag is static and cleared before the notice is shown, so only the first
				// PedState built in the session shows it.
				if (PedScript.pendingNotice) {
					PedScript.pendingNotice = false;
					NativeCalls.ShowPedMessage(string.Concat(GetSessionValue(), LookupValue(866)), GetPlayerCharacter(GetPlayer()), false, 1d, 150d, false, false, 0d);
					// The same notice is sent twice, 10 frames apart.
					WaitFrames(10);
					NativeCalls.ShowPedMessage(ConcatStrings(GetSessionValue(), LookupValue(866)), GetPlayerCharacter(Game.Player), false, 1d, 150d, false, false, 0d);
				}

				if (IsActive) {
					// Filter is only assigned for the player's ped and keeps its default value for
					// all others.
					Filter = RegisterPed(squad, Target);
				}

				Source = spawnEntry;
				// RefreshParts runs before Config is built, and Config must exist before the grab
				// handle reads its grab animation.
				RefreshParts();
				Config = new ActorData(this);

				Handle = new App.Grabbing.AttachmentController(Target);
				((App.Grabbing.AttachmentController)Handle).IsMirrored = false;
				((App.Grabbing.AttachmentController)Handle).BaseOffset2.Z = 0f;
				// IsReversed is cleared only for non-player peds. The player's handle keeps its
				// constructed value.
				if (!IsActive) {
					((App.Grabbing.AttachmentController)Handle).IsReversed = false;
				}
				((App.Grabbing.AttachmentController.GrabController)((App.Grabbing.AttachmentController)Handle).Config).SetGrabAnim(((ActorData)Config).GrabAnimation, ((ActorData)Config).IsGrabbing);

				ApplyOverlayStyle(binding);
				LoadRecords();
			}
		}
	} /* PedScript */
} /* Combat */
