// Host runner for the stand-in of the game's script API (not the real script host): loads a mod
// assembly, has Host create its scripts, then reads commands from stdin, has Host do the host's part
// (ticks, key events, world steps) and prints what happens. Usage: mono Runner.exe path/to/Mod.dll < cmds
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.StandIn;
using StandIn.ActivationServer;

namespace Runner
{
    static class Program
    {
        static readonly Host host = new Host(Console.Out);
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static int notificationsShown;
        static string modFolder;

        static int Main(string[] args)
        {
            Thread.CurrentThread.CurrentCulture = Inv;
            if (args.Length < 1) { Console.WriteLine("usage: Runner.exe <mod assembly> < commands"); return 2; }
            var player = Game.Player.Character; // made first, so the player ped is always #1
            modFolder = Path.GetDirectoryName(Path.GetFullPath(args[0]));
            if (!host.Load(Path.GetFullPath(args[0]))) return 1;

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                try { if (!Run(line)) break; }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            }
            PrintUnknownNatives();
            return 0;
        }

        static bool Run(string line)
        {
            var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string cmd = parts[0].ToLowerInvariant();
            string rest = line.Substring(parts[0].Length).Trim();
            switch (cmd)
            {
                case "quit": return false;
                case "hold": host.Hold(ParseKey(rest)); break;
                case "release": host.Release(ParseKey(rest)); break;
                case "press": { var k = ParseKey(rest); host.Hold(k); host.Tick(1); host.Release(k); break; }
                case "tick": host.Tick(parts.Length > 1 ? int.Parse(parts[1], Inv) : 1); break;
                case "wait": Thread.Sleep(int.Parse(parts[1], Inv)); break;
                case "type": UserInput.Enqueue(rest); break;
                case "screen": PrintScreen(); break;
                case "world": PrintWorld(); break;
                case "natives": PrintUnknownNatives(); break;
                case "server": PrintServer(); break;
                case "player":
                    Game.Player.Character.Position = Vec(parts, 1);
                    Console.WriteLine("player at " + Game.Player.Character.Position.ToShortString());
                    break;
                case "spawn": Spawn(parts); break;
                case "time":
                    var hm = rest.Split(':');
                    World.CurrentDayTime = new TimeSpan(int.Parse(hm[0], Inv), hm.Length > 1 ? int.Parse(hm[1], Inv) : 0, 0);
                    Console.WriteLine("time " + World.CurrentDayTime.ToString(@"hh\:mm"));
                    break;
                default: Console.WriteLine("unknown command: " + cmd); break;
            }
            return true;
        }

        // ---- keys ----
        static Keys ParseKey(string s)
        {
            s = s.Trim();
            if (s.Length == 1 && char.IsDigit(s[0])) return Keys.D0 + (s[0] - '0');
            if (s.Length > 0 && !char.IsDigit(s[0]) && Enum.TryParse(s, true, out Keys k)) return k;
            throw new ArgumentException("not a key name (System.Windows.Forms.Keys): " + s);
        }

        // ---- printing ----
        static void PrintScreen()
        {
            var sb = new StringBuilder();
            foreach (var t in Frame.Texts) sb.AppendLine("  " + t);
            foreach (var r in Frame.Rects) sb.AppendLine("  " + r);
            foreach (var s in Frame.Shapes) sb.AppendLine("  " + s);
            if (Frame.CurrentSubtitle != null) sb.AppendLine("  subtitle '" + Frame.CurrentSubtitle + "'");
            if (Frame.HelpText != null) sb.AppendLine("  help '" + Frame.HelpText + "'");
            for (; notificationsShown < Frame.Notifications.Count; notificationsShown++)
                sb.AppendLine("  notification '" + Frame.Notifications[notificationsShown] + "'");
            var effects = new List<string>();
            if (Log.NightVision) effects.Add("nightvision");
            if (Log.SeeThrough) effects.Add("seethrough");
            effects.AddRange(Log.ScreenEffects.Where(kv => kv.Value == 0 || kv.Value > Game.GameTime).Select(kv => "effect " + kv.Key));
            if (effects.Count > 0) sb.AppendLine("  effects: " + string.Join(", ", effects));
            foreach (var ped in BoneDraws().GroupBy(d => d[0]))
                sb.AppendLine($"  bone draws of #{ped.Key}: " + string.Join(", ", ped.Select(d => d[1] + "-" + d[2])));
            foreach (var graph in MediaPlayers()) sb.AppendLine("  media " + graph);
            Console.Write(sb.Length == 0 ? "  (nothing on screen)\n" : sb.ToString());
        }

        // The DismembermentASI stand-in as the mod loads it, from its own folder: each bone draw
        // (ped, start bone, end bone), oldest first.
        [DllImport("libdl.so.2")] static extern IntPtr dlopen(string file, int mode);
        [DllImport("libdl.so.2")] static extern IntPtr dlsym(IntPtr library, string name);
        delegate int BoneDrawCountFunction();
        delegate int BoneDrawAtFunction(int index, out int ped, out int startBone, out int endBone);

        static List<int[]> BoneDraws()
        {
            var draws = new List<int[]>();
            IntPtr library = dlopen(Path.Combine(modFolder, "DismembermentASI.asi"), 2);
            if (library == IntPtr.Zero) return draws;
            var count = (BoneDrawCountFunction)Marshal.GetDelegateForFunctionPointer(dlsym(library, "BoneDrawCount"), typeof(BoneDrawCountFunction));
            var at = (BoneDrawAtFunction)Marshal.GetDelegateForFunctionPointer(dlsym(library, "BoneDrawAt"), typeof(BoneDrawAtFunction));
            for (int i = 0; i < count(); i++)
            {
                at(i, out int ped, out int startBone, out int endBone);
                draws.Add(new[] { ped, startBone, endBone });
            }
            return draws;
        }

