using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App;
using DirectShowLib;
using Engine;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.StandIn;
using Localization;
using Xunit;

namespace Mod.Tests
{
    // Jobs of the script as the host runs it (ScriptTestBase): converted peds, dismemberment marks,
    // the mod's sound files, the activation panel.
    public abstract class WorldJobsTestBase : ScriptTestBase
    {
        // The mod's own settings (where start-up reads them), then the script through its start-up.
        protected void Start(string settings = "")
        {
            File.WriteAllText(NativeCalls.dtp, settings);
            base.Start();
        }

        // A bool setting of the mod's own section; the file holds the text that reads as true.
        protected static string On(string name) => "[" + NativeCalls.GetSectionName() + "]\r\n" + name + "=\"" + HashLookup.kgy(1340) + "\"\r\n";
    }

    public class ConvertedPedTests : WorldJobsTestBase
    {
        // The camera looks north from behind the player: these peds are out of its view, and the
        // player is farther than the 17 units a risen ped looks for a victim. (Behind the
        // activation check the first converted ped brings up its panel once the process has used
        // a minute of CPU time; a test process stays below that.)
        [Fact]
        public void ADeadPedNearThePlayerRisesHuntsTheNearestPedAndConvertsIt()
        {
            Start(On("isPaused4"));
            Ped dead = NewPed(0f, -30f, true), victim = NewPed(1f, -30f);

            host.Tick(300);

            Assert.True(dead.IsAlive);
            Assert.Equal(300, dead.MaxHealth);
            Assert.Equal(300, victim.MaxHealth);
            Assert.Equal("GoToEntity #" + Game.Player.Character.Handle, victim.TaskName);
            Assert.Equal("", output.ToString().Replace("scripts: Combat.PedScript", "").Trim());
        }

        [Fact]
        public void WithoutAModeTheDeadStayDead()
        {
            Start();
            Ped dead = NewPed(0f, -30f, true);
            host.Tick(120);
            Assert.True(dead.IsDead);
        }

        [Fact]
        public void APedKilledByAHitOnTheHeadStaysDead()
        {
            Start(On("isPaused4"));
            Ped dead = NewPed(0f, -30f, true);
            dead.LastDamageBone = (int)Bone.SKEL_Head;
            host.Tick(120);
            Assert.True(dead.IsDead);
        }

        [Fact]
        public void InTheModeForPedsNotHostileACalmPedIsTakenOverAndOneFightingThePlayerIsNot()
        {
            Start(On("isDisabled"));
            Ped calm = NewPed(0f, -30f), hostile = NewPed(40f, -30f);
            hostile.Task.FightAgainst(Game.Player.Character);

            host.Tick(120);

            Assert.Equal(300, calm.MaxHealth);
            Assert.Equal(200, hostile.MaxHealth);
        }

        // In view, a risen ped first totters on the spot (its start-up animation), then walks to
        // the ped 3 units ahead and reaches it.
        [Fact]
        public void ARisenPedInViewTottersOnTheSpotThenReachesAVictimThreeUnitsAway()
        {
            Start(On("isPaused4"));
            // The start-up is drawn from the script's random source: a seed whose first draw is
            // Drunk (the first of each three) and whose second, its sway, is above 0.8.
            Func<Random, bool> strongDrunk = r => r.Next(0, 9) % 3 == 0 && r.NextDouble() > 0.8;
            int seed = 0;
            while (!strongDrunk(new Random(seed))) seed++;
            typeof(Combat.PedScript).GetField("randomSource", Any).SetValue(null, new Random(seed));
            Ped risen = NewPed(0f, 25f, true), victim = NewPed(0f, 28f);

            float farthest = 0f;
            for (int frame = 0; frame < 420 && risen.Position.DistanceTo(victim.Position) > 2f; frame++)
            {
                host.Tick(1);
                farthest = Math.Max(farthest, risen.Position.DistanceTo(victim.Position));
            }
            Assert.True(risen.Position.DistanceTo(victim.Position) <= 2f);
            Assert.InRange(farthest, 3f, 3.5f);
        }

        // Once a risen ped is dead again its state goes, leaving no prop behind.
        [Fact]
        public void ARisenPedThatDiesAgainLeavesNoProp()
        {
            Start(On("isPaused4"));
            Ped risen = NewPed(0f, -30f, true);
            host.Tick(120);
            Assert.True(risen.IsAlive);
            risen.Kill();
            host.Tick(10);
            Assert.Empty((System.Collections.IList)Field("activeTasks"));
            Assert.Empty(World.GetAllEntities().OfType<Prop>());
        }

        // Peds near a fresh attack (the risen ped's hand-over): one fighting takes a bat and goes on
        // fighting; one running away is knocked down, then cowers, then flees again.
        [Fact]
        public void AfterAnAttackAFighterTakesABatAndARunningFleerFallsCowersAndFlees()
        {
            Start(On("isPaused4"));
            NewPed(0f, -30f, true);
            NewPed(1f, -30f);
            Ped fighter = NewPed(5f, 5f), fleer = NewPed(-5f, 5f);
            fighter.Task.FightAgainst(NewPed(6f, 5f));
            fleer.Task.FleeFrom(Vector3.Zero);

            bool fell = false, cowered = false;
            for (int frame = 0; frame < 480; frame++)
            {
                // It runs until it cowers.
                if (!cowered) fleer.Velocity = new Vector3(-8f, 0f, 0f);
                fell |= fleer.IsRagdoll;
                cowered |= fleer.TaskName == "Cower";
                host.Tick(1);
            }

            Assert.Equal(WeaponHash.Bat, fighter.Weapons.Current.Hash);
            Assert.Equal("FightAgainstHatedTargets 50.0", fighter.TaskName);
            Assert.True(fell && cowered);
            Assert.StartsWith("FleeFrom", fleer.TaskName);
        }
    }

