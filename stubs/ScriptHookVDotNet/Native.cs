// Stand-in for the game's script API (not the real one): GTA.Native call machinery.
// Natives are answered by static handler methods marked [Native(Hash.X)] anywhere in this assembly
// (or registered at run time with Function.Register / Function.RegisterFrom), so handlers can live
// in separate files without a central list. Unknown natives return default(T) and are counted.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GTA.Math;

namespace GTA.Native
{
    /// <summary>Marks a static method <c>object M(InputArgument[] a)</c> (or void) as the handler of a native.
    /// Can be repeated on one method for aliases. The ulong form is for natives without a Hash name.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class NativeAttribute : Attribute
    {
        public Hash Hash { get; }
        public NativeAttribute(Hash hash) { Hash = hash; }
        public NativeAttribute(ulong rawHash) { Hash = (Hash)rawHash; }
    }

    public class InputArgument
    {
        /// <summary>The value as given: Entity, Player, bool, int, long, float, double, string, Model, ...</summary>
        public object Value;

        public InputArgument(object value) { Value = value; }

        public static implicit operator InputArgument(Entity v) => new InputArgument(v);
        public static implicit operator InputArgument(Player v) => new InputArgument(v);
        public static implicit operator InputArgument(Model v) => new InputArgument(v);
        public static implicit operator InputArgument(Blip v) => new InputArgument(v);
        public static implicit operator InputArgument(Camera v) => new InputArgument(v);
        public static implicit operator InputArgument(bool v) => new InputArgument(v);
        public static implicit operator InputArgument(byte v) => new InputArgument((int)v);
        public static implicit operator InputArgument(sbyte v) => new InputArgument((int)v);
        public static implicit operator InputArgument(short v) => new InputArgument((int)v);
        public static implicit operator InputArgument(ushort v) => new InputArgument((int)v);
        public static implicit operator InputArgument(char v) => new InputArgument((int)v);
        public static implicit operator InputArgument(int v) => new InputArgument(v);
        public static implicit operator InputArgument(uint v) => new InputArgument(unchecked((int)v));
        public static implicit operator InputArgument(long v) => new InputArgument(v);
        public static implicit operator InputArgument(ulong v) => new InputArgument(unchecked((long)v));
        public static implicit operator InputArgument(float v) => new InputArgument(v);
        public static implicit operator InputArgument(double v) => new InputArgument((float)v);
        public static implicit operator InputArgument(string v) => new InputArgument(v);
        // Enum values (e.g. a Bone or a WeaponHash) are passed as their integer value.
        public static implicit operator InputArgument(Enum v) => new InputArgument(v == null ? 0L : Convert.ToInt64(v, CultureInfo.InvariantCulture));

        // Readers for native handlers; natives take entities as handles and bools as ints.
        public int AsInt()
        {
            switch (Value)
            {
                case null: return 0;
                case Entity e: return e.Handle;
                case Player p: return p.Handle;
                case Model m: return m.Hash;
                case Blip b: return b.Handle;
                case Camera c: return c.Handle;
                case bool b: return b ? 1 : 0;
                case int i: return i;
                case long l: return unchecked((int)l);
                case float f: return (int)f;
                case double d: return (int)d;
                case string s: return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : 0;
                default: return Convert.ToInt32(Value, CultureInfo.InvariantCulture);
            }
        }

        public float AsFloat()
        {
            switch (Value)
            {
                case float f: return f;
                case double d: return (float)d;
                case null: return 0f;
                case string s: return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : 0f;
                default: return AsInt();
            }
        }

        public bool AsBool() => Value is bool b ? b : AsInt() != 0;
        public string AsString() => Value as string ?? Value?.ToString();
        public Entity AsEntity() => Value is Entity e ? e : Value is Player p ? p.Character : World.GetEntityByHandle(AsInt());
        public Ped AsPed() => AsEntity() as Ped;
        public Vehicle AsVehicle() => AsEntity() as Vehicle;

        public override string ToString() => Value is Entity e ? "#" + e.Handle : Convert.ToString(Value, CultureInfo.InvariantCulture);
    }

    public class OutputArgument : InputArgument
    {
        public OutputArgument() : base(null) { }
        public OutputArgument(object initial) : base(initial) { }

        /// <summary>Set by the native handler.</summary>
        public object Result;

        public void SetResult(object value) { Result = value; }
        public T GetResult<T>() => Function.ConvertResult<T>(Result);
    }

    public static class Function
    {
        static readonly Dictionary<Hash, Func<InputArgument[], object>> handlers = new Dictionary<Hash, Func<InputArgument[], object>>();
        static bool scanned;

        /// <summary>Natives called that have no handler, with the number of calls.</summary>
        public static readonly Dictionary<Hash, int> UnknownCalls = new Dictionary<Hash, int>();

        /// <summary>Optional observer of every call (stand-in only), e.g. for tracing in tests.</summary>
        public static Action<Hash, InputArgument[]> OnCall;

        public static void Register(Hash hash, Func<InputArgument[], object> handler)
        {
            EnsureScanned();
            handlers[hash] = handler;
        }

        public static bool IsHandled(Hash hash) { EnsureScanned(); return handlers.ContainsKey(hash); }

        /// <summary>Adds every static method marked [Native] in the given assembly.</summary>
        public static void RegisterFrom(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var type in types)
                foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    foreach (NativeAttribute attr in m.GetCustomAttributes(typeof(NativeAttribute), false))
                    {
                        var method = m;
                        handlers[attr.Hash] = a => method.Invoke(null, new object[] { a });
                    }
        }

        static void EnsureScanned()
        {
            if (scanned) return;
            scanned = true;
            RegisterFrom(typeof(Function).Assembly);
        }

        static object Invoke(Hash hash, InputArgument[] arguments)
        {
            EnsureScanned();
            arguments = arguments ?? new InputArgument[0];
            OnCall?.Invoke(hash, arguments);
            if (handlers.TryGetValue(hash, out var handler))
            {
                try { return handler(arguments); }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
            UnknownCalls.TryGetValue(hash, out int n);
            UnknownCalls[hash] = n + 1;
            return null;
        }

        public static void Call(Hash hash, params InputArgument[] arguments) { Invoke(hash, arguments); }

        public static T Call<T>(Hash hash, params InputArgument[] arguments) => ConvertResult<T>(Invoke(hash, arguments));

        /// <summary>Converts a handler's result to the type the caller asked for (entities from handles, etc.).</summary>
        public static T ConvertResult<T>(object r)
        {
            if (r == null) return default(T);
            if (r is T t) return t;
            Type tt = typeof(T);
            if (typeof(Entity).IsAssignableFrom(tt))
            {
                var e = r is Entity re ? re : World.GetEntityByHandle(Convert.ToInt32(r, CultureInfo.InvariantCulture));
                return e is T te ? te : default(T);
            }
            if (tt == typeof(Player)) return (T)(object)Game.Player;
            if (tt == typeof(string)) return (T)(object)r.ToString();
            if (tt.IsEnum) return (T)Enum.ToObject(tt, Convert.ToInt64(r is Entity ee ? ee.Handle : r, CultureInfo.InvariantCulture));
            if (r is Entity en) r = en.Handle;
            if (r is bool b && tt != typeof(bool)) r = b ? 1 : 0;
            try { return (T)Convert.ChangeType(r, tt, CultureInfo.InvariantCulture); }
            catch (InvalidCastException) { return default(T); }
            catch (FormatException) { return default(T); }
        }
    }
}
