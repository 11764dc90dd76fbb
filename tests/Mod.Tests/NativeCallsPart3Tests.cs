using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Engine;
using GTA;
using GTA.Math;
using GTA.StandIn;
using Xunit;

namespace Mod.Tests
{
    // The helper layer's members that the first half of src/Combat calls, in the stand-in world.
    public class NativeCallsPart3Tests
    {
        static int Loop(string name) =>
            (int)NativeCalls.StartLoopedParticle(null, "core", name, Vector3.Zero, Vector3.Zero, 1d, 1d, false, -1, null, -1d, -1d, true);

        static int Stops(int handle) => Log.Particles.Count(line => line == "stop fx " + handle);

        [Fact]
        public void TimedEffectsStopOnceWhenTheirTimeIsUpOrTheirOwnerIsGone()
        {
            World.Reset();
            Ped owner = World.CreatePed("a_m_y_hipster_01", new Vector3(0f, 5f, 0f));
            int timed = Loop("a"), owned = Loop("b"), refreshed = Loop("c");
            NativeCalls.StopParticleAfter(timed, null, 1, -1d, -1d, true);
            NativeCalls.StopParticleAfter(owned, owner, 60000, -1d, -1d, true);
            NativeCalls.StopParticleAfter(refreshed, null, 1, -1d, -1d, true);
            NativeCalls.RefreshEffect(refreshed, null, 60000, -1d, -1d, true);
            Thread.Sleep(5);

            NativeCalls.ResetSceneA();
            NativeCalls.ResetSceneA();
            Assert.Equal(1, Stops(timed));
            Assert.Equal(0, Stops(owned));
            Assert.Equal(0, Stops(refreshed));

            owner.Delete();
            NativeCalls.ResetSceneA();
            Assert.Equal(1, Stops(owned));
            NativeCalls.Cleanup();
            Assert.Equal(1, Stops(refreshed));
        }

        [Fact]
        public void ClosestTargetIsTheNearestToTheAimWithinRangeAndInFront()
        {
            World.Reset();
            Vector3 origin = Game.Player.Character.Position;
            Ped onRay = World.CreatePed("a_m_y_hipster_01", new Vector3(0f, 10f, 0f));
            Ped beside = World.CreatePed("a_m_y_hipster_01", new Vector3(0.5f, 5f, 0f));
            World.CreatePed("a_m_y_hipster_01", new Vector3(0f, -5f, 0f));
            World.CreatePed("a_m_y_hipster_01", new Vector3(3f, 8f, 0f));
            Vehicle car = World.CreateVehicle("adder", new Vector3(0f, 20f, 0f));
            var excluded = new List<int>();
            Entity Find(bool peds, bool vehicles) => NativeCalls.FindClosestTarget(null, 1d, peds, vehicles, null, excluded, true, origin, Vector3.WorldNorth, false, true, true, 200d, false, Bone.SKEL_ROOT, true);

            Assert.Same(onRay, Find(true, false));
            Assert.Same(car, Find(false, true));
            excluded.Add(onRay.Handle);
            Assert.Same(beside, Find(true, false));
            // Left out: the player at the origin, the ped behind, the one too far off the ray.
            excluded.Add(beside.Handle);
            Assert.Null(Find(true, false));
        }

        [Fact]
        public void NearbyPedsSortNearestFirstOrLast()
        {
            World.Reset();
            Ped far = World.CreatePed("a_m_y_hipster_01", new Vector3(0f, 30f, 0f));
            Ped near = World.CreatePed("a_m_y_hipster_01", new Vector3(0f, 3f, 0f));
            var peds = new List<Ped> { far, near };
            NativeCalls.SortByDistance(ref peds, Vector3.Zero, true);
            Assert.Equal(new[] { near, far }, peds);
            NativeCalls.SortByDistance(ref peds, Vector3.Zero, false);
            Assert.Equal(new[] { far, near }, peds);
        }

        [Fact]
        public void ThrottleLetsOneCallThroughPerWindow()
        {
            Thread.Sleep(60);
            Assert.False(NativeCalls.IsThrottled(50));
            Assert.True(NativeCalls.IsThrottled(50));
            Thread.Sleep(60);
            Assert.False(NativeCalls.IsThrottled(50));
        }

        [Fact]
        public void HeadingsAndDirectionsAgree()
        {
            World.Reset();
            Vector3 west = NativeCalls.GetVectorFromAngle(90d);
            Assert.Equal(-1f, west.X, 4);
            Assert.Equal(0f, west.Y, 4);
            foreach (double heading in new[] { 0d, 90d, 200d })
            {
                Assert.Equal(heading, NativeCalls.GetHeading(NativeCalls.GetVectorFromAngle(heading)), 3);
            }

            Game.Player.Character.Heading = 30f;
            GameplayCamera.RelativePitch = 10f;
            try
            {
                Vector3 expected = GameplayCamera.Direction, actual = NativeCalls.AdjustVector(Vector3.Zero);
                Assert.Equal(expected.X, actual.X, 4);
                Assert.Equal(expected.Y, actual.Y, 4);
                Assert.Equal(expected.Z, actual.Z, 4);
            }
            finally
            {
                GameplayCamera.RelativePitch = 0f;
            }
        }

        [Fact]
        public void ObstacleCheckReachesItsDistanceAlongTheMotionOrTheFront()
        {
            World.Reset();
            Ped ped = World.CreatePed("a_m_y_hipster_01", new Vector3(0f, 0f, 3f));
            // At rest the check looks ahead along the front, falling it looks along its motion.
            Assert.False(NativeCalls.IsObstructed(ped, 3d, IntersectOptions.Map, 0.5));
            ped.Velocity = new Vector3(0f, 0f, -5f);
            Assert.False(NativeCalls.IsObstructed(ped, 2d, IntersectOptions.Map, 0.5));
            Assert.True(NativeCalls.IsObstructed(ped, 3d, IntersectOptions.Map, 0.5));
        }

        [Fact]
        public void ExplosionsKeepTheirPlaceTypeAndScaleWithOrWithoutOwner()
        {
            World.Reset();
            Ped owner = World.CreatePed("a_m_y_hipster_01", Vector3.Zero);
            var at = new Vector3(1f, 2f, 3f);
            NativeCalls.AddExplosion(at, NativeCalls.TExplosionType.Tanker, 0.5, 0.2, false, true, null);
            NativeCalls.AddExplosion(at, NativeCalls.TExplosionType.Bullet, 0.25, 0d, true, true, owner);

            Assert.Equal(2, Log.Explosions.Count);
            Assert.All(Log.Explosions, e => Assert.Equal(at, e.Position));
            Assert.Equal((int)NativeCalls.TExplosionType.Tanker, Log.Explosions[0].Type);
            Assert.Equal(0.5f, Log.Explosions[0].Scale);
            Assert.Equal((int)NativeCalls.TExplosionType.Bullet, Log.Explosions[1].Type);
            Assert.Equal(0.25f, Log.Explosions[1].Scale);
        }

        [Fact]
        public void TheScriptFolderLiesInTheDataFolder()
        {
            // IniFile and the definitions folder append names to the script folder as it is.
            string scripts = NativeCalls.GetScriptName();
            Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), scripts);
            Assert.StartsWith(NativeCalls.GetDataFolder(), scripts);
            Assert.StartsWith(NativeCalls.eas(), scripts);
        }
    }
}
