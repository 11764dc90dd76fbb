// Stand-in for the game's script API (not the real one): GTA.Math vectors with plain math.
// Axes follow the game: X = east, Y = north, Z = up; headings are degrees, 0 = north, counter-clockwise.
using System;
using System.Globalization;

namespace GTA.Math
{
    public struct Vector3 : IEquatable<Vector3>
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 Zero => new Vector3(0f, 0f, 0f);
        public static Vector3 WorldUp => new Vector3(0f, 0f, 1f);
        public static Vector3 WorldDown => new Vector3(0f, 0f, -1f);
        public static Vector3 WorldNorth => new Vector3(0f, 1f, 0f);
        public static Vector3 WorldSouth => new Vector3(0f, -1f, 0f);
        public static Vector3 WorldEast => new Vector3(1f, 0f, 0f);
        public static Vector3 WorldWest => new Vector3(-1f, 0f, 0f);
        public static Vector3 RelativeFront => new Vector3(0f, 1f, 0f);
        public static Vector3 RelativeBack => new Vector3(0f, -1f, 0f);
        public static Vector3 RelativeLeft => new Vector3(-1f, 0f, 0f);
        public static Vector3 RelativeRight => new Vector3(1f, 0f, 0f);
        public static Vector3 RelativeTop => new Vector3(0f, 0f, 1f);
        public static Vector3 RelativeBottom => new Vector3(0f, 0f, -1f);

        public float Length() => (float)System.Math.Sqrt(X * X + Y * Y + Z * Z);
        public float LengthSquared() => X * X + Y * Y + Z * Z;

        public float DistanceTo(Vector3 position) => (float)(position - this).Length();
        public float DistanceTo2D(Vector3 position) { float dx = position.X - X, dy = position.Y - Y; return (float)System.Math.Sqrt(dx * dx + dy * dy); }
        public static float Distance(Vector3 a, Vector3 b) => a.DistanceTo(b);

        /// <summary>Normalizes this vector in place (a zero vector stays zero).</summary>
        public void Normalize()
        {
            double len = Length();
            if (len < 1e-9) return;
            float inv = (float)(1.0 / len);
            X *= inv; Y *= inv; Z *= inv;
        }

        public Vector3 Normalized { get { var v = this; v.Normalize(); return v; } }
        public static Vector3 Normalize(Vector3 v) { v.Normalize(); return v; }

        internal static readonly Random Rng = new Random(12345);

        /// <summary>A random point on the circle of the given radius around this point, in the XY plane.</summary>
        public Vector3 Around(float distance)
        {
            double a;
            lock (Rng) a = Rng.NextDouble() * 2.0 * System.Math.PI;
            return this + new Vector3((float)System.Math.Cos(a) * distance, (float)System.Math.Sin(a) * distance, 0f);
        }

        public static float Dot(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        public static Vector3 Add(Vector3 a, Vector3 b) => a + b;
        public static Vector3 Subtract(Vector3 a, Vector3 b) => a - b;
        public static Vector3 Multiply(Vector3 a, float s) => a * s;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.X, -a.Y, -a.Z);
        public static Vector3 operator *(Vector3 a, float s) => new Vector3(a.X * s, a.Y * s, a.Z * s);
        public static Vector3 operator *(float s, Vector3 a) => new Vector3(a.X * s, a.Y * s, a.Z * s);
        public static Vector3 operator /(Vector3 a, float s) => new Vector3(a.X / s, a.Y / s, a.Z / s);
        public static bool operator ==(Vector3 a, Vector3 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public bool Equals(Vector3 other) => this == other;
        public override bool Equals(object obj) => obj is Vector3 v && this == v;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "X:{0} Y:{1} Z:{2}", X, Y, Z);

        /// <summary>Stand-in helper: "(x, y, z)" with two decimals, for the runner's printouts.</summary>
        public string ToShortString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", X, Y, Z);

        // Rotation helpers (degrees; X = pitch, Y = roll, Z = yaw/heading), used by entities and cameras.
        internal static Vector3 RotateLocal(Vector3 local, Vector3 rotDeg)
        {
            double p = rotDeg.X * System.Math.PI / 180, r = rotDeg.Y * System.Math.PI / 180, h = rotDeg.Z * System.Math.PI / 180;
            // roll about Y
            double x = local.X * System.Math.Cos(r) + local.Z * System.Math.Sin(r), y = local.Y, z = -local.X * System.Math.Sin(r) + local.Z * System.Math.Cos(r);
            // pitch about X
            double y2 = y * System.Math.Cos(p) - z * System.Math.Sin(p), z2 = y * System.Math.Sin(p) + z * System.Math.Cos(p);
            // yaw about Z
            double x3 = x * System.Math.Cos(h) - y2 * System.Math.Sin(h), y3 = x * System.Math.Sin(h) + y2 * System.Math.Cos(h);
            return new Vector3((float)x3, (float)y3, (float)z2);
        }

        internal static Vector3 UnrotateLocal(Vector3 world, Vector3 rotDeg)
        {
            double p = rotDeg.X * System.Math.PI / 180, r = rotDeg.Y * System.Math.PI / 180, h = rotDeg.Z * System.Math.PI / 180;
            double x = world.X * System.Math.Cos(-h) - world.Y * System.Math.Sin(-h), y = world.X * System.Math.Sin(-h) + world.Y * System.Math.Cos(-h), z = world.Z;
            double y2 = y * System.Math.Cos(-p) - z * System.Math.Sin(-p), z2 = y * System.Math.Sin(-p) + z * System.Math.Cos(-p);
            double x3 = x * System.Math.Cos(-r) + z2 * System.Math.Sin(-r), z3 = -x * System.Math.Sin(-r) + z2 * System.Math.Cos(-r);
            return new Vector3((float)x3, (float)y2, (float)z3);
        }

        /// <summary>Unit forward vector of a rotation (pitch X, yaw Z, degrees).</summary>
        internal static Vector3 ForwardOf(Vector3 rotDeg) => RotateLocal(RelativeFront, rotDeg);
    }

    public struct Vector2 : IEquatable<Vector2>
    {
        public float X;
        public float Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero => new Vector2(0f, 0f);
        public float Length() => (float)System.Math.Sqrt(X * X + Y * Y);
        public float DistanceTo(Vector2 p) => (p - this).Length();
        public void Normalize() { float l = Length(); if (l > 1e-9f) { X /= l; Y /= l; } }
        public static Vector2 Normalize(Vector2 v) { v.Normalize(); return v; }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.X, -a.Y);
        public static Vector2 operator *(Vector2 a, float s) => new Vector2(a.X * s, a.Y * s);
        public static Vector2 operator *(float s, Vector2 a) => new Vector2(a.X * s, a.Y * s);
        public static Vector2 operator /(Vector2 a, float s) => new Vector2(a.X / s, a.Y / s);
        public static bool operator ==(Vector2 a, Vector2 b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

        public bool Equals(Vector2 other) => this == other;
        public override bool Equals(object obj) => obj is Vector2 v && this == v;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "X:{0} Y:{1}", X, Y);
    }
}
