using GTA;
using GTA.Math;
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Engine;
using Localization;
using ScriptHost;

namespace App.Grabbing
{
	public partial class AttachmentController
	{
		public partial class AttachmentHandler
		{
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			public void Tick()
			{
				// Stage 0 or below means there is no active grab and nothing is done. Stage 1
				// pulls the target in, stage 2 animates and attaches, and stage 10 only releases.
				bool flag = this.img > 0;
				if (!flag)
				{
					return;
				}
				// IsHeld skips exactly one tick and clears itself, so the next tick runs normally.
				if (this.IsHeld)
				{
					this.IsHeld = false;
					return;
				}
				// An owner that is not grabbable is released and the rest of the tick is skipped.
				bool flag2 = !AttachmentHandler.IsGrabbable(this.GetOwnerPed());
				if (flag2)
				{
					this.ApplyRagdoll(false);
					return;
				}
				// A dead owner is released, but the tick goes on, so the stage logic below still
				// runs in that same tick.
				bool flag3 = !AttachmentHandler.IsAlive(this.GetOwnerPed());
				if (flag3)
				{
					this.ApplyRagdoll(false);
				}
				if (this.img == 1)
				{
					// While the target is still more than 1.5 units from the owner, it is pushed
					// toward the owner at five times the offset each tick; a gap of 2 units gives
					// a speed of 10. The stage only advances to 2 once it is within range or
					// IsReady is set.
					bool flag4 = !this.IsReady && AttachmentHandler.GetPosition(this.FindTargetPed()).DistanceTo(AttachmentHandler.GetPosition(this.GetOwnerPed())) > 1.5;
					if (flag4)
					{
						((Entity)this.FindTargetPed()).Velocity = AttachmentHandler.Scale(AttachmentHandler.Subtract(AttachmentHandler.GetPosition(this.GetOwnerPed()), AttachmentHandler.GetPosition(this.FindTargetPed())), 5f);
					}
					else
					{
						// Records when stage 2 was entered.
						this.img = 2;
						this.LastCheck = AttachmentHandler.GetNow();
					}
					return;
				}
				if (this.img == 2)
				{
					// Starts the grab clip on the target only if it is not already playing,
					// otherwise it re-applies the clip at 0.37; this keeps the clip from
					// restarting from the beginning every tick.
					bool flag5 = !NativeCalls.efc(this.FindTargetPed(), AttachmentHandler.GetModelHandle(55894), HashLookup.kgy(55948), 1.0);
					if (flag5)
					{
						NativeCalls.eeo(this.FindTargetPed(), AttachmentHandler.GetModelHandle(55894), AttachmentHandler.GetModelHandle(55948), 8.0, NativeCalls.animFlags.upperBodyAllowRotation, false, 1.0, 0.37, true);
					}
					else
					{
						AttachmentHandler.ApplyAnim(this.FindTargetPed(), AttachmentHandler.GetModelHandle(55894), AttachmentHandler.GetModelHandle(55948), 0.37);
					}
					// The same check for the owner's clip, using 0.395457398891449 in place of
					// 0.37.
					bool flag6 = !NativeCalls.efc(this.GetOwnerPed(), AttachmentHandler.GetModelHandle(55982), AttachmentHandler.GetModelHandle(56068), 1.0);
					if (flag6)
					{
						NativeCalls.eeo(this.GetOwnerPed(), AttachmentHandler.GetModelHandle(55982), HashLookup.kgy(56068), 8.0, NativeCalls.animFlags.unk2_air, false, 1.0, 0.395457398891449, true);
					}
					else
					{
						AttachmentHandler.ApplyAnim(this.GetOwnerPed(), AttachmentHandler.GetModelHandle(55982), AttachmentHandler.GetModelHandle(56068), 0.395457398891449);
					}
					bool flag7 = AttachmentHandler.CanGrab(this.GetOwnerPed());
					if (flag7)
					{
						// Toggling CanRagdoll off and then on re-applies the flag on the owner
						// rather than leaving it at its previous value.
						AttachmentHandler.SetRagdoll(this.GetOwnerPed(), false);
						AttachmentHandler.SetRagdoll(this.GetOwnerPed(), true);
					}
					else
					{
						// Attaches the owner to the target's Spine3 bone with a fixed position and
						// rotation offset, so the hold follows the victim's upper body. It runs
						// only while CanGrab is false.
						NativeCalls.ehm(this.GetOwnerPed(), this.FindTargetPed(), 0, AttachmentHandler.GetBoneIndex5(this.FindTargetPed(), Bone.SKEL_Spine3), new Vector3(0.0932f, 0.2623f, -0.0999f), new Vector3(41f, 95f, 32f), false, false, false, true, true);
					}
				}
				else if (this.img == 10)
				{
					this.ApplyRagdoll(false);
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool HasNoInstance() => AttachmentHandler.Instance == null;

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static AttachmentController.AttachmentHandler GetInstance()
			{
				// A stored Instance of any other type comes back as null.
				return RuntimeHelpers.GetObjectValue(AttachmentHandler.Instance) as AttachmentController.AttachmentHandler;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static DateTime GetNow()
			{
				return DateAndTime.Now;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsGrabbable(object o)
			{
				return NativeCalls.ecz(o);
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsAttachedTo6(object o, object s)
			{
				return o is Entity && s is Entity && ((Entity)o).IsAttachedTo((Entity)s);
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetFrozen(object o, bool s)
			{
				if (o is Entity)
				{
					((Entity)o).FreezePosition = s;
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static void DetachEntity(object o)
			{
				if (o is Entity)
				{
					((Entity)o).Detach();
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static float GetHeading(object o)
			{
				// Any value that is not an Entity yields 0 rather than an exception.
				return o is Entity ? ((Entity)o).Heading : 0f;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 ToVector(double o)
			{
				return NativeCalls.ecm(o);
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetVelocity(object o, Vector3 s)
			{
				if (o is Entity)
				{
					((Entity)o).Velocity = s;
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetModelHandle(int o)
			{
				return HashLookup.kgy(o);
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsAlive(object o)
			{
				return o is Entity && ((Entity)o).IsAlive;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 GetPosition(object o)
			{
				// Any value that is not an Entity yields the zero vector, which would make the
				// distance test in Tick measure from the origin.
				return o is Entity ? ((Entity)o).Position : default(Vector3);
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 Subtract(Vector3 o, Vector3 s)
			{
				return o - s;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static Vector3 Scale(Vector3 o, float s)
			{
				return o * s;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ApplyAnim(object o, object s, object @as, double by)
			{
				NativeCalls.efk(o, s, @as, by);
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool CanGrab(object o)
			{
				return NativeCalls.ecg(o);
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetRagdoll(object o, bool s)
			{
				if (o is Ped)
				{
					((Ped)o).CanRagdoll = s;
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetBoneIndex5(object o, Bone s)
			{
				// A value that is not a Ped gives bone index 0.
				return o is Ped ? ((Ped)o).GetBoneIndex(s) : 0;
			}
		}

		public partial class GrabController
		{
			/// <summary>
			/// Stores the pose and flag, and releases any active assigner on the target at 1.0 so
			/// that only one assigner is held at a time.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			public void SetGrabAnim(AttachmentController.GrabController.TGrabAnim o, bool s)
			{
				this.AnimType = o;
				this.isGrabbing = s;
				bool flag = this.activeAssigner != null;
				if (flag)
				{
					((NativeCalls.PedAssigner)this.activeAssigner).Stop(this.GetTargetPed(), 1.0);
					this.activeAssigner = null;
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			private AttachmentController.GrabController.TGrabAnim GetGrabAnim()
			{
				AttachmentController controller = (AttachmentController)this.owner;
				// While isGrabbing is set, being airborne, mirrored or within 500 ms after
				// cooldownEnd forces the right-side one-hand pose. Being airborne on its own
				// forces oneHand. Otherwise the stored AnimType is used.
				bool flag = this.isGrabbing && (controller.IsAirborne || controller.IsMirrored || GrabController.GetCurrentTime().Subtract(controller.cooldownEnd).TotalMilliseconds < 500.0);
				if (flag)
				{
					return AttachmentController.GrabController.TGrabAnim.oneHandOnRightSide;
				}
				if (controller.IsAirborne)
				{
					return AttachmentController.GrabController.TGrabAnim.oneHand;
				}
				return this.AnimType;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			public GTA.Ped GetPlayerPed()
			{
				return (GTA.Ped)((AttachmentController)this.owner).Target2;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			public GrabController(AttachmentController o)
			{
				Bootstrap.kjx();
				this.owner = o;
				this.IsGrabbed = false;
				this.grabCount = 0;
				this.AnimType = AttachmentController.GrabController.TGrabAnim.oneHand;
				this.isGrabbing = true;
				this.activeAssigner = null;
				this.liftAnim = null;
				this.backupGrabber = null;
				this.canGrab = false;
				// Default hand placement offset; handOffset starts at zero and handOffsetSpeed
				// sets how fast it moves per axis.
				this.grabOffset = new Vector3(0.32f, -0.48f, -0.19f);
				this.handOffset = default(Vector3);
				this.handOffsetSpeed = new Vector3(195f, 120f, 0f);
				this.targetOffset = default(Vector3);
				this.isLocked = false;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			private GTA.Ped GetTargetPed()
			{
				return (GTA.Ped)((AttachmentController)this.owner).Target;
			}

			/// <summary>
			/// With no grabs (count 0) this always returns false. When o is true there is no upper
			/// limit; otherwise only counts 1 to 3 pass.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			public bool CanGrabMore(bool o)
			{
				bool flag = this.grabCount <= 0;
				if (flag)
				{
					return false;
				}
				if (o)
				{
					return true;
				}
				return this.grabCount < 4;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			public bool HasMultipleGrabs()
			{
				// True from the third grab onward.
				return this.grabCount > 2;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			public void ResetGrab()
			{
				bool flag = this.grabCount == 0;
				if (flag)
				{
					this.grabCount = 1;
					this.grabStart = GrabController.GetCurrentTime();
				}
			}

			public bool IsGrabbed;

			private object owner;

			private byte grabCount;

			private DateTime grabStart;

			private bool isGrabbing;

			public AttachmentController.GrabController.TGrabAnim AnimType;

			private object activeAssigner;

			private object liftAnim;

			private object backupGrabber;

			private bool canGrab;

			public DateTime LastGrab;

			private Vector3 grabOffset;

			private Vector3 handOffset;

			private Vector3 handOffsetSpeed;

			private Vector3 targetOffset;

			private bool isLocked;

			private static object Registry;
		}
	}
}
