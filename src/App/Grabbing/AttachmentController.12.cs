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

namespace App.Grabbing
{
    partial class AttachmentController
    {
        // The grabs of the ped p0, idle. The held entity rides an invisible prop of the model
        // Handle names, in p0's right hand; a held ped hangs from it by the neck. The numbers are
        // the starting tuning: approach for up to 3 s (Rank), reach 1 m (Strength), a pull that
        // ramps by 1 a tick (Fade) up to 10 m/s (Duration), 5 m/s while the grab plays (Delay),
        // unit factors for speeds and throws, and full opacity (Level). IsReversed lets a grab go
        // on while the held entity comes loose (the player's grab; PedState clears it for
        // others).
        internal AttachmentController(object p0)
        {
            ResetSubsystem();
            Target = p0;
            Config = new GrabController(this);
            Controller = new AttachmentHandler(this);
            Props = new List<Prop>();
            ProcessedHandles = new List<int>();
            AffectedHandles = new List<int>();
            primaryModel = new Model((string)Handle);
            AttachBone = Bone.SKEL_R_Hand;
            DefaultBone = Bone.SKEL_Neck_1;
            CurrentBone = DefaultBone;
            Rank = 3000;
            Strength = 1d;
            Fade = 1d;
            Duration = 10d;
            Delay = 5d;
            Pitch = 1d;
            Weight = 1d;
            BlendRatio = 1d;
            Alpha = 1d;
            LowFactor = 1d;
            ImpulseScale = 1d;
            ForceMultiplier = 1d;
            Level = 255;
            IsReversed = true;
        }

        // Whether ApplyVehicleProfile gives small targets their own profile; while it is false
        // they take the general one.
        internal bool ids;

        // The stage of the strike that ApplyPlacement starts: 0 idle, then 1 to 5 as
        // UpdateHitState plays it; while it is above 0 RunBehaviorLoop skips its ticks.
        internal int idx;

        // The distance factor ApplyPlacement was given; it scales the push of the released target.
        internal double ico;

        internal bool CanGrabMore(bool p0) { return ((GrabController)Config).CanGrabMore(p0); }
    }
}