    public class DismembermentTests : WorldJobsTestBase
    {
        [DllImport("DismembermentASI.asi")] static extern int BoneDrawCount();
        [DllImport("DismembermentASI.asi")] static extern int BoneDrawAt(int index, out int ped, out int startBone, out int endBone);
        [DllImport("DismembermentASI.asi")] internal static extern void ClearBoneDraws();

        // The plug-in's record: ped handle, start and end bone of each mark.
        internal static int[][] Marks() => Enumerable.Range(0, BoneDrawCount()).Select(i =>
        {
            BoneDrawAt(i, out int ped, out int start, out int end);
            return new[] { ped, start, end };
        }).ToArray();

        [Fact]
        public void AHitPedIsMarkedAndThePlayersMarksGoWhenHeIsBackOnHisFeet()
        {
            ClearBoneDraws();
            Start();
            var parts = (MediaPlayer.Actions.BodyParts)Field("menuHost");
            // The plug-in's presence, which the mod checks by its file.
            File.WriteAllText(dir + HashLookup.kgy(72604), "");
            Ped ped = NewPed(2f, 2f, true), player = Game.Player.Character;

            // As the head-rip's last stage records the dead victim; its record, which the tick's
            // CleanupPeds runs, marks it once its double is ready.
            Assert.NotNull(parts.FindOrAddRecord(ped, true));
            Assert.True(parts.TryRegisterHit(player.Handle, 31086, 56604));
            host.Tick(10);
            Assert.Contains(new[] { ped.Handle, 31086, 56604 }, Marks());
            Assert.Contains(new[] { player.Handle, 31086, 56604 }, Marks());

            player.Kill();
            host.Tick(2);
            player.Resurrect();
            host.Tick(2);

            Assert.DoesNotContain(Marks(), m => m[0] == player.Handle);
            Assert.Contains(new[] { ped.Handle, 31086, 56604 }, Marks());
        }
    }

    public class SoundFileTests : WorldJobsTestBase
    {
        // Sound files of 16000 bytes in the mod's folder (one second for the stand-in's filter
        // graph), there while the test runs, and the media players that play one.
        readonly System.Collections.Generic.List<string> files = new System.Collections.Generic.List<string>();

        string SoundFile(int name)
        {
            string file = NativeCalls.eas() + HashLookup.kgy(name);
            File.WriteAllBytes(file, new byte[16000]);
            files.Add(file);
            return file;
        }

        static FilterGraph[] Players(string file) => FilterGraph.Rendered.Where(g => g.RenderedFile == Path.GetFullPath(file)).ToArray();

        public override void Dispose()
        {
            base.Dispose();
            foreach (string file in files) File.Delete(file);
        }

        // The first state the script builds (the powered player's, given behind the activation
        // check as PowerJobsTests gives it) plays the notice, twice; the next one (a dead ped
        // near the player who rises, as in ConvertedPedTests) does not.
        [Fact]
        public void TheFirstStateOfTheScriptPlaysTheNotice()
        {
            string notice = SoundFile(866);
            Start(On("isPaused4"));
            object script = host.Scripts[0];
            script.GetType().GetMethod("UpdatePedBehavior", Any).Invoke(script, new object[] { null, Game.Player.Character, true });
            FilterGraph[] first = Players(notice);
            Assert.Equal(2, first.Length);

            Ped dead = NewPed(0f, -30f, true);
            // It rises within a second; a notice it played would still be playing.
            host.Tick(60);
            Assert.True(dead.IsAlive);
            Assert.Empty(Players(notice).Except(first));
        }
    }

    public class ActivationPanelTests : WorldJobsTestBase
    {
        [Fact]
        public void ThePowersKeyBringsUpThePanelWhichRefusesTheIdentityAndBackspaceClosesIt()
        {
            // The panel's settings: the key that asks for an identity.
            File.WriteAllText(dir + HashLookup.kgy(41668), "[" + HashLookup.kgy(67574) + "]\r\n" + HashLookup.kgy(4922) + "=F5\r\n");
            Start(On("isPaused4"));
            var actions = (MediaPlayer.Actions)Field("overlayConfig");

            PressPowersKey();
            Assert.Contains(Frame.Rects, r => r.Width == 0.8f && r.Height == 0.8f);
            Assert.Equal(200, Game.Player.Character.MaxHealth);

            // An identity typed at its prompt is taken and refused: the module stays locked.
            UserInput.Enqueue("ABCD-1234");
            host.Hold(Keys.F5);
            host.Tick(1);
            host.Release(Keys.F5);
            host.Tick(2);
            Assert.Empty(UserInput.Answers);
            Assert.True(actions.IsLocked);
            // While the panel is up the tick stops before the converted peds' scan.
            Ped dead = NewPed(0f, -30f, true);
            host.Tick(90);
            Assert.Contains(Frame.Rects, r => r.Width == 0.8f && r.Height == 0.8f);
            Assert.True(dead.IsDead);

            host.Hold(Keys.Back);
            host.Tick(1);
            host.Release(Keys.Back);
            host.Tick(1);
            Assert.DoesNotContain(Frame.Rects, r => r.Width == 0.8f && r.Height == 0.8f);
            Assert.True(dead.IsAlive);
            // The round goes on: the first converted ped brings the panel back.
            host.Tick(2);
            Assert.Contains(Frame.Rects, r => r.Width == 0.8f && r.Height == 0.8f);

            // Asked again, the gate stays shut.
            PressPowersKey();
            Assert.Equal(200, Game.Player.Character.MaxHealth);
            Assert.True(actions.IsLocked);
        }
    }
}
