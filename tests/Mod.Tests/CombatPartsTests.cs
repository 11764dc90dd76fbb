using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Combat;
using GTA;
using GTA.Math;
using GTA.StandIn;
using Xunit;

namespace Mod.Tests
{
    // The rules of src/Combat's own parts that the jobs rest on, in the stand-in world. The parts
    // are nested private classes of PedScript, so they are reached by name.
    public class CombatPartsTests : IDisposable
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        readonly string dir = Path.Combine(Path.GetTempPath(), "combatparts-" + Guid.NewGuid().ToString("N"));
        readonly PedScript script = new PedScript();

        public CombatPartsTests()
        {
            World.Reset();
            Log.ClearEvents();
            Directory.CreateDirectory(dir);
            // What the script's constructor and start-up give the parts: the lists, the health and
            // relationship group of converted peds, and the definition and binding they use.
            foreach (string list in new[] { "lostHandles", "alertedHandles", "ignoredHandles", "recentHandles" })
            {
                Set(script, list, new List<int>());
            }
            Set(script, "activeTasks", Activator.CreateInstance(Field(typeof(PedScript), "activeTasks").FieldType));
            Set(script, "nearbyPeds", new List<Ped>());
            Set(script, "searchRadius", 200);
            Set(script, "groupIndex", 1);
            Set(null, "randomSource", new Random(1));
            Set(null, "worldState", new SpawnMod.ScriptMain.SpawnEntry(Path.Combine(dir, " 1.ini")));
            Set(null, "blipStyle", new Engine.NativeCalls.ActionBinding(""));
        }

        public void Dispose()
        {
            Set(null, "worldState", null);
            Set(null, "blipStyle", null);
            Set(null, "randomSource", null);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        static FieldInfo Field(Type type, string name) =>
            type.GetField(name, Any) ?? (type.BaseType != null ? Field(type.BaseType, name) : null);

        static object Get(object o, string name) => Field(o?.GetType() ?? typeof(PedScript), name).GetValue(o);

        static void Set(object o, string name, object value) => Field(o?.GetType() ?? typeof(PedScript), name).SetValue(o, value);

        static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);

        static Ped NewPed(Vector3 at) => World.CreatePed(new Model("a_m_y_test"), at);

        // A ped taken over as the script does it (UpdatePedBehavior): its animator, whose Context
        // is the ped's PedState.
        object Convert(Ped ped)
        {
            Call(script, "UpdatePedBehavior", null, ped, false);
            return ((System.Collections.IList)Get(script, "activeTasks")).Cast<object>().Last();
        }

        [Fact]
        public void DashTrackerClosesInThenHoldsItsAttackerAtTheApproachPoint()
        {
            Ped attacker = NewPed(new Vector3(0f, 0f, 0f)), victim = NewPed(new Vector3(0f, 1.5f, 0f));
            object dash = Get(Get(Convert(attacker), "Context"), "FourthPart");
            Set(dash, "Target", victim);
            Set(dash, "PainLevel", (byte)1);

            // Within 2 units the approach ends and the windup begins.
            Call(dash, "UpdateAim");
            Assert.Equal((byte)2, Get(dash, "PainLevel"));

            // The attacker is pulled to the point 1 unit before the victim at ten times the gap.
            Call(dash, "UpdateAim");
            Assert.Equal(0f, attacker.Velocity.X, 3);
            Assert.Equal(5f, attacker.Velocity.Y, 3);

            // A dead attacker drops the punch.
            attacker.Health = 0;
            Call(dash, "UpdateAim");
            Assert.Equal((byte)0, Get(dash, "PainLevel"));
        }

        [Fact]
        public void GroundPunchExplodesAtTheHandAndThrowsWhatIsInItsRadius()
        {
            Ped puncher = NewPed(new Vector3(0f, 0f, 0f)), near = NewPed(new Vector3(3f, 0f, 0f)), far = NewPed(new Vector3(9f, 0f, 0f));
            object punch = Get(Get(Convert(puncher), "Context"), "PunchField");
            Entity none = null;
            object[] args = { none, default(Vector3), true };
            Call(punch, "ResolveTarget", args);
            Assert.Equal((byte)1, Get(punch, "PainLevel"));
            // A positive MinimumRange sets the size: radius 7 × 1, force 25 × 1.
            Set(punch, "MinimumRange", 1d);

            Call(punch, "ApplyBlastEffects");

            Vector3 hand = puncher.GetBoneCoord(Bone.SKEL_R_Hand);
            Log.Explosion blast = Assert.Single(Log.Explosions);
            Assert.Equal(hand.X, blast.Position.X, 3);
            Assert.Equal(0.25f, blast.Position.Z, 3);
            Assert.True(near.IsRagdoll);
            // Pushed away by 10 and then by the impulse of 25, along its direction from the puncher.
            Assert.Equal(35f, near.Velocity.X, 2);
            Assert.Equal(3.5f, near.Velocity.Z, 2);
            Assert.False(far.IsRagdoll);
            Assert.Equal(Vector3.Zero, far.Velocity);
        }

        [Fact]
        public void ThrownWeaponBlastSparesThePlayersAllies()
        {
            Ped ally = NewPed(new Vector3(0.5f, 10f, 0f)), stranger = NewPed(new Vector3(-0.5f, 10f, 0f));
            object allyState = Get(Convert(ally), "Context");
            // An ally as CreatePedRecord keeps it.
            ((System.Collections.IList)Get(null, "footPeds")).Add(allyState);
            try
            {
                object tracker = Activator.CreateInstance(typeof(PedScript).GetNestedType("AimTracker", BindingFlags.NonPublic), Game.Player.Character, true);
                Call(tracker, "ProcessBlast", new Vector3(0f, 10f, 0f), false, false);

                Assert.Equal(200, ally.Health);
                Assert.False(stranger.IsAlive);
            }
            finally
            {
                ((System.Collections.IList)Get(null, "footPeds")).Remove(allyState);
            }
        }

        [Fact]
        public void ConvertedPedsHuntTheNearestFreePedInReach()
        {
            Ped first = NewPed(new Vector3(0f, -20f, 0f)), second = NewPed(new Vector3(2f, -20f, 0f));
            Ped closest = NewPed(new Vector3(0f, -30f, 0f)), next = NewPed(new Vector3(0f, -33f, 0f)), beyond = NewPed(new Vector3(0f, -40f, 0f));
            // The nearby list as UpdatePedestrians leaves it: sorted by distance.
            ((List<Ped>)Get(script, "nearbyPeds")).AddRange(new[] { closest, next, beyond });
            object hunter = Convert(first), other = Convert(second);

            // Off screen the start-up ends at once; the hunt starts a second later.
            Call(hunter, "ProcessPeds");
            Call(other, "ProcessPeds");
            Thread.Sleep(1100);
            Call(hunter, "ProcessPeds");
            Call(other, "ProcessPeds");

            // The first takes and claims the closest; the second passes over the claimed one.
            Assert.Same(closest, Get(hunter, "Target2"));
            Assert.Same(next, Get(other, "Target2"));
            Assert.Contains(closest.Handle, (List<int>)Get(script, "recentHandles"));
        }
    }
}
