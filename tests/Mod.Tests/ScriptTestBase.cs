using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Combat;
using Engine;
using GTA;
using GTA.Math;
using Localization;
using Runner;

namespace Mod.Tests
{
    // A fresh temp folder as the current one (the mod writes some files there) and a new world;
    // both are put back afterwards.
    public abstract class FolderTestBase : IDisposable
    {
        protected readonly string dir;
        readonly string cwd = Environment.CurrentDirectory;

        protected FolderTestBase()
        {
            dir = Path.Combine(Path.GetTempPath(), GetType().Name + "-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            World.Reset();
        }

        public virtual void Dispose()
        {
            Environment.CurrentDirectory = cwd;
            World.Reset();
            Directory.Delete(dir, true);
        }

        protected static Ped NewPed(float x, float y, bool dead = false)
        {
            Ped ped = World.CreatePed(new Model("a_m_y_skater_01"), new Vector3(x, y, 0f));
            if (dead) ped.Kill();
            return ped;
        }
    }

    // The script as the host starts it: the runner's Host creates it and raises its ticks, in a
    // fresh folder as the current one. The mod's own settings go to the shared settings file
    // (NativeCalls.dtp) in that folder; the mod's folder beside its assembly (the definitions a
    // test puts there, the settings file of the mod's own definition) goes afterwards.
    public abstract class ScriptTestBase : FolderTestBase
    {
        protected const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        protected readonly string definitions = NativeCalls.GetScriptName() + HashLookup.GetString(716);
        protected readonly StringWriter output = new StringWriter();
        readonly int startTicks;
        protected Host host;

        // startTicks: the frames Start ticks after loading the script.
        protected ScriptTestBase(int startTicks = 30)
        {
            this.startTicks = startTicks;
            NativeCalls.dtp = dir + "settings.ini";
        }

        public override void Dispose()
        {
            NativeCalls.dtp = "";
            base.Dispose();
            if (Directory.Exists(NativeCalls.GetScriptName())) Directory.Delete(NativeCalls.GetScriptName(), true);
        }

        // A new Host loads the script and ticks it through its start-up.
        protected PedScript Start()
        {
            host = new Host(output);
            host.Load(typeof(PedScript).Assembly.Location);
            host.Tick(startTicks);
            return (PedScript)host.Scripts[0];
        }

        // A field of the object, private or static, of its class or a base class.
        protected static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, Any);
                if (field != null) return field.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        // A field of the running script.
        protected object Field(string name) => Field(host.Scripts[0], name);

        protected void Press(Keys key)
        {
            host.Hold(key);
            host.Tick(1);
            host.Release(key);
        }

        // Ctrl with the key, held for the given frames.
        protected void Ctrl(Keys key, int frames = 1)
        {
            host.Hold(Keys.ControlKey);
            host.Hold(key);
            host.Tick(frames);
            host.Release(key);
            host.Release(Keys.ControlKey);
        }

        // Ctrl with the key the powers are registered on (INPUT_MULTIPLAYER_INFO).
        protected void PressPowersKey() => Ctrl(Keys.Z, 2);
    }
}
