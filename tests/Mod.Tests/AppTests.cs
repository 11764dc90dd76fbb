using System;
using System.IO;
using System.Linq;
using System.Threading;
using App;
using DirectShowLib;
using GTA;
using GTA.StandIn;
using Localization;
using StandIn.ActivationServer;
using Xunit;

namespace Mod.Tests
{
    // The squad registry shares handle lists with other scripts through files.
    public class SquadTests : FolderTestBase
    {
        string Folder => dir + Engine.NativeCalls.eds() + Path.DirectorySeparatorChar;

        [Fact]
        public void RegistryWritesItsHandleFilesAndReadsWhatAnotherWriterLeft()
        {
            var squad = new MediaPlayer.Squad(dir);
            Ped ally = NewPed(1f, 0f), enemy = NewPed(2f, 0f), guard = NewPed(3f, 0f);
            squad.TrackPed(ally);
            squad.TrackVehicle(enemy);
            squad.TrackObject(guard);
            File.WriteAllText(Folder + HashLookup.kgy(70200), "9007; 9008;x;;9009");
            File.WriteAllText(Folder + HashLookup.kgy(70216), "9011;");

            Thread.Sleep(3100);
            squad.Refresh();

            string separator = HashLookup.kgy(39362);
            Assert.Equal(ally.Handle + separator, File.ReadAllText(Folder + HashLookup.kgy(70152)));
            Assert.Equal(enemy.Handle + separator, File.ReadAllText(Folder + HashLookup.kgy(70166)));
            Assert.Equal(guard.Handle + separator, File.ReadAllText(Folder + HashLookup.kgy(70182)));
            Assert.Equal(new[] { ally.Handle, 9007, 9008, 9009 }, squad.blacklistIds);
            Assert.Equal(new[] { enemy.Handle, 9011 }, squad.blockedIds);
        }

        [Fact]
        public void NothingIsWrittenDuringTheStartPauseAndAPedIsListedOnce()
        {
            var squad = new MediaPlayer.Squad(dir);
            Ped ally = NewPed(1f, 0f), enemy = NewPed(2f, 0f);
            squad.TrackPed(ally);
            squad.TrackPed(ally);
            squad.TrackVehicle(enemy);
            Assert.Same(squad.TrackVehicle(enemy), squad.TrackVehicle(enemy));
            squad.Refresh();
            Assert.False(File.Exists(Folder + HashLookup.kgy(70152)));

            Thread.Sleep(3100);
            squad.Refresh();
            Assert.Equal(ally.Handle + HashLookup.kgy(39362), File.ReadAllText(Folder + HashLookup.kgy(70152)));
            Assert.Equal(enemy.Handle + HashLookup.kgy(39362), File.ReadAllText(Folder + HashLookup.kgy(70166)));
        }
    }

    // The activation check: locked until a valid answer comes, with a periodic panel.
    public class ActivationTests : FolderTestBase
    {
        [Fact]
        public void AttemptWithoutAValidAnswerLeavesTheModuleLockedAndThePanelDue()
        {
            var actions = new MediaPlayer.Actions { Caption = HashLookup.kgy(1), Level2 = 200, Details = HashLookup.kgy(2) };
            actions.IsCompleted = true;

            bool blocked = (bool)actions.Run2(actions.HasSession(), false, false);

            Assert.True(blocked);
            Assert.True(actions.IsLocked);
            Assert.Contains(Frame.Rects, r => r.X == 0.5f && r.Y == 0.5f && r.Width == 0.8f && r.Height == 0.8f);
            Assert.Contains(Frame.Texts, t => t.Text == HashLookup.kgy(1));
            // The next tick's check goes on blocking: the round is running.
            Frame.Clear();
            Assert.True((bool)actions.Run2(false, false, false));
        }

        [Fact]
        public void ARefusingServerGivesNoAnswer()
        {
            using (var server = new RefusingServer())
            {
                var actions = new MediaPlayer.Actions();
                Assert.False(actions.jih(server.Address));
                Assert.Equal(1, server.Refused);
            }
        }
    }

