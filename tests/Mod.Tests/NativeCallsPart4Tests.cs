using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Engine;
using GTA;
using GTA.Math;
using GTA.StandIn;
using Localization;
using Xunit;

namespace Mod.Tests
{
    // The rules the members of NativeCalls part 4 hold for the rest of src/Combat, in the stand-in world.
    public class NativeCallsPart4Tests
    {
        static readonly string Dict = HashLookup.Get(8462), Clip = HashLookup.Get(47680), Fx = HashLookup.Get(71162), Asset = HashLookup.Get(45392);

        public NativeCallsPart4Tests() { World.Reset(); }

        static Ped NewPed(Vector3 at) => World.CreatePed(new Model("a_m_y_test"), at);

        [Fact]
        public void GroundProbesSeeTheGroundOrWhatLiesBelowWithinTheirReach()
        {
            Ped standing = NewPed(new Vector3(0f, 0f, 0f)), flying = NewPed(new Vector3(10f, 0f, 5f));
            World.CreateProp(new Model("prop_test"), new Vector3(10f, 0f, 4f), false, false);

            Assert.True(NativeCalls.ProbeGround(standing, 1d, IntersectOptions.Everything, 0.5));
            Assert.False(NativeCalls.ProbeGround(flying, 0.2, IntersectOptions.Everything, 0.1));
            // The prop under the flying ped counts for every kind of hit, not for the map alone.
            Assert.True(NativeCalls.CheckClearance(flying, 1d, IntersectOptions.Everything, 0.5));
            Assert.False(NativeCalls.IsTouchingSurface(flying, 1d, IntersectOptions.Map, 0.5));
            Assert.Equal(new Vector3(3f, 4f, 0f), NativeCalls.ProjectToGround(new Vector3(3f, 4f, 7f)));
        }

        [Fact]
        public void ClipChecksAreTrueWhilePlayingAndBeforeThePhase()
        {
            Ped ped = NewPed(Vector3.Zero);
            NativeCalls.PlayEntityAnim(ped, Dict, Clip, 8d, NativeCalls.animFlags.unk2_air, false, 1d, 0.3, true);

            Assert.True(NativeCalls.IsAnimPlaying(ped, Dict, Clip, 1d));
            Assert.True(NativeCalls.IsAnimPlaying(ped, Dict, Clip, 0.5));
            Assert.False(NativeCalls.IsAnimPlaying(ped, Dict, Clip, 0.2));
            Assert.True(NativeCalls.IsAnimTimeAbove(ped, Dict, Clip, 0.2));
            Assert.False(NativeCalls.IsAnimTimeAbove(ped, Dict, Clip, 0.5));
            Assert.False(NativeCalls.IsAnimPlaying(ped, Dict, Fx, 1d));

            NativeCalls.SetAnimTime(ped, Dict, Clip, 0.6);
            Assert.False(NativeCalls.IsAnimPlaying(ped, Dict, Clip, 0.5));
            NativeCalls.StopEntityAnim(ped, Dict, Clip, 1d);
            Assert.False(NativeCalls.IsAnimPlaying(ped, Dict, Clip, 1d));
        }

        [Fact]
        public void RagdollLastsItsTimeAndDamageTakesArmourFirstWhenAsked()
        {
            Ped a = NewPed(Vector3.Zero), b = NewPed(Vector3.Zero), c = NewPed(Vector3.Zero);
            NativeCalls.SetRagdoll(a, 1000, 1000, NativeCalls.TRagdollType.arms_windMill, true, true, false);
            // An attack keeps its own ped from ragdolling for a time.
            NativeCalls.een(b, 2d);
            NativeCalls.SetRagdoll(b, 1000, 1000, NativeCalls.TRagdollType.arms_windMill, true, true, false);
            Assert.Equal(1000, a.RagdollTimeLeft);
            Assert.False(b.IsRagdoll);

            b.Armor = c.Armor = 50;
            NativeCalls.DamagePed(b, 80, null, true);
            NativeCalls.DamagePed(c, 80, null, false);
            Assert.Equal(new[] { 0, 170 }, new[] { b.Armor, b.Health });
            Assert.Equal(new[] { 50, 120 }, new[] { c.Armor, c.Health });
        }

        [Fact]
        public void DecalsAreLaidAndLoopedEffectsStopWhenDueOrWhenTheirEntityGoes()
        {
            NativeCalls.AddDecal(new Vector3(1f, 2f, 0f), NativeCalls.TDecalTypes.bang_glass, 2d, 2d, 20d, 1d, 0.1, 0.1, 0.1);
            Assert.Equal("decal " + (int)NativeCalls.TDecalTypes.bang_glass + " at (1.00, 2.00, 0.00)", Log.Decals.Single());

            Ped ped = NewPed(Vector3.Zero), gone = NewPed(Vector3.Zero);
            int due = (int)NativeCalls.StartLoopedEntityEffect(ped, Fx, Asset, Vector3.Zero, Vector3.Zero, 1d, 1d, false, -1, null, -1d, -1d, true);
            int held = (int)NativeCalls.StartLoopedBoneEffect(gone, 24817, Fx, Asset, Vector3.Zero, Vector3.Zero, 1d, 1d, 60000, gone, -1d, -1d, true);
            NativeCalls.StopEffectLater(due, ped, 30, -1d, -1d, false);
            NativeCalls.IsAnimPlaying(ped, Dict, Clip, 1d);
            Assert.DoesNotContain("stop fx " + due, Log.Particles);

            Thread.Sleep(60);
            gone.Delete();
            NativeCalls.IsAnimPlaying(ped, Dict, Clip, 1d);
            Assert.Contains("stop fx " + due, Log.Particles);
            Assert.Contains("stop fx " + held, Log.Particles);
        }

