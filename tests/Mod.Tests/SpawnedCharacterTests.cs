using System;
using System.Collections;
using System.IO;
using System.Linq;
using Combat;
using GTA;
using GTA.Math;
using IniFiles;
using Localization;
using Xunit;

namespace Mod.Tests
{
    // Spawned characters as the host runs the script (ScriptTestBase): each is spawned by its file
    // command (ally beside the player, hostile ahead, stationary on the road), and each tick runs
    // its step (AvoidanceState.Update). The activation module is put into the state an accepted
    // answer leaves (status 0, its check done), the one step the tests take past the check. The
    // stand-in's ground is a plane at Z 0, the sea's height, where ApplyAvoidance keeps a
    // character 10 above its target, so the player stands on a roof 5 up.
    public class SpawnedCharacterTests : ScriptTestBase
    {
        Ped player;
        readonly string file;
        readonly float gravity = World.Gravity;

        public SpawnedCharacterTests()
        {
            Directory.CreateDirectory(definitions);
            file = Path.Combine(definitions, HashLookup.GetString(472));
            File.WriteAllText(file, "[Spawn]\r\nName=First\r\nModel=a_m_y_hipster_01\r\n");
        }

        // The lists are the script's static ones: this test's characters leave them, and the
        // stand-in's gravity is put back.
        public override void Dispose()
        {
            foreach (string list in new[] { "displayRecords", "trackedEntitiesBackup", "footPeds" })
            {
                ((IList)typeof(PedScript).GetField(list, Any).GetValue(null)).Clear();
            }
            World.Gravity = gravity;
            base.Dispose();
        }

        void StartOnRoof()
        {
            Start();
            object actions = Field("overlayConfig");
            typeof(App.MediaPlayer.Actions).GetField("StatusCode", Any).SetValue(actions, 0d);
            typeof(App.MediaPlayer.Actions).GetField("IsActive", Any).SetValue(actions, false);
            player = Game.Player.Character;
            player.Position = new Vector3(0f, 0f, 5f);
            player.FreezePosition = true;
        }

        // The file command (362 ally, 374 hostile, 388 stationary) names the definition; the
        // character's record is the last the script holds.
        object Spawn(int command)
        {
            new IniFile(HashLookup.GetString(502)).WriteValue(HashLookup.GetString(486) + HashLookup.GetString(command), HashLookup.GetString(332), file);
            IList records = (IList)typeof(PedScript).GetField("displayRecords", Any).GetValue(null);
            int before = records.Count;
            for (int i = 0; i < 100 && records.Count == before; i++) host.Tick(1);
            return records[records.Count - 1];
        }

        static Ped PedOf(object record) => (Ped)Field(Field(record, "Agent"), "Target");

        static object Anchor(object record) => Field(Field(record, "Agent"), "DefaultAnchor");

        // The stand-in has no roof: with its gravity off the hostile keeps to the player's height,
        // as it would stand on the roof beside him.
        [Fact]
        public void AHostileCharacterFliesToThePlayerAndHurtsHimWithItsSpecialAttack()
        {
            StartOnRoof();
            World.Gravity = 0f;
            // The attack order's seed, set as PowerJobsTests.DrawFirst sets it: on seed 0 the
            // hostile's first attack is the take-down.
            typeof(PedScript).GetField("randomSource", Any).SetValue(null, new Random(0));
            object hostile = Spawn(374);

            for (int i = 0; i < 900 && player.Health == 200; i++) host.Tick(1);

            Assert.InRange(PedOf(hostile).Position.DistanceTo(player.Position), 0f, 4f);
            Assert.Same(player, Anchor(hostile));
            // The take-down, not the melee, took the health.
            Assert.True(player.Health < 200);
            Assert.Equal(PedScript.TSpecialAttack.melee_upperTakeDown, Field(Field(hostile, "Agent"), "specialAttack"));
        }

        [Fact]
        public void AnAllyKeepsToThePlayerAndTurnsOnAHostileThatComesNear()
        {
            StartOnRoof();
            object ally = Spawn(362);
            host.Tick(300);
            Assert.InRange(PedOf(ally).Position.DistanceTo(player.Position), 0f, 4f);
            Assert.Null(Anchor(ally));

            Ped hostile = PedOf(Spawn(374));
            for (int i = 0; i < 600 && Anchor(ally) != hostile; i++) host.Tick(1);
            float before = PedOf(ally).Position.DistanceTo(hostile.Position);
            host.Tick(30);

            Assert.Same(hostile, Anchor(ally));
            Assert.True(PedOf(ally).Position.DistanceTo(hostile.Position) < before);
        }

        // Far from the player, its squad sweeps the world for the peds it dislikes or hates,
        // which leaves out itself.
        [Fact]
        public void AStationaryCharacterKeepsItsPlaceAndIsNeverOrderedToFightItself()
        {
            StartOnRoof();
            object guard = Spawn(388);
            Ped ped = PedOf(guard);
            Vector3 place = ped.Position;

            for (int i = 0; i < 120; i++)
            {
                host.Tick(1);
                Assert.NotEqual("FightAgainst #" + ped.Handle, ped.TaskName);
            }
            // It drops to the road below and stays there.
            Assert.Equal(place.X, ped.Position.X);
            Assert.Equal(place.Y, ped.Position.Y);
        }

        // Killed beside the player, the hostile gives no new task and starts no attack; its record
        // stays until the player respawns.
        [Fact]
        public void ADeadCharacterDoesNothingMore()
        {
            StartOnRoof();
            object hostile = Spawn(374);
            for (int i = 0; i < 900 && PedOf(hostile).Position.DistanceTo(player.Position) > 4f; i++) host.Tick(1);
            Ped ped = PedOf(hostile);
            ped.Kill();
            host.Tick(1);
            string task = ped.TaskName;
            object uses = Field(hostile, "attackCounter"), phase = Field(hostile, "mode");

            host.Tick(300);

            Assert.Equal(task, ped.TaskName);
            Assert.Equal(uses, Field(hostile, "attackCounter"));
            Assert.Equal(phase, Field(hostile, "mode"));
            Assert.Contains(hostile, ((IList)typeof(PedScript).GetField("displayRecords", Any).GetValue(null)).Cast<object>());
        }
    }
}
