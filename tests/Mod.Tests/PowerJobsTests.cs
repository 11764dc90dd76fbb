using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Combat;
using Engine;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.StandIn;
using Localization;
using Xunit;

namespace Mod.Tests
{
    // The powers of the powered player as the host runs the script (ScriptTestBase). The
    // activation check keeps the power key from giving them, so the player is powered through the
    // code path it guards (UpdatePedBehavior, forced); the attacks' keys are bound in the
    // character's settings file, the other powers are on the game's controls. One ped stands in
    // reach ahead of the player, one out of reach to the side.
    public class PowerJobsTests : ScriptTestBase
    {
        object script;
        Ped player, near, far;

        public PowerJobsTests()
        {
            Log.ClearEvents();
            if (Directory.Exists(NativeCalls.GetScriptName())) Directory.Delete(NativeCalls.GetScriptName(), true);
            // The attacks' keys, in the binding's section of the character's settings file (the
            // mod's own, which the player's state uses).
            Directory.CreateDirectory(NativeCalls.GetScriptName());
            File.WriteAllText(NativeCalls.GetScriptName() + NativeCalls.eds() + HashLookup.kgy(42574), "[]\r\n203=L\r\n210=K\r\n212=J\r\n213=U\r\n10=H\r\n");
        }

        object State => Field(script, "activeGrab");

        // The stage of one of the player's attack parts.
        byte Stage(string part) => (byte)Field(Field(State, part), "PainLevel");

        // Started, powered, past the start-up of the powered ped (up to a second, then a second's
        // rest) and standing at the origin facing the peds.
        void StartPowered()
        {
            script = Start();
            player = Game.Player.Character;
            script.GetType().GetMethod("UpdatePedBehavior", Any).Invoke(script, new object[] { null, player, true });
            host.Tick(130);
            player.Position = Vector3.Zero;
            player.Velocity = Vector3.Zero;
            near = World.CreatePed(new Model("a_m_y_test"), new Vector3(0f, 1.5f, 0f));
            far = World.CreatePed(new Model("a_m_y_test"), new Vector3(6f, 2f, 0f));
            host.Tick(10);
        }

        // The script's random source, on a seed whose first draw of the six random attacks is the
        // given one.
        static void DrawFirst(int attack)
        {
            int seed = 0;
            while (new Random(seed).Next(0, 6) != attack) seed++;
            typeof(PedScript).GetField("randomSource", Any).SetValue(null, new Random(seed));
        }

        [Fact]
        public void AnAttacksKeyStartsItOnThePedInReach()
        {
            StartPowered();
            // The ped in reach is the target.
            Assert.Same(near, Field(State, "DefaultAnchor"));

            // The take-down (203) lifts the ped in reach, hurts it and throws it ahead; the one out
            // of reach is left alone.
            Press(Keys.L);
            host.Tick(40);
            Assert.True(near.Health < 200);
            Assert.True(near.Velocity.Y > 1f);
            Assert.False(far.IsRagdoll);
            Assert.Equal(new Vector3(6f, 2f, 0f), far.Position);
        }

        [Fact]
        public void ATakeDownEndsSoThatTheNextPressTakesDownTheNextPedInReach()
        {
            StartPowered();
            Press(Keys.L);
            host.Tick(60);
            Assert.Equal(0, Stage("FinisherField"));

            // The player steps up to the other ped, which is then the one in reach.
            player.Position = new Vector3(6f, 0.5f, 0f);
            host.Tick(10);
            Press(Keys.L);
            host.Tick(40);
            Assert.True(far.Health < 200);
            Assert.True(far.Velocity.Y > 1f);
        }

        [Fact]
        public void TheChaseTakeDownsKeyStartsNothingAndTheTickRunsOn()
        {
            StartPowered();
            // ChaseBehavior (210) has no per-frame step: its key leaves it idle.
            Press(Keys.K);
            host.Tick(2);
            Assert.Equal(0, Stage("NinthPart"));
            Assert.DoesNotContain("exception", output.ToString());
        }

        [Fact]
        public void TheStandingGroundPunchesKeysWithNobodyInReachLeaveTheTickRunning()
        {
            StartPowered();
            // The player steps aside, with nobody ahead of him in reach.
            player.Position = new Vector3(-20f, 0f, 0f);
            host.Tick(10);
            Press(Keys.J);
            host.Tick(10);
            Press(Keys.U);
            host.Tick(10);
            // The attack control, its random order drawing the standing ground punch (212) first.
            DrawFirst(3);
            Press(Keys.R);
            host.Tick(10);
            Assert.DoesNotContain("exception", output.ToString());

            // Back by the ped, a take-down takes it down.
            player.Position = Vector3.Zero;
            host.Tick(10);
            Press(Keys.L);
            host.Tick(40);
            Assert.True(near.Health < 200);
            Assert.True(near.Velocity.Y > 1f);
        }

