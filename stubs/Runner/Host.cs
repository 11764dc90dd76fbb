// The script host's part, for Program and for tests that run a mod in-process: creates every
// script class of a mod assembly and raises their Tick and key events frame by frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GTA;
using GTA.StandIn;

namespace Runner
{
    public class Host
    {
        public const float FrameSeconds = 1f / 60f;
        public readonly List<Script> Scripts = new List<Script>();
        readonly TextWriter output;
        readonly Dictionary<string, int> tickErrors = new Dictionary<string, int>();

        /// <summary>What goes wrong (load errors, exceptions in scripts) is written to output.</summary>
        public Host(TextWriter output) { this.output = output; }

        public bool Load(string path)
        {
            string dir = Path.GetDirectoryName(path);
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                var name = new AssemblyName(e.Name).Name;
                if (name == typeof(Game).Assembly.GetName().Name) return typeof(Game).Assembly;
                var file = Path.Combine(dir, name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            Assembly asm;
            try { asm = Assembly.LoadFrom(path); }
            catch (Exception e) { output.WriteLine("cannot load " + path + ": " + e.Message); return false; }

            Type[] types;
            try { types = asm.GetTypes(); }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
                foreach (var le in e.LoaderExceptions.Take(5)) output.WriteLine("load error: " + le?.Message);
            }
            foreach (var t in types.Where(t => t.IsClass && !t.IsAbstract && typeof(Script).IsAssignableFrom(t)).OrderBy(t => t.FullName))
            {
                if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    output.WriteLine("no parameterless constructor: " + t.FullName);
                    continue;
                }
                try { Scripts.Add((Script)Activator.CreateInstance(t, true)); }
                catch (Exception e) { output.WriteLine("exception in constructor of " + t.FullName + ": " + Describe(e)); }
            }
            output.WriteLine("scripts: " + (Scripts.Count == 0 ? "none" : string.Join(", ", Scripts.Select(s => s.GetType().FullName))));
            return true;
        }

        // ---- keys ----
        public void Hold(Keys key)
        {
            Keyboard.Hold(key);
            var e = new KeyEventArgs(key | Keyboard.Modifiers);
            foreach (var s in Scripts) Guard(s, "KeyDown", () => s.RaiseKeyDown(e));
        }

        public void Release(Keys key)
        {
            Keyboard.Release(key);
            var e = new KeyEventArgs(key | Keyboard.Modifiers);
            foreach (var s in Scripts) Guard(s, "KeyUp", () => s.RaiseKeyUp(e));
        }

        // ---- frames ----
        public void Tick(int frames)
        {
            tickErrors.Clear();
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; i < frames; i++)
            {
                Frame.Clear();
                foreach (var s in Scripts)
                {
                    int now = Game.GameTime;
                    if (s.LastTickTime >= 0 && s.Interval > 0 && now - s.LastTickTime < s.Interval) continue;
                    s.LastTickTime = now;
                    try { s.RaiseTick(); }
                    catch (Exception e)
                    {
                        string key = "exception in Tick (" + s.GetType().FullName + "): " + Describe(e);
                        tickErrors.TryGetValue(key, out int n);
                        tickErrors[key] = n + 1;
                    }
                }
                World.StepFrame(FrameSeconds);
                int due = (int)((i + 1) * FrameSeconds * 1000) - (int)clock.ElapsedMilliseconds;
                if (due > 0) Thread.Sleep(due);
            }
            foreach (var kv in tickErrors) output.WriteLine(kv.Key + (kv.Value > 1 ? " [x" + kv.Value + "]" : ""));
        }

        void Guard(Script s, string what, Action a)
        {
            try { a(); }
            catch (Exception e) { output.WriteLine("exception in " + what + " (" + s.GetType().FullName + "): " + Describe(e)); }
        }

        static string Describe(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string at = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
            return e.GetType().FullName + ": " + e.Message + (at != null ? " (" + at + ")" : "");
        }
    }
}
