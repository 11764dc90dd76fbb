using System;
using System.Collections;
using System.IO;
using Combat;
using GTA;
using GTA.Math;
using Localization;
using Xunit;

namespace Mod.Tests
{
    // Spawned characters as the host runs the script (ScriptTestBase): each tick runs their step
    // (AvoidanceState.Update). The activation check stops every spawn in a run, so a character is
    // made as CreatePedRecord makes it past the check: created from the definition with the squad
    // and the binding, then linked as its variant is. The stand-in's ground is a plane at Z 0, the
    // sea's height, where ApplyAvoidance keeps a character 10 above its target, so the player
    // stands on a roof 5 up.
    public class SpawnedCharacterTests : ScriptTestBase
    {
        Ped player;

        public SpawnedCharacterTests()
        {
            Directory.CreateDirectory(definitions);
            File.WriteAllText(Path.Combine(definitions, HashLookup.GetString(472)), "[Spawn]\r\nName=First\r\nModel=a_m_y_hipster_01\r\n");
        }

        // The lists are the script's static ones: this test's characters leave them.
        public override void Dispose()
        {
            foreach (string list in new[] { "displayRecords", "trackedEntitiesBackup", "footPeds" })
            {
                ((IList)typeof(PedScript).GetField(list, Any).GetValue(null)).Clear();
            }
            base.Dispose();
        }

        void StartOnRoof()
        {
            Start();
            player = Game.Player.Character;
            player.Position = new Vector3(0f, 0f, 5f);
            player.FreezePosition = true;
        }

        static void Set(object o, string name, object value) => o.GetType().GetField(name, Any).SetValue(o, value);

        // The variants of CreatePedRecord: hostile ahead, stationary on the road, else an ally.
        object Spawn(Vector3 position, bool ahead = false, bool onRoad = false)
        {
            var squad = (App.MediaPlayer.Squad)Field("pedFactory");
            object[] args = { ((SpawnMod.ScriptMain)Field("fileIndex")).Entries[0], squad, Field("blipStyle"), position };
            object state = Activator.CreateInstance(typeof(PedScript).GetNestedType("AvoidanceState", Any), Any, null, args, null);
            object agent = Field(state, "Agent");
            Ped ped = (Ped)Field(agent, "Target");
            if (ahead)
            {
                Set(state, "TargetPed", player);
                Set(agent, "IsHostile", true);
                ((IList)Field("trackedEntitiesBackup")).Add(agent);
                Set(agent, "Filter", squad.TrackVehicle(ped));
            }
            else if (onRoad)
            {
                Set(agent, "IsStationary", true);
                ((IList)Field("trackedEntitiesBackup")).Add(agent);
                Set(agent, "Filter", squad.TrackObject(ped));
            }
            else
            {
                Set(state, "GroupLeader", player);
                typeof(PedScript).GetMethod("AddEntity", Any).Invoke(null, new object[] { agent, player });
                Set(agent, "IsDisabled", true);
                ((IList)Field("footPeds")).Add(agent);
                Set(agent, "Filter", squad.TrackPed(ped));
            }
            return state;
        }

        static Ped PedOf(object state) => (Ped)Field(Field(state, "Agent"), "Target");

        static object Anchor(object state) => Field(Field(state, "Agent"), "DefaultAnchor");

        [Fact]
        public void AHostileCharacterFliesToThePlayerAndStartsAnAttackOnHim()
        {
            StartOnRoof();
            object hostile = Spawn(new Vector3(0f, 20f, 10f), ahead: true);

            host.Tick(300);

            Assert.InRange(PedOf(hostile).Position.DistanceTo(player.Position), 0f, 4f);
            Assert.Same(player, Anchor(hostile));
            // An attack's phase 2 began (UpdatePhase stamps its start).
            Assert.NotEqual(default(DateTime), Field(hostile, "lastTauntTime"));
        }

        [Fact]
        public void AnAllyKeepsToThePlayerAndTurnsOnAHostileThatComesNear()
        {
            StartOnRoof();
            object ally = Spawn(new Vector3(15f, 0f, 10f));
            host.Tick(240);
            Assert.InRange(PedOf(ally).Position.DistanceTo(player.Position), 0f, 4f);
            Assert.Null(Anchor(ally));

            Ped hostile = PedOf(Spawn(new Vector3(0f, 20f, 10f), ahead: true));
            float before = PedOf(ally).Position.DistanceTo(hostile.Position);
            host.Tick(60);

            Assert.Same(hostile, Anchor(ally));
            Assert.Equal("FightAgainst #" + hostile.Handle, PedOf(ally).TaskName);
            Assert.True(PedOf(ally).Position.DistanceTo(hostile.Position) < before - 2f);
        }

        [Fact]
        public void AStationaryCharacterTakesItsTargetButKeepsItsPlace()
        {
            StartOnRoof();
            object guard = Spawn(new Vector3(10f, 20f, 0f), onRoad: true);

            host.Tick(120);

            Assert.Same(player, Anchor(guard));
            Assert.Equal(new Vector3(10f, 20f, 0f), PedOf(guard).Position);
        }
    }
}
