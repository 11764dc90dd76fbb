using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Combat
{
	public partial class PedScript : Script
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessPunch()
		{
			PedState state = (PedState)activeGrab;
			if (((Engine.NativeCalls.ActionBinding)state.Context).IsSuppressed)
			{
				return;
			}
			if (Engine.NativeCalls.IsThrottled(200))
			{
				return;
			}
			// -1569615261 is the unarmed weapon hash
			if ((int)WeaponHashOf(((Ped)PlayerCharacter(LocalPlayer())).Weapons.Current) != -1569615261)
			{
				return;
			}
			if (IsActivityStateActive(state.Activity))
			{
				return;
			}

			// The side vector comes from the camera heading minus 90 degrees, so positive
			// lateralOffset moves the reticle toward that side.
			Vector3 side = GetVectorFromAngle(Engine.NativeCalls.GetHeading(Engine.NativeCalls.GetCameraDirection(false)) - 90.0);
			Vector3 cameraDirection = Engine.NativeCalls.GetCameraDirection(false);
			// Aim point sits 100 units along the camera ray from the bounds centre, shifted
			// sideways by twice lateralOffset and upward by five times forwardOffset; zero offsets
			// leave it on the ray.
			Vector3 target = AddVectors(AddVectors(AddVectors(GetBoundsCenter(), ScaleVector(cameraDirection, 100f)), ScaleVector(side * 2f, (float)lateralOffset)), ScaleVector(ScaleVector(Vector3.WorldUp, 5f), (float)forwardOffset));
			bool anchored = false;
			aimDirection = target;

			// Charge rises 0.085 per call while a target is held and falls 0.025 otherwise; each
			// step is skipped once the bound is passed, so the value can end slightly above 1.0 or
			// stop just above 0.1, never draining to zero.
			if (CheckState(state.DefaultAnchor))
			{
				if (punchCharge < 1.0)
				{
					punchCharge += 0.085;
				}
				anchored = true;
			}
			else if (punchCharge > 0.1)
			{
				punchCharge -= 0.025;
			}

			// A zero vector means the reticle position was never set, so it starts at screen
			// centre instead of sliding in from the corner.
			if (AreVector2Equal(textScale, default(Vector2)))
			{
				textScale = new Vector2(0.5f, 0.5f);
			}
			Vector2 screenPosition = ProjectToVector2(target);
			// Moves 70% of the remaining gap to the projected point each call, e.g. from 0.5
			// toward 0.9 it goes to 0.78, smoothing the reticle.
			textScale = textScale + ScaleVector2(SubtractVector2(screenPosition, textScale), 0.7f);
			// Sprite scale shrinks with distance over 25 units and is clamped to [0.25, 1]; at 20
			// units it is 0.25 because 1 - 0.8 = 0.2 falls below the floor.
			double sizeFactor = System.Math.Max(0.25, (double)GetMinFloat(1f, 1f - target.DistanceTo(GetBoundsCenter()) / 25f));
			Vector2 spriteSize = ScaleVector2(new Vector2(0.0979f, 0.0979f), (float)sizeFactor);

			if (wasPunching)
			{
				System.Drawing.Color color = ColorFromArgb(150, 255, 255, 255);
				if (anchored)
				{
					color = MakeColorWithAlpha(255, WhiteColor());
				}
				// A non-white secondary colour is used for one frame only, then reset to white so
				// it acts as a one-shot flash.
				if (AreColorsDifferent(secondaryColor, WhiteColor()))
				{
					color = secondaryColor;
					secondaryColor = WhiteColor();
				}
				// Blending 5% toward the chosen colour each call makes the sprite fade instead of
				// switching abruptly.
				Engine.NativeCalls.BlendColor(color, ref highlightColor, 0.05);
				Engine.NativeCalls.DrawSprite(string.Concat(Engine.NativeCalls.GetScriptName(), (string)GetLocalizedText(18426)), AddVector2(textScale, ScaleVector2(screenOffset, 0.5f)), spriteSize * 0.8f, textRotation, highlightColor, 100, 0, 0, 1.0, default(Vector2));
			}

			List<Entity> markedEntities = new List<Entity>();
			foreach (PedState.ControllerLog log in state.Records)
			{
				if (CheckState(log.PrimaryTarget))
				{
					markedEntities.Add((Entity)log.PrimaryTarget);
				}
			}
			if (Engine.NativeCalls.EntityExists(state.DefaultAnchor))
			{
				markedEntities.Add((Entity)state.DefaultAnchor);
			}

			foreach (Entity entity in markedEntities)
			{
				// Entities can vanish between the existence check and the draw call; a failure on
				// one marker is swallowed so the rest still draw.
				try
				{
					if (CheckState(entity))
					{
						Engine.NativeCalls.DrawMarkerAbove(entity, 1.2, MarkerType.UpsideDownCone, 200, 0, 0, 150);
					}
				}
				catch (Exception ex)
				{
					SetProjectError(ex);
					ProjectData.ClearProjectError();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessAttackTargets()
		{
			Engine.NativeCalls.ApplyPedSettings(((Player)LocalPlayer()).Character, 100.0, true, false, 100, -1.0, true);
			DateTime now = DateAndTime.Now;
			TimeSpan elapsed = now.Subtract(lastUpdateTime);
			// Target search runs at most once every 100 ms; the ped settings above still apply on
			// every call.
			if (!(elapsed.TotalMilliseconds > 100.0))
			{
				return;
			}
			lastUpdateTime = GetCurrentTime();

			PedState state = (PedState)activeGrab;
			RaycastResult hit = RaycastFromTo(GetBoundsCenter(), AddVectors(GetBoundsCenter(), ScaleVector(GetAimDirection(), 550f)), IntersectOptions.Everything, PlayerCharacter(Game.Player));
			state.HasAimPoint = false;
			// Hits on entities attached to the player are ignored so carried objects do not
			// capture the aim point.
			bool validHit = hit.DitHitAnything && (!hit.DitHitEntity || !IsAttachedTo2(hit.HitEntity, PlayerCharacter(LocalPlayer())));
			if (validHit)
			{
				state.Direction4 = hit.HitCoords;
				state.HasAimPoint = true;
			}
			else
			{
				// Without a usable hit the aim point falls back to 20 units from the player along
				// the default vector.
				state.Direction4 = AddVectors(EntityPosition(PlayerCharacter(LocalPlayer())), GetDefaultVector() * 20f);
			}

			// When the controller is idle, no new target is needed, so the search is skipped and
			// the previous anchor is kept.
			if (IsControllerReady(activeGrab) && !state.IsPoseHigh() && !state.IsRecentlyUpdated() && !IsControllerBusy(activeGrab))
			{
				return;
			}

			// Handles listed here are excluded from the closest-target search: peds tracked by the
			// body-part controllers, the attack owner's target, the grabbed entity, and the
			// vehicle it rides in or its occupants.
			List<int> ignoredHandles = new List<int>();
			foreach (App.MediaPlayer.Actions.BodyParts.AttachmentController part in ((App.MediaPlayer.Actions.BodyParts)menuHost).activePeds)
			{
				if (CheckState(part.LastTarget))
				{
					ignoredHandles.Add(((Entity)part.LastTarget).Handle);
				}
			}

			PedState.AttackContext attack = (PedState.AttackContext)state.Anchor4;
			if (attack.IsAttachmentAllowed() && CheckState(((App.MediaPlayer.Actions.BodyParts.AttachmentController)attack.Owner2).LastTarget))
			{
				ignoredHandles.Add(HandleOf(((App.MediaPlayer.Actions.BodyParts.AttachmentController)attack.Owner2).LastTarget));
			}

			if (!IsEventSourceReady(state.Handle))
			{
				App.Grabbing.AttachmentController grab = (App.Grabbing.AttachmentController)state.Handle;
				ignoredHandles.Add(HandleOf(grab.Target2));
				if (IsCameraRigReady(grab.Target2))
				{
					Vehicle vehicle = (Vehicle)GetPedVehicle((Ped)grab.Target2);
					if (Engine.NativeCalls.EntityExists(vehicle))
					{
						ignoredHandles.Add(vehicle.Handle);
					}
				}
				else if (IsScanRecordReady(grab.Target2))
				{
					foreach (Ped occupant in Engine.NativeCalls.GetOccupants((Vehicle)grab.Target2))
					{
						ignoredHandles.Add(occupant.Handle);
					}
				}
			}

			// Reach is 2 units, widened to 3 when the controller is active unarmed, or when the
			// controller state is anything other than a ground punch.
			double range = 2.0;
			bool widerReach;
			if (IsControllerActive(activeGrab) && !isArmed)
			{
				widerReach = true;
			}
			else if (state.IsActive2)
			{
				widerReach = ToBool(CompareObjectsNotEqual(GetControllerState(activeGrab), TSpecialAttack.groundPunch, false));
			}
			else
			{
				widerReach = false;
			}
			if (widerReach)
			{
				range = 3.0;
			}

			Vector3 direction = NormalizeVector3(SubtractVector3(aimDirection, GetBoundsCenter()));
			Entity target = Engine.NativeCalls.FindClosestTarget(null, range, true, true, state.TargetFilter, ignoredHandles, true, GetBoundsCenter(), direction, false, true, true, 200.0, false, Bone.SKEL_ROOT, true);
			// An explicitly set anchor overrides the search result.
			if (CheckState(state.Anchor))
			{
				target = (Entity)state.Anchor;
			}
			state.DefaultAnchor = target;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Vector3 GetAimDirection()
		{
			return Vector3.Normalize(SubtractVector3(aimDirection, GetBoundsCenter()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool HasPlayerData()
		{
			return activeGrab != null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsIdle()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLocalizedText(int o)
		{
			return Localization.HashLookup.GetText(o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsInstanceNull()
		{
			return Instance == null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static PedScript GetInstance()
		{
			return (PedScript)Instance;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DateTime GetCurrentTime()
		{
			return DateAndTime.Now;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetGameState()
		{
			return Engine.NativeCalls.GetState();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int CompareStrings(object o, object s, bool a)
		{
			return Operators.CompareString((string)o, (string)s, a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InvokeWithStrings(object o, object s, object a, object d)
		{
			((IniFiles.IniFile)o).WriteValue((string)s, (string)a, (string)d);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadCurrentValue(object o)
		{
			return ((App.MediaPlayer.OptionGroup)o).GetSheet();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CompleteTask(object o)
		{
			((Trainer.MenuScreen)o).SaveSelection();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeResource(object o)
		{
			((Engine.NativeCalls.OverlayHandler)o).Release();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CancelTask(object o)
		{
			((Trainer.MenuScreen)o).RefreshSelection();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetScriptName()
		{
			return Engine.NativeCalls.GetScriptName();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ListFiles(object o, object s, SearchOption a)
		{
			return ((DirectoryInfo)o).GetFiles((string)s, a);
		}
	}
}
