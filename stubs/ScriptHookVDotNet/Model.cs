// Stand-in for the game's script API (not the real one): models.
// A model is a hash. Names hash with the game's usual one-at-a-time string hash of the lower-cased
// name, so hashes written in config files match. The stand-in remembers every name it has hashed
// (plus the small table below) so a model made from a hash still knows its name and kind.
//
// Kind table (by name, lower-cased):
//   ped:        prefixes a_ s_ g_ u_ ig_ cs_ csb_ hc_ mp_ player_  (a_c_ = animal: not human)
//   prop:       prefixes prop_ p_ v_ hei_ w_ (w_ = weapon models)
//   train:      contains "freight", "metrotrain" or "cablecar"
//   bicycle:    bmx cruiser fixter scorcher tribike*         (IsBike is also true for these)
//   bike:       the motorbike names in Bikes below
//   quadbike:   blazer*
//   plane / helicopter: the names in Planes / Helis below
//   any other named model is taken as a car (IsVehicle). A model known only by hash has no kind.
// Every non-zero hash is valid, in the CD image and loaded.
using System;
using System.Collections.Generic;
using System.Linq;
using GTA.Math;

namespace GTA
{
    public struct Model : IEquatable<Model>
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static readonly string[] Bikes = { "sanchez", "sanchez2", "bati", "bati2", "akuma", "faggio", "faggio2", "pcj", "hexer", "double", "ruffian", "vader", "nemesis", "bagger", "daemon", "hakuchou", "carbonrs", "enduro", "lectro", "thrust", "vindicator", "sovereign", "innovation", "policeb" };
        static readonly string[] Bicycles = { "bmx", "cruiser", "fixter", "scorcher", "tribike", "tribike2", "tribike3" };
        static readonly string[] Planes = { "lazer", "luxor", "luxor2", "shamal", "titan", "cuban800", "duster", "mammatus", "jet", "velum", "velum2", "vestra", "besra", "hydra", "dodo", "miljet", "stunt", "cargoplane" };
        static readonly string[] Helis = { "buzzard", "buzzard2", "maverick", "frogger", "frogger2", "polmav", "annihilator", "cargobob", "cargobob2", "savage", "valkyrie", "swift", "swift2", "supervolito", "skylift" };
        static readonly string[] Others = { "freight", "freightcar", "freightcont1", "freightcont2", "freightgrain", "tankercar", "metrotrain", "cablecar", "blazer", "blazer2", "adder", "police", "taxi", "bus", "phantom", "a_m_y_hipster_01", "a_f_y_hipster_01", "a_m_m_business_01", "a_c_chop", "player_zero", "player_one", "player_two", "prop_bin_01a", "prop_roadcone02a", "prop_barrel_01a" };

        static Model()
        {
            foreach (var n in Bikes.Concat(Bicycles).Concat(Planes).Concat(Helis).Concat(Others)) HashName(n);
        }

        /// <summary>The game's one-at-a-time hash of the lower-cased name (also GET_HASH_KEY).</summary>
        public static int HashName(string name)
        {
            string s = (name ?? "").ToLowerInvariant();
            uint h = 0;
            foreach (char c in s) { h += (byte)c; h += h << 10; h ^= h >> 6; }
            h += h << 3; h ^= h >> 11; h += h << 15;
            int hash = unchecked((int)h);
            lock (names) if (s.Length > 0 && !names.ContainsKey(hash)) names[hash] = s;
            return hash;
        }

        public Model(int hash) { Hash = hash; }
        public Model(uint hash) { Hash = unchecked((int)hash); }
        public Model(string name) { Hash = HashName(name); }

        public static implicit operator Model(int hash) => new Model(hash);
        public static implicit operator Model(string name) => new Model(name);

        public int Hash { get; }

        /// <summary>Stand-in: the model's name if known, else null.</summary>
        public string Name { get { lock (names) return names.TryGetValue(Hash, out var n) ? n : null; } }

        public bool IsValid => Hash != 0;
        public bool IsInCdImage => Hash != 0;
        public bool IsLoaded => Hash != 0;
        public bool IsCollisionLoaded => Hash != 0;

        string N => Name ?? "";
        static bool StartsAny(string s, params string[] p) => p.Any(s.StartsWith);

        public bool IsPed => StartsAny(N, "a_", "s_", "g_", "u_", "ig_", "cs_", "csb_", "hc_", "mp_", "player_");
        public bool IsProp => !IsPed && StartsAny(N, "prop_", "p_", "v_", "hei_", "w_");
        public bool IsTrain => N.Contains("freight") || N.Contains("metrotrain") || N.Contains("cablecar") || N == "tankercar";
        public bool IsBicycle => Bicycles.Contains(N);
        public bool IsBike => IsBicycle || Bikes.Contains(N);
        public bool IsQuadbike => N.StartsWith("blazer");
        public bool IsPlane => Planes.Contains(N);
        public bool IsHelicopter => Helis.Contains(N);
        public bool IsBoat => false;
        public bool IsCar => IsVehicle && !IsTrain && !IsBike && !IsQuadbike && !IsPlane && !IsHelicopter;
        public bool IsVehicle => N.Length > 0 && !IsPed && !IsProp;

        public void Request() { }
        public bool Request(int timeout) => IsValid;
        public void MarkAsNoLongerNeeded() { }

        /// <summary>Rough size (width, length, height) by kind.</summary>
        public Vector3 GetDimensions()
        {
            if (IsPed) return new Vector3(0.6f, 0.6f, 1.8f);
            if (IsTrain) return new Vector3(3f, 15f, 4f);
            if (IsPlane) return new Vector3(15f, 15f, 4f);
            if (IsHelicopter) return new Vector3(3f, 12f, 4f);
            if (IsBike || IsQuadbike) return new Vector3(0.8f, 2f, 1.2f);
            if (IsVehicle) return new Vector3(2f, 4.5f, 1.5f);
            return new Vector3(0.5f, 0.5f, 0.5f);
        }

        public bool Equals(Model other) => Hash == other.Hash;
        public override bool Equals(object obj) => obj is Model m && m.Hash == Hash;
        public override int GetHashCode() => Hash;
        public static bool operator ==(Model a, Model b) => a.Hash == b.Hash;
        public static bool operator !=(Model a, Model b) => a.Hash != b.Hash;
        public override string ToString() => Name ?? ("0x" + Hash.ToString("X8"));
    }
}
