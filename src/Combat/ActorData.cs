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

namespace Combat
{
    partial class PedScript
    {
        partial class ActorData
        {
            // The character's settings, read from its definition (the IniFile of the state's
            // SpawnEntry) under their field names in one section, through the file's ReadOrWrite*
            // readers with the values below as defaults, which the first read writes into the
            // file. A state with no definition keeps the defaults. The four drawables that decide
            // whether an outfit swap applies start at -1, which marks "no variant"
            // (ApplyDrawable, ApplySecondaryDrawable, ApplyPedComponents, ApplyPedProps). At zero
            // (false) start the other drawables, the attach offsets (TargetPosition, Friction,
            // WindVector, AimDelay), the flight speed HeadTilt, the push force's floor AnkleAngle,
            // Mode (none: the game's own entry), IsGrabbing, and the values Blend is compared with
            // (ForwardSpeed, GlideAngle) or floored at (SideSpeed, VerticalSpeed).
            internal ActorData(Combat.PedScript.PedState state)
            {
                HandsVariant = (Engine.NativeCalls.pedDrawableID)(-1);
                HeadVariant = (Engine.NativeCalls.pedDrawableID)(-1);
                HandsDrawable = (Engine.NativeCalls.pedDrawableID)(-1);
                HeadDrawable = (Engine.NativeCalls.pedDrawableID)(-1);
                // Factors and levels: 1 leaves what they scale as it is.
                SpeedA = 1d;
                SpeedB = 1d;
                ZoomLevel = 1d;
                FocusDistance = 1d;
                ContrastLevel = 1d;
                ExposureLevel = 1d;
                ClimbRate = 1d;
                EnergyLevel = 1d;
                HeatLevel = 1d;
                ShieldRatio = 1d;
                StaminaRatio = 1d;
                CoolRate = 1d;
                DrainRate = 1d;
                BoostLevel = 1d;
                CooldownTimer = 1d;
                PowerLevel = 1d;
                ShieldLevel = 1;
                ChargeLevel = 1;
                // The ceiling of the flight direction's height (straight up), and the thrust's
                // step, as UpdateState's own step of 1.
                MaxAltitude = 1d;
                HipAngle = 1d;
                // The blast's HealthRatio 0.4, the threshold (GetThresholdValue) 0.5, the boost's
                // Altitude 10, the thrust's target 20, the ragdoll limit 3 and the damages of the
                // attacks.
                HealthRatio = 0.4;
                PulseAmount = 0.5;
                TremorAmount = 0.5;
                Altitude = 10d;
                KneeBend = 20d;
                MaxRagdollTicks = 3;
                ComponentC = 7;
                ComponentD = 7;
                ComponentE = 30;
                ComponentJ = 25;
                ComponentK = 25;
                ComponentM = 10;
                // The other damages.
                ComponentH = 1;
                ComponentI = 1;
                ComponentL = 1;
                ComponentN = 1;
                WobbleAmount = 1d;
                ShakeAmount = 1d;
                // The damages of the finishers (the heart rip-off's TurnRate, the head rip-off's
                // RollRate, the finishing step's PitchRate), as the state's own TurnRate; the push
                // force's ceiling, as the state's own MaxSpeed.
                TurnRate = 200d;
                RollRate = 200d;
                PitchRate = 200d;
                SpineTwist = 10d;
                // The first pose of each kind, the one-handed grab and the vision's default mode
                // (whose sound ApplyVisionEffects plays).
                HyperFlightUpPose = THyperFlightUpPose.oneArm;
                IdleFlightPose = TIdleFlightPose.default_pose;
                SlowFlightPose = TSlowFlightPose.default_pose;
                GrabAnimation = App.Grabbing.AttachmentController.GrabController.TGrabAnim.oneHand;
                VisionMode = PedState.TVisionMode.default_mode;

                SpawnMod.ScriptMain.SpawnEntry entry = state.Source as SpawnMod.ScriptMain.SpawnEntry;
                if (entry == null)
                {
                    return;
                }
                IniFile file = entry.Context;
                foreach (string name in Settings)
                {
                    System.Reflection.FieldInfo field = typeof(ActorData).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                    object value = field.GetValue(this);
                    if (value is double)
                    {
                        value = file.ReadOrWriteDouble(Section, name, (double)value, true);
                    }
                    else if (value is bool)
                    {
                        value = file.ReadOrWriteBool(Section, name, (bool)value, true);
                    }
                    else if (value is Vector3)
                    {
                        value = file.ReadOrWriteVector3(Section, name, (Vector3)value, true);
                    }
                    else
                    {
                        // Integers and the enumerations, stored as their numbers.
                        int number = file.ReadOrWriteInt32(Section, name, Convert.ToInt32(value), true);
                        value = field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, number) : number;
                    }
                    field.SetValue(this, value);
                }
            }

            // The section of a definition that keeps the character's settings; the settings sheet
            // keeps the grab animation there too.
            internal static string Section
            {
                get { return (string)GetLocalizedText(18108); }
            }

            // The character's settings by field name: the fields the code reads that its definition
            // sets.
            internal static readonly string[] Settings =
            {
                nameof(GrabAnimation), nameof(IsGrabbing), nameof(Mode), nameof(VisionMode),
                nameof(SpeedA), nameof(SpeedB), nameof(ForwardSpeed), nameof(SideSpeed), nameof(VerticalSpeed),
                nameof(ClimbRate), nameof(Altitude), nameof(MaxAltitude), nameof(GlideAngle), nameof(HeadTilt),
                nameof(KneeBend), nameof(HipAngle), nameof(AnkleAngle), nameof(SpineTwist),
                nameof(HyperFlightUpPose), nameof(IdleFlightPose), nameof(SlowFlightPose),
                nameof(TargetPosition), nameof(Friction), nameof(WindVector), nameof(AimDelay),
                nameof(HeadDrawable), nameof(TorsoDrawable), nameof(LegsDrawable), nameof(HandsDrawable), nameof(FeetDrawable), nameof(HairDrawable),
                nameof(HeadVariant), nameof(TorsoVariant), nameof(LegsVariant), nameof(HandsVariant), nameof(FeetVariant), nameof(HairVariant),
                nameof(ComponentC), nameof(ComponentD), nameof(ComponentE), nameof(ComponentH), nameof(ComponentI), nameof(ComponentJ),
                nameof(ComponentK), nameof(ComponentL), nameof(ComponentM), nameof(ComponentN),
                nameof(TurnRate), nameof(RollRate), nameof(PitchRate), nameof(WobbleAmount), nameof(ShakeAmount),
                nameof(ShieldLevel), nameof(ChargeLevel), nameof(PowerLevel), nameof(BoostLevel), nameof(CooldownTimer),
                nameof(CoolRate), nameof(DrainRate), nameof(EnergyLevel), nameof(HealthRatio), nameof(HeatLevel),
                nameof(ShieldRatio), nameof(StaminaRatio), nameof(PulseAmount), nameof(TremorAmount),
                nameof(ZoomLevel), nameof(FocusDistance), nameof(ContrastLevel), nameof(ExposureLevel), nameof(MaxRagdollTicks),
            };

            // The ragdolled calls the flight toggle waits for; a setting of the character.
            internal int MaxRagdollTicks;
        }
    }
}