        // The mod's media players: the filter graphs of the DirectShowLib stand-in it loaded that
        // rendered a file (file, state, position, volume). Graphs the mod let go are collected
        // first, so that only those it holds are listed.
        static IEnumerable<object> MediaPlayers()
        {
            Type graphs = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("DirectShowLib.FilterGraph")).FirstOrDefault(t => t != null);
            if (graphs == null) return new object[0];
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return ((System.Collections.IEnumerable)graphs.GetProperty("Rendered").GetValue(null)).Cast<object>();
        }

        static void PrintWorld()
        {
            Console.WriteLine($"  frame {World.FrameCount}, time {World.CurrentDayTime:hh\\:mm}, time scale {Game.TimeScale:0.##}, wanted {Game.Player.WantedLevel}");
            var player = Game.Player.Character;
            foreach (var e in World.GetAllEntities()) Console.WriteLine("  " + Describe(e, player));
            var cam = World.RenderingCamera;
            Console.WriteLine("  camera: " + (cam == null
                ? "gameplay" + (GameplayCamera.IsShaking ? ", shaking " + GameplayCamera.ShakeType : "")
                : $"#{cam.Handle} at {cam.Position.ToShortString()}" + (cam.PointingAt != null ? " pointing at " + cam.PointingAt : "") + (cam.IsShaking ? ", shaking " + cam.ShakeType : "")));
            foreach (var x in Log.Explosions) Console.WriteLine("  " + x);
            foreach (var x in Log.Decals.Concat(Log.Particles).Concat(Log.Sounds)) Console.WriteLine("  " + x);
            Log.ClearEvents();
        }

        static string Describe(Entity e, Ped player)
        {
            var sb = new StringBuilder();
            sb.Append($"#{e.Handle} {e.Kind} {e.Model}{(e == player ? " (player)" : "")} pos {e.Position.ToShortString()} vel {e.Velocity.ToShortString()} heading {e.Heading:0.0} health {e.Health}/{e.MaxHealth} {(e.IsAlive ? "alive" : "dead")}");
            if (e is Ped p)
            {
                if (p.IsRagdoll) sb.Append(" ragdoll");
                if (p.TaskName != null) sb.Append(" task=" + p.TaskName);
                if (p.LookTask != null) sb.Append(" look=" + p.LookTask);
                if (p.CurrentVehicle != null) sb.Append($" in=#{p.CurrentVehicle.Handle}:{p.SeatIndex}");
                if (p.Weapons.Current.Hash != WeaponHash.Unarmed) sb.Append(" weapon=" + p.Weapons.Current.Hash);
                foreach (var c in p.Clips) sb.Append($" anim={c.Dict}/{c.Name}@{c.CurrentTime:0.00}{(c.IsPlaying ? "" : " (ended)")}");
            }
            if (e is Vehicle v && v.DamageLog.Count > 0) sb.Append(" damage=[" + string.Join("; ", v.DamageLog) + "]");
            if (e.AttachedTo != null) sb.Append($" attached-to=#{e.AttachedTo.Handle}");
            if (e.FreezePosition) sb.Append(" frozen");
            if (!e.IsVisible) sb.Append(" invisible");
            if (e.Alpha != 255) sb.Append(" alpha=" + e.Alpha);
            if (e.CurrentBlip != null) sb.Append(" " + e.CurrentBlip);
            return sb.ToString();
        }

        // The activation server's stand-in on this machine, started at the first `server`: its
        // address, then the requests it refused since the last `server`.
        static RefusingServer server;
        static int requestsShown;

        static void PrintServer()
        {
            if (server == null) server = new RefusingServer();
            Console.WriteLine("activation server stand-in at " + server.Address);
            string[] requests = server.Requests;
            for (; requestsShown < requests.Length; requestsShown++) Console.WriteLine("  refused '" + requests[requestsShown] + "'");
        }

        static void PrintUnknownNatives()
        {
            if (Function.UnknownCalls.Count == 0) { Console.WriteLine("unknown natives: none"); return; }
            Console.WriteLine("unknown natives: " + string.Join(", ", Function.UnknownCalls.OrderByDescending(kv => kv.Value)
                .Select(kv => (Enum.IsDefined(typeof(Hash), kv.Key) ? kv.Key.ToString() : "0x" + ((ulong)kv.Key).ToString("X16")) + " x" + kv.Value)));
        }

        // ---- world commands ----
        static Vector3 Vec(string[] p, int i) =>
            new Vector3(float.Parse(p[i], Inv), float.Parse(p[i + 1], Inv), float.Parse(p[i + 2], Inv));

        static void Spawn(string[] p)
        {
            if (p.Length < 6) { Console.WriteLine("usage: spawn ped|vehicle|prop <model> x y z [dead]"); return; }
            var model = new Model(p[2]);
            var pos = Vec(p, 3);
            Entity e;
            switch (p[1].ToLowerInvariant())
            {
                case "ped": e = World.CreatePed(model, pos); break;
                case "vehicle": e = World.CreateVehicle(model, pos, 0f); break;
                case "prop": e = World.CreateProp(model, pos, true, false); break;
                default: Console.WriteLine("unknown kind: " + p[1]); return;
            }
            if (p.Length > 6 && p[6].Equals("dead", StringComparison.OrdinalIgnoreCase)) e.Health = 0;
            Console.WriteLine($"spawned {e.Kind} #{e.Handle} {e.Model}{(e.IsDead ? " (dead)" : "")}");
        }
    }
}