        // Whichever part starts a looped effect, it is the last one that both readers see until the
        // script's next frame, and its stop is kept where the script's per-frame update finds it.
        [Fact]
        public void ALoopedEffectOfAnyPartIsTheLastOneAndStopsInTheFrameUpdate()
        {
            Ped ped = NewPed(Vector3.Zero);
            int bone = (int)NativeCalls.egc(ped, 31086, Asset, Fx, Vector3.Zero, Vector3.Zero, 1d, 1d, 1, ped, -1d, -1d, true);
            Assert.Equal(bone, NativeCalls.eqh());
            int entity = (int)NativeCalls.StartLoopedEntityEffect(ped, Fx, Asset, Vector3.Zero, Vector3.Zero, 1d, 1d, false, -1, null, -1d, -1d, true);
            Assert.Equal(entity, NativeCalls.GetLastEffect());
            int particle = (int)NativeCalls.StartLoopedParticle(ped, Fx, Asset, Vector3.Zero, Vector3.Zero, 1d, 1d, false, -1, null, -1d, -1d, true);
            Assert.Equal(particle, NativeCalls.eqh());

            Thread.Sleep(5);
            NativeCalls.ResetSceneA();
            NativeCalls.ResetSceneC();
            Assert.Contains("stop fx " + bone, Log.Particles);
            Assert.Equal(-1, NativeCalls.eqh());
        }

        [Fact]
        public void EntityChecksTellKindsAndIdentity()
        {
            Ped ped = NewPed(Vector3.Zero), dead = NewPed(Vector3.Zero);
            Vehicle car = World.CreateVehicle(new Model("car_test"), new Vector3(5f, 0f, 0f));
            Prop prop = World.CreateProp(new Model("prop_test"), Vector3.Zero, true, false);
            dead.Kill();

            Assert.Equal(new[] { true, false, false }, new[] { NativeCalls.IsInjured(ped), NativeCalls.IsInjured(car), NativeCalls.IsInjured(null) });
            Assert.True(NativeCalls.IsStateEnabled(car) && NativeCalls.IsActiveState(prop) && !NativeCalls.IsActiveState(car));
            Assert.False(NativeCalls.IsPedAvailable(dead));
            Assert.True(NativeCalls.IsSameEntity(ped, ped.Handle) && !NativeCalls.IsSameEntity(null, null));
            prop.Delete();
            Assert.False(NativeCalls.IsValidEntity(prop));
        }

        [Fact]
        public void HeadingsDirectionsAndRotationsConvertBothWays()
        {
            Vector3 west = NativeCalls.DirectionFromHeading(90d);
            Assert.True((west - new Vector3(-1f, 0f, 0f)).Length() < 1e-5f);
            Assert.Equal(90d, NativeCalls.MeasureVector(west), 3);
            Vector3 dir = Vector3.Normalize(new Vector3(1f, 2f, 2f));
            Assert.True((NativeCalls.RotationToDirection(NativeCalls.DirectionToRotation(dir, 0d)) - dir).Length() < 1e-5f);
            Assert.Equal(-20d, NativeCalls.GetAngleDifference(350d, 10d), 6);
            Assert.Equal(20d, NativeCalls.GetAngleDifference(10d, 350d), 6);
        }

        [Fact]
        public void ImpactsShakeTheCameraOnlyWithinReach()
        {
            Assert.False(NativeCalls.TriggerImpact(2, 1d, GameplayCamera.Position + new Vector3(200f, 0f, 0f)));
            Assert.False(GameplayCamera.IsShaking);
            Assert.True(NativeCalls.TriggerImpact(2, 1d, GameplayCamera.Position + new Vector3(10f, 0f, 0f)));
            Assert.Equal(0.8f, GameplayCamera.ShakeAmplitude, 3);
        }

        [Fact]
        public void DamagedVehicleGivesItsOccupants()
        {
            Vehicle car = World.CreateVehicle(new Model("car_test"), Vector3.Zero);
            Ped driver = NewPed(Vector3.Zero);
            driver.SetIntoVehicle(car, VehicleSeat.Driver);

            var occupants = (List<Ped>)NativeCalls.eqq(car, new Vector3(1f, 0f, 0f), 200d, 200d, 0d, 1d, 0.2, true, true);
            Assert.Equal(new[] { driver }, occupants);
            Assert.Equal(800f, car.BodyHealth);
        }

        [Fact]
        public void AMissingSoundFileStaysSilent()
        {
            string missing = Path.Combine(Path.GetTempPath(), HashLookup.Get(47470));
            var sound = (NativeCalls.Thruster)NativeCalls.CreateThruster(missing, NewPed(Vector3.Zero), true, 1d, 65d, false, false, 0d);
            Assert.False(sound.Update());
            sound.Stop(true, 250);
        }
    }
}