        [Fact]
        public void ATakeDownStartedInFlightRunsThroughItsStagesToItsEnd()
        {
            StartPowered();
            // The ped stands further ahead, held in place, so that the throw leaves it in reach.
            near.Position = new Vector3(0f, 5f, 0f);
            near.FreezePosition = true;
            Press(Keys.F);
            host.Tick(30);

            // The player runs up to it, throws it, seizes it again and slams it down: two hits of
            // half his ComponentE (15) each; then the take-down ends.
            Press(Keys.L);
            host.Tick(200);
            Assert.Equal(170, near.Health);
            Assert.Equal(0, Stage("FinisherField"));
        }

        [Fact]
        public void AMeleeHitOnThePedInReachGoesOnToTheBite()
        {
            StartPowered();
            // A seed whose first draw is the first of the six random attacks, the melee.
            DrawFirst(0);

            Press(Keys.R);
            host.Tick(10);
            // Past its approach the melee holds the ped to the player for the bite.
            Assert.Equal(3, Stage("FirstPart"));
            Assert.True(near.IsAttachedTo(player));
        }

        [Fact]
        public void AHeadRipOffOfADownedPedRunsToItsEndKillsItAndLeavesItsMarks()
        {
            DismembermentTests.ClearBoneDraws();
            // The plug-in's presence, which the mod checks by its file.
            File.WriteAllText(dir + HashLookup.kgy(72604), "");
            StartPowered();
            near.SetRagdoll(60000);
            host.Tick(2);

            Press(Keys.H);
            host.Tick(10);
            Assert.True(near.IsAttached());
            host.Tick(60);
            Assert.Equal(0, Stage("Anchor4"));
            Assert.True(near.IsDead);
            Assert.Contains(DismembermentTests.Marks(), mark => mark[0] == near.Handle);
        }

        [Fact]
        public void TheAttackControlRunsTheNextAttackOfTheRandomOrderOnThePedInReach()
        {
            StartPowered();
            // The order is drawn from the script's random source: a seed whose first draw is the
            // third of the six random attacks (melee, flight grab, air dash, the two standing
            // ground punches, the glide) gives the air dash.
            DrawFirst(2);

            Press(Keys.R);
            host.Tick(1);
            // The player closes in on the ped in reach, at ten times the gap to the point a unit
            // before it, less one frame's slow-down on the ground.
            Assert.Equal("DashTracker", Field(State, "ActiveHandler").GetType().Name);
            Assert.Equal(5f * (1f - World.GroundFriction * Runner.Host.FrameSeconds), player.Velocity.Y, 1);
            Assert.Equal(Vector3.Zero, far.Velocity);
        }

        [Fact]
        public void TheAttackControlStartsAStandingGroundPunchOfTheRandomOrder()
        {
            StartPowered();
            // A seed whose first draw is the fifth random attack, the standing ground punch that
            // grabs (213): it begins in ResolveTarget and strikes in ClearEntries.
            DrawFirst(4);

            Press(Keys.R);
            host.Tick(1);
            // The ped in reach is seized (ragdolled) at once, then struck ahead.
            Assert.True(near.IsRagdoll);
            host.Tick(45);
            Assert.True(near.Velocity.Y > 1f);
            Assert.Equal(new Vector3(6f, 2f, 0f), far.Position);
        }

        [Fact]
        public void ThePickupControlGrabsTheDownedPedInReachAndLetsItGoAgain()
        {
            StartPowered();
            near.SetRagdoll(60000);
            Press(Keys.E);
            host.Tick(40);
            Assert.True(near.IsAttached());

            Press(Keys.E);
            host.Tick(10);
            Assert.False(near.IsAttached());
            Assert.False(far.IsAttached());
        }

        [Fact]
        public void TheFlightControlTogglesFlightAndItsPoses()
        {
            StartPowered();
            Press(Keys.F);
            host.Tick(10);
            Assert.True((bool)Field(State, "IsEnabled"));
            Assert.NotNull(player.AnimName);

            // A second press within a second changes nothing; after it flight ends.
            Press(Keys.F);
            Assert.True((bool)Field(State, "IsEnabled"));
            host.Tick(70);
            Press(Keys.F);
            host.Tick(2);
            Assert.False((bool)Field(State, "IsEnabled"));
        }

