namespace Combat {
  public partial class PedScript : GTA.Script {
    private partial class PedState {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void UpdateFlightState() {
        bool hasMode = Mode > 0;
        if (!hasMode) {
          return;
        }
        System.DateTime now = Microsoft.VisualBasic.DateAndTime.Now;
        System.TimeSpan sinceSample = now.Subtract(LastSampleTime);
        // If no sample arrived within 200 ms, flight effects are stopped instead of advancing;
        // PlayThrusterEffects also sets Mode to 0.
        bool stale = sinceSample.TotalMilliseconds > 200d;
        if (stale) {
          PlayThrusterEffects();
          return;
        }
        // Mode 1 is a one-shot entry step: it moves straight to mode 2, resets Heading to 1 and
        // leaves, so lift starts on the next update.
        if (Mode == 1) {
          Mode = 2;
          ApplyDoubleSetting(Target, 2000d);
          Heading = 1d;
          ApplyCrashEffects();
          IsEnabled = false;
          return;
        }
        if (Mode != 2) {
          return;
        }
        LastResetTime = GetNow();
        BlendWeight = 2d;
        PreviousTime = GetNow();
        // Lift grows with Heading but is capped at MinAngle; for example TurnRate 3 and Heading 2
        // give 6, or MinAngle if that is lower.
        GTA.Math.Vector3 lift = ScaleVector(GTA.Math.Vector3.WorldUp, (float)MinDouble(MinAngle, TurnRate * Heading));
        // The push is 5% stronger than the lift magnitude.
        ApplyPushForce(lift.Length() * 1.05, true);
        SetEntityVelocity(Target, lift);
        // Heading rises 0.015 × ClimbRate per update, so lift keeps ramping toward the cap.
        Heading = Heading + 0.015 * ClimbRate;
        double speedFactor = 2d;
        string animName = (string)LookupValue(47798);
        string animDict = Localization.HashLookup.GetString(8104);
        double animPhase = 0.288565729558468;
        switch (((PedScript.ActorData)Config).HyperFlightUpPose) {
          case PedScript.ActorData.THyperFlightUpPose.both_v2:
          animName = (string)LookupValue(47944);
          animDict = (string)LookupValue(8072);
          animPhase = 0.34290882229805;
          break;
          case PedScript.ActorData.THyperFlightUpPose.both_v1:
          animName = (string)LookupValue(47848);
          animDict = (string)LookupValue(47900);
          animPhase = 0.968;
          break;
          case PedScript.ActorData.THyperFlightUpPose.relaxed:
          animName = Localization.HashLookup.GetString(47978);
          animDict = (string)LookupValue(8072);
          animPhase = 0.439;
          break;
        }
        // A pose is restarted only while it is not already playing; starting it ends this update
        // before rotation and thrust are applied.
        bool needsPose = (IsAirborne2 || !IsCleanupNeeded) && !Engine.NativeCalls.IsPlayingAnimation(Target, animDict, animName, 1d);
        if (needsPose) {
          Engine.NativeCalls.PlayAnimation(Target, animDict, animName, 8d * speedFactor, (Engine.NativeCalls.animFlags)48, false, 1d, animPhase, true);
          LastHitTime = Microsoft.VisualBasic.DateAndTime.Now;
          return;
        }
        ScheduleEffect(Target, animDict, animName, animPhase);
        double height = MeasureVector(Anchor3);
        // While control 200 is held, the stored heading is reused; otherwise the measured one is
        // stored for the next hold.
        bool holdHeight = IsActive && Engine.NativeCalls.IsControlPressed(200);
        if (holdHeight) {
          height = TargetHeight;
        } else {
          TargetHeight = height;
        }
        // The ped is pitched 80 degrees, with yaw taken from the chosen heading.
        GTA.Math.Vector3 rotation = new GTA.Math.Vector3(80f, 0f, (float)height);
        Engine.NativeCalls.SetEntityRotation(Target, rotation, 2, true);
        string thrustName = Localization.HashLookup.GetString(48002);
        string thrustDict = (string)LookupValue(8104);
        double thrustPhase = 0.959;
        Delta = 0.00025;
        // Accumulator oscillates between LowerLimit (-0.015) and Acceleration (0.015), offsetting
        // the thrust phase by Delta per step.
        Acceleration = 0.015;
        LowerLimit = -0.015;
        Multiplier = 1d;
        bool needsThrust = (IsAirborne2 || !IsCleanupNeeded) && !Engine.NativeCalls.IsPlayingAnimation(Target, thrustDict, thrustName, 1d);
        if (needsThrust) {
          Engine.NativeCalls.PlayAnimation(Target, thrustDict, thrustName, 5d * Multiplier * speedFactor, Engine.NativeCalls.animFlags.unk2_air, false, 1d, thrustPhase, true);
          return;
        }
        Multiplier = 0.5;
        ScheduleEffect(Target, thrustDict, thrustName, thrustPhase + Accumulator);
        bool oscillating = Acceleration > 0d;
        if (!oscillating) {
          return;
        }
        double step = 0d;
        if (Direction2 == 1d) {
          // Both ratios are clamped into [0.5, 1]; with these constants 0.00025/0.015 is below
          // 0.5, so the step is 0.5.
          step = System.Math.Max(0.5, MinDouble(1d, Delta / Acceleration));
        } else {
          step = MaxDouble(0.5, MinDouble(1d, Delta / LowerLimit));
        }
        Accumulator = Accumulator + Delta * Direction2 * Intensity * step;
        // Intensity ramps by 0.01 per update up to 1, and drops back to 0.1 at each reversal to
        // ease the turnaround.
        if (Intensity < 1d) {
          Intensity = Intensity + 0.01;
        }
        if (Accumulator > Acceleration) {
          Direction2 = -1d;
          Intensity = 0.1;
        } else if (Accumulator < LowerLimit) {
          Direction2 = 1d;
          Intensity = 0.1;
        }
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void PlayThrusterEffects() {
        bool active = Mode > 0;
        if (!active) {
          return;
        }
        Mode = 0;
        Engine.NativeCalls.StopAnimation(Target, LookupValue(47900), LookupValue(47848), 1.5);
        Engine.NativeCalls.StopAnimation(Target, LookupValue(8072), LookupValue(47944), 1.5);
        Engine.NativeCalls.StopAnimation(Target, LookupValue(8072), LookupValue(48002), 1.5);
        Engine.NativeCalls.StopAnimation(Target, LookupValue(8104), LookupValue(47798), 1.5);
        Engine.NativeCalls.StopAnimation(Target, LookupValue(8104), Localization.HashLookup.GetString(48002), 1.5);
        // After stopping, a ped within 2 units of map geometry is handed to the grounded overload
        // when not enabled.
        bool nearGround = !IsEnabled && Engine.NativeCalls.IsNearGround(Target, 2d, GTA.IntersectOptions.Map, 0.5);
        if (nearGround) {
          UpdateFlightState(false, false);
        }
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void ReleaseThrusters() {
        // Each handle is cleared after release so a second call releases nothing twice.
        if (LeftThruster != null) {
          ((Engine.NativeCalls.Thruster)LeftThruster).Stop(true, 250);
          LeftThruster = null;
        }
        if (RightThruster != null) {
          ((Engine.NativeCalls.Thruster)RightThruster).Stop(true, 250);
          RightThruster = null;
        }
      }
    }
  }
}
