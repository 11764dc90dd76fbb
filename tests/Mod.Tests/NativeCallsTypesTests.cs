using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Combat;
using Engine;
using GTA;
using GTA.Math;
using GTA.StandIn;
using IniFiles;
using Xunit;

namespace Mod.Tests
{
    // The nested types of Engine.NativeCalls, through the helpers the script calls them by where
    // it has them.
    public class NativeCallsTypesTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "nctypes-" + Guid.NewGuid().ToString("N"));
        readonly string file;

        public NativeCallsTypesTests()
        {
            Directory.CreateDirectory(dir);
            file = Path.Combine(dir, "settings.ini");
            World.Reset();
        }

        public void Dispose()
        {
            World.Reset();
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        static NativeCalls.ActionBinding.AttackEntry Attack(int id, Keys key, bool enabled) =>
            new NativeCalls.ActionBinding.AttackEntry { hfd = id, hfn = key, IsEnabled = enabled };

        // A binding with the attacks 207 and 210 (F5, on) and 9 (no key, off).
        static NativeCalls.ActionBinding Binding(string name = " 64242")
        {
            var template = new NativeCalls.ActionBinding(name);
            template.hag = new List<NativeCalls.ActionBinding.AttackGroup>
            {
                new NativeCalls.ActionBinding.AttackGroup { hgz = new List<NativeCalls.ActionBinding.AttackEntry> { Attack(207, Keys.F5, true), Attack(210, Keys.F5, true) } },
                new NativeCalls.ActionBinding.AttackGroup { hgz = new List<NativeCalls.ActionBinding.AttackEntry> { Attack(9, Keys.None, false) } },
            };
            var binding = new NativeCalls.ActionBinding(name);
            binding.hby(template);
            return binding;
        }

        [Fact]
        public void AnActionBindingSavedToASettingsFileLoadsBackTheSame()
        {
            var saved = Binding();
            saved.GetBinding(207).hfn = Keys.NumPad7;
            saved.GetBinding(210).IsEnabled = false;
            saved.GetBinding(9).hfn = Keys.G;
            saved.GetBinding(9).IsEnabled = true;
            saved.Save(new IniFile(file));

            var loaded = Binding();
            PedScript.BindHandler(loaded, new IniFile(file));
            foreach (int id in new[] { 207, 210, 9 })
            {
                Assert.Equal(saved.GetBinding(id).hfn, loaded.GetBinding(id).hfn);
                Assert.Equal(saved.GetBinding(id).IsEnabled, loaded.GetBinding(id).IsEnabled);
            }
            // Another name keeps its own keys.
            var other = Binding(" 65000");
            other.Load(new IniFile(file));
            Assert.Equal(Keys.F5, other.GetBinding(207).hfn);
        }

        [Fact]
        public void ActionBindingAnswersByAttackIdAndChoosesTheFirstUsableOne()
        {
            var binding = Binding();
            Assert.True(binding.hcb(207));
            Assert.False(binding.hcb(9));
            Assert.False(binding.hcb(100));
            Assert.Null(binding.GetBinding(100));

            Assert.Equal(0, binding.hcg().hfd);
            binding.GetBinding(207).IsEnabled = false;
            binding.Start();
            Assert.Equal(210, binding.hcg().hfd);

            // The copies of a template are the binding's own; no template keeps what it has.
            var copy = new NativeCalls.ActionBinding(" 64242");
            copy.hby(binding);
            copy.GetBinding(210).hfn = Keys.H;
            Assert.Equal(Keys.F5, binding.GetBinding(210).hfn);
            copy.hby(null);
            Assert.Equal(Keys.H, copy.GetBinding(210).hfn);
        }

        [Fact]
        public void AKeyMapRegistrationKeepsItsKeyAndReportsItPressedOnce()
        {
            File.WriteAllText(file, "[ 732]\r\n 764=F7\r\n");
            var map = new NativeCalls.KeyMap(Localization.HashLookup.GetString(732));
            object entry = map.Register(" 764", NativeCalls.controls.INPUT_MULTIPLAYER_INFO, NativeCalls.controllerControls.None, new IniFile(file), "", false, false);
            Assert.False((bool)PedScript.GetBwValue(entry));

            PedScript.SetKeyState(map, Keys.F6);
            Assert.False((bool)PedScript.GetBwValue(entry));
            PedScript.SetKeyState(map, Keys.F7);
            Assert.True((bool)PedScript.GetBwValue(entry));
            Assert.False((bool)PedScript.GetBwValue(entry));

            // The game control counts too, once for each press.
            Keyboard.Hold(Keys.Z);
            Assert.True((bool)PedScript.GetBwValue(entry));
            World.StepFrame(1f / 60f);
            Assert.False((bool)PedScript.GetBwValue(entry));

            // A missing key is written as none: then only the control counts.
            var fresh = map.Register(" 800", NativeCalls.controls.INPUT_JUMP, NativeCalls.controllerControls.None, new IniFile(file), "", false, false);
            Assert.Contains(" 800=None", File.ReadAllText(file));
            PedScript.SetKeyState(map, Keys.None);
            Assert.False(fresh.GetValue());
        }

        [Fact]
        public void AnEntityHandleMakesItsEntityOnceAndStartsAgainAfterReset()
        {
            var handle = new NativeCalls.EntityHandle("prop_bin_01a", (NativeCalls.EntityHandle.TEntType)1, new Vector3(1, 2, 0), default(Vector3), false, 50, null, VehicleSeat.Driver);
            var prop = Assert.IsType<Prop>(handle.Entity);
            Assert.Same(prop, handle.htt);
            Assert.Equal(NativeCalls.EntityHandle.TStatus.Success, handle.Status);

            handle.Reset();
            Assert.False(prop.Exists());
            Assert.NotSame(prop, handle.Value);

            var kept = (Entity)handle.Value;
            handle.Release();
            Assert.True(kept.Exists());
            Assert.Null(handle.Entity);

            var bad = new NativeCalls.EntityHandle("", NativeCalls.EntityHandle.TEntType.Peds, default(Vector3), default(Vector3), false, 50, null, VehicleSeat.Driver);
            Assert.Null(bad.Entity);
            Assert.Equal(NativeCalls.EntityHandle.TStatus.Failed, bad.Status);
        }

        [Fact]
        public void APedAssignerPlaysItsAnimationUntilStopped()
        {
            var ped = World.CreatePed("a_m_y_skater_01", Vector3.Zero);
            var anim = new NativeCalls.PedAssigner(ped, "dict", "name", NativeCalls.animFlags.unk2_air, 1d, 0d, "", 1d, 0.001);
            Assert.False(anim.IsPlaying(ped));
            Assert.True(anim.fzp(ped));
            Assert.True(anim.IsPlaying(ped));
            Assert.False(anim.IsFinished(ped, 1d));
            anim.Stop(ped, 1d);
            Assert.False(anim.IsPlaying(ped));
            Assert.True(anim.IsFinished(ped, 1d));
        }

        [Fact]
        public void AnEffectRequestThrowsAPedLimp()
        {
            var ped = World.CreatePed("a_m_y_skater_01", Vector3.Zero);
            new NativeCalls.EffectRequest(ped, new Vector3(0, 5, 2), 500, Bone.SKEL_ROOT, "");
            Assert.True(ped.IsRagdoll);
            Assert.Equal(new Vector3(0, 5, 2), ped.Velocity);
        }

        [Fact]
        public void TheEffectHostHoldsAPedOnTheTrainUntilTheTrainIsGone()
        {
            var train = World.CreateVehicle("freight", Vector3.Zero);
            var ped = World.CreatePed("a_m_y_skater_01", new Vector3(0, 3, 1));
            var host = new NativeCalls.EffectHost();
            host.Apply(ped, ped, false, false);
            Assert.Empty(host.TrackedHandles);
            host.Apply(train, ped, false, false);
            host.Run();
            Assert.True(ped.IsAttachedTo(train));
            train.Delete();
            host.Run();
            Assert.False(ped.IsAttached());
            Assert.Empty(host.TrackedHandles);
        }

        [Fact]
        public void TheKeyboardHandlerAsksAKeyForEachAttackThenFollowsTheChosenOne()
        {
            var binding = Binding();
            var keys = new NativeCalls.KeyboardHandler();
            keys.AttachHandler(new IniFile(file), binding);
            Assert.True(keys.HandleKeyUp(new KeyEventArgs(Keys.J)));
            Assert.True(keys.HandleIdle());
            keys.HandleKeyUp(new KeyEventArgs(Keys.Escape));
            keys.HandleKeyUp(new KeyEventArgs(Keys.L));
            Assert.False(keys.HandleIdle());
            Assert.False(keys.HandleKeyUp(new KeyEventArgs(Keys.M)));
            Assert.Equal(Keys.J, binding.GetBinding(207).hfn);
            Assert.Equal(Keys.None, binding.GetBinding(210).hfn);
            Assert.Contains("\n9=L", File.ReadAllText(file));

            binding.Start();
            Keyboard.Hold(Keys.J);
            keys.Process();
            Assert.True(keys.IsPressed());
            Keyboard.Release(Keys.J);
            keys.Process();
            Assert.False(keys.IsPressed());
        }

        [Fact]
        public void TheOverlaySwitchesTheChosenAttackAndSavesIt()
        {
            var binding = Binding();
            var overlay = new NativeCalls.OverlayHandler();
            Assert.False(overlay.HandleKeyDown(new KeyEventArgs(Keys.Return)));
            overlay.SetHandler(new IniFile(file), binding);
            overlay.HandleKeyDown(new KeyEventArgs(Keys.Up));
            Assert.True(overlay.HandleKeyDown(new KeyEventArgs(Keys.Return)));
            Assert.True(binding.hcb(9));
            Assert.Contains("\n9Enabled=True", File.ReadAllText(file));
            overlay.HandleKeyDown(new KeyEventArgs(Keys.Escape));
            Assert.False(overlay.IsOpen());
        }
    }
}