    // The media player plays files through DirectShow (the stand-in's filter graph).
    public class MediaPlayerTests : FolderTestBase
    {
        // 160000 bytes: ten seconds for the stand-in's graph.
        string NewClip()
        {
            string file = dir + "clip.wav";
            File.WriteAllBytes(file, new byte[160000]);
            return file;
        }

        [Fact]
        public void PlayerPausesSeeksAndChangesVolumeAndRate()
        {
            var player = new MediaPlayer();
            player.Load(NewClip());
            var graph = (FilterGraph)player.MediaControl;

            player.Play(false);
            player.Pause2();
            Assert.Equal(GraphState.Paused, graph.State);
            player.SetPosition(4e7);
            Assert.Equal(4d, player.GetPosition(), 3);
            player.FadeTo(0.5);
            Assert.Equal(-1000, graph.Volume);
            Assert.Equal(0.5, player.GetVolume(), 3);
            player.SetPlaybackRate(2d);
            Assert.Equal(2d, player.GetRate());
            player.SetRate2(1.5);
            Assert.Equal(1.5, graph.Rate);
            Assert.Equal(10d, player.GetDuration(), 3);
        }

        [Fact]
        public void PlayResumesAPausedClipButReplaysAnEndedOne()
        {
            var player = new MediaPlayer();
            player.Load(NewClip());
            player.SetPosition(4e7);
            player.Play(false);
            Assert.InRange(player.GetPosition(), 4d, 4.5d);

            player.SetPosition(1e8);
            player.Play(false);
            Assert.InRange(player.GetPosition(), 0d, 0.5d);
        }

        [Fact]
        public void AStalledClipCountsAsEndedOnlyAtTheTenthStalledCheck()
        {
            var player = new MediaPlayer();
            player.Load(NewClip());
            player.SetPosition(4e7);
            Assert.All(Enumerable.Range(0, 10).Select(_ => player.HasReachedTarget(0d)).ToList(), Assert.False);
            Assert.True(player.HasReachedTarget(0d));
        }

        [Fact]
        public void AFileThatDoesNotRenderLeavesNothingToPlay()
        {
            var player = new MediaPlayer();
            player.Load(dir + "missing.wav");
            player.Play(false);
            Assert.Null(player.MediaControl);
            Assert.Equal(0d, player.GetDuration());
        }
    }

    // Grabbing: a ped takes hold of another and lets it go.
    public class GrabTests : FolderTestBase
    {
        [Fact]
        public void GrabAttachesOnePedToAnotherAndLetsItGo()
        {
            Ped holder = Game.Player.Character;
            Ped victim = NewPed(0f, 0.8f);
            var grab = new App.Grabbing.AttachmentController(holder);
            // A ped on its feet is not taken; one knocked down is, as PedState's pickup hands it on.
            grab.UpdateTarget(victim, false, false, false, false);
            Assert.Null(grab.Target2);
            Engine.NativeCalls.ecy(victim, -1, -1, Engine.NativeCalls.TRagdollType.Normal, true, true, false);
            grab.IsEnabled = true;
            grab.UpdateTarget(victim, false, false, false, false);

            DateTime end = DateTime.Now.AddSeconds(5);
            while (DateTime.Now < end && !IsHeldBy(victim, holder))
            {
                grab.ApplyState();
                World.StepFrame(1f / 60f);
                Thread.Sleep(16);
            }
            Assert.True(IsHeldBy(victim, holder));

            grab.RunMainLoop(true, true, true, false, false);
            Assert.False(victim.IsAttached());
            Assert.Null(grab.Target2);
        }

        // Attached to the holder, or to what the holder carries.
        static bool IsHeldBy(Entity entity, Entity holder)
        {
            for (Entity parent = entity.AttachedTo; parent != null; parent = parent.AttachedTo)
            {
                if (parent == holder) return true;
            }
            return false;
        }
    }
}