        [Fact]
        public void TheVisionControlMarksThePedsOnScreenUntilItIsPressedAgain()
        {
            StartPowered();
            Press(Keys.LMenu);
            host.Tick(20);
            Assert.Equal(200, near.Alpha);
            Assert.Contains(Frame.Shapes, shape => shape.StartsWith("spotlight"));

            Press(Keys.LMenu);
            host.Tick(2);
            Assert.Equal(255, near.Alpha);
            Assert.DoesNotContain(Frame.Shapes, shape => shape.StartsWith("spotlight"));
        }

        // The hit's sound plays from the victim and is kept up each tick: its volume follows the
        // distance to the camera, which moves with the player, and at its end its media player
        // stops. (A missing file: see NativeCallsPart4Tests.AMissingSoundFileStaysSilent.)
        [Fact]
        public void TheHeartRipOffTakesItsDamageTimesThePlayersFactorFromTheVictimWithItsHitSound()
        {
            // One second of sound for the stand-in's filter graph.
            string sound = NativeCalls.eas() + HashLookup.kgy(71098);
            File.WriteAllBytes(sound, new byte[16000]);
            try
            {
                // The player's settings (the mod's own file) bind the rip-off (9) to H and give
                // his damage factor.
                File.WriteAllText(NativeCalls.GetScriptName() + NativeCalls.eds() + HashLookup.kgy(42574),
                    "[]\r\n9=H\r\n[" + HashLookup.kgy(18108) + "]\r\nSpeedA=0.25\r\n");
                StartPowered();
                Press(Keys.H);
                host.Tick(40);
                // Its damage (TurnRate, 200) times the factor and the full blend.
                Assert.Equal(150, near.Health);
                Assert.Equal(200, far.Health);

                // Full volume x (1 - 5.25 / 150), in the graph's units (the mod's -2000 to 0).
                DirectShowLib.FilterGraph graph = DirectShowLib.FilterGraph.Rendered.Last(g => g.RenderedFile == Path.GetFullPath(sound));
                Assert.Equal(-70, graph.Volume);
                player.Position = new Vector3(0f, -100f, 0f);
                host.Tick(2);
                // Full volume x (1 - 105.2 / 150).
                Assert.Equal(-1403, graph.Volume);
                Assert.Equal(DirectShowLib.GraphState.Running, graph.State);
                host.Tick(70);
                Assert.Equal(DirectShowLib.GraphState.Stopped, graph.State);
            }
            finally
            {
                File.Delete(sound);
            }
        }

        [Fact]
        public void TheVisionControlPlaysTheSoundOfTheVisionsMode()
        {
            string sound = NativeCalls.eas() + HashLookup.kgy(49450);
            File.WriteAllBytes(sound, new byte[16000]);
            try
            {
                StartPowered();
                Press(Keys.LMenu);
                // The default mode's sound file, rendered and playing at its rate, through the
                // media player.
                App.MediaPlayer media = App.MediaPlayer.instance;
                var graph = (DirectShowLib.FilterGraph)media.MediaPosition;
                Assert.Equal(sound, media.FileName);
                Assert.Equal(Path.GetFullPath(sound), graph.RenderedFile);
                Assert.Equal(DirectShowLib.GraphState.Running, graph.State);
                Assert.Equal(0.93, graph.Rate, 3);
            }
            finally
            {
                File.Delete(sound);
            }
        }

        [Fact]
        public void TimeSlowsWhileThePoweredPlayerHoldsAWeapon()
        {
            StartPowered();
            player.Weapons.Give(WeaponHash.Pistol, 10, true, true);
            host.Tick(2);
            Assert.Equal(0.2f, Game.TimeScale);

            player.Weapons.Select(WeaponHash.Unarmed);
            host.Tick(2);
            Assert.Equal(1f, Game.TimeScale);
        }

        [Fact]
        public void WSAndSpaceDriveTheTrainThePoweredPlayerRides()
        {
            StartPowered();
            Vehicle train = World.CreateVehicle(new Model("freight"), new Vector3(0f, 20f, 0f));
            train.Speed = 10f;
            player.SetIntoVehicle(train, VehicleSeat.Driver);
            host.Tick(2);
            Assert.Equal(10f, train.Speed, 2);

            Press(Keys.W);
            host.Tick(1);
            Assert.Equal(10.2f, train.Speed, 2);
            // Braking takes a double step while the train still runs forward.
            Press(Keys.S);
            host.Tick(1);
            Assert.Equal(9.8f, train.Speed, 2);
            Press(Keys.Space);
            host.Tick(1);
            Assert.Equal(14.8f, train.Speed, 2);
        }
    }
}
