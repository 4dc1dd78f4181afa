// Stand-in for the Unity engine, which is not rebuilt here: vectors, colours, rectangles and Mathf.
using System;

namespace UnityEngine
{
    /// <summary>Two-component float vector.</summary>
    public struct Vector2 : IEquatable<Vector2>
    {
        /// <summary>X component.</summary>
        public float x;
        /// <summary>Y component.</summary>
        public float y;

        /// <summary>Creates a vector.</summary>
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>(0, 0).</summary>
        public static Vector2 zero => new Vector2(0f, 0f);
        /// <summary>(1, 1).</summary>
        public static Vector2 one => new Vector2(1f, 1f);
        /// <summary>(1, 0).</summary>
        public static Vector2 right => new Vector2(1f, 0f);
        /// <summary>(0, 1).</summary>
        public static Vector2 up => new Vector2(0f, 1f);

        /// <summary>Length of the vector.</summary>
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        /// <summary>Squared length.</summary>
        internal float sqrMagnitude => x * x + y * y;

        /// <summary>Unit vector in the same direction, or zero when too short.</summary>
        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? new Vector2(x / m, y / m) : zero;
            }
        }

        /// <summary>Dot product.</summary>
        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        /// <summary>Linear interpolation with t clamped to [0, 1].</summary>
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        /// <summary>Sum.</summary>
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        /// <summary>Difference.</summary>
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        /// <summary>Negation.</summary>
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        /// <summary>Scaling.</summary>
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        /// <summary>Approximate equality, as Unity compares vectors.</summary>
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
        /// <summary>Approximate inequality.</summary>
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        /// <summary>Drops z.</summary>
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        /// <summary>Adds z = 0.</summary>
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

        /// <summary>Exact component equality.</summary>
        public bool Equals(Vector2 other) => x.Equals(other.x) && y.Equals(other.y);
        /// <summary>Exact component equality.</summary>
        public override bool Equals(object obj) => obj is Vector2 v && Equals(v);
        /// <summary>Hash of the components.</summary>
        public override int GetHashCode() => HashCode.Combine(x, y);
        /// <summary>"(x, y)".</summary>
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    /// <summary>Two-component int vector.</summary>
    public struct Vector2Int : IEquatable<Vector2Int>
    {
        /// <summary>X component.</summary>
        public int x;
        /// <summary>Y component.</summary>
        public int y;

        /// <summary>Creates a vector.</summary>
        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>(0, 0).</summary>
        public static Vector2Int zero => new Vector2Int(0, 0);
        /// <summary>Component equality.</summary>
        public static bool operator ==(Vector2Int a, Vector2Int b) => a.x == b.x && a.y == b.y;
        /// <summary>Component inequality.</summary>
        public static bool operator !=(Vector2Int a, Vector2Int b) => !(a == b);
        /// <summary>Converts to a float vector.</summary>
        public static implicit operator Vector2(Vector2Int v) => new Vector2(v.x, v.y);
        /// <summary>Component equality.</summary>
        public bool Equals(Vector2Int other) => this == other;
        /// <summary>Component equality.</summary>
        public override bool Equals(object obj) => obj is Vector2Int v && Equals(v);
        /// <summary>Hash of the components.</summary>
        public override int GetHashCode() => HashCode.Combine(x, y);
        /// <summary>"(x, y)".</summary>
        public override string ToString() => $"({x}, {y})";
    }

    /// <summary>Three-component float vector.</summary>
    public struct Vector3 : IEquatable<Vector3>
    {
        /// <summary>X component.</summary>
        public float x;
        /// <summary>Y component.</summary>
        public float y;
        /// <summary>Z component.</summary>
        public float z;

        /// <summary>Creates a vector.</summary>
        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>(0, 0, 0).</summary>
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        /// <summary>(1, 1, 1).</summary>
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        /// <summary>(1, 0, 0).</summary>
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        /// <summary>(0, 1, 0).</summary>
        internal static Vector3 up => new Vector3(0f, 1f, 0f);
        /// <summary>(0, 0, 1).</summary>
        internal static Vector3 forward => new Vector3(0f, 0f, 1f);

        /// <summary>Length of the vector.</summary>
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        /// <summary>Squared length.</summary>
        internal float sqrMagnitude => x * x + y * y + z * z;

        /// <summary>Unit vector in the same direction, or zero when too short.</summary>
        public Vector3 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? new Vector3(x / m, y / m, z / m) : zero;
            }
        }

        /// <summary>Dot product.</summary>
        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        /// <summary>Cross product.</summary>
        internal static Vector3 Cross(Vector3 a, Vector3 b)
            => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        /// <summary>Component-wise product.</summary>
        internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        /// <summary>Linear interpolation with t clamped to [0, 1].</summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        /// <summary>Sum.</summary>
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        /// <summary>Difference.</summary>
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        /// <summary>Negation.</summary>
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        /// <summary>Scaling.</summary>
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>Approximate equality, as Unity compares vectors.</summary>
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
        /// <summary>Approximate inequality.</summary>
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        /// <summary>Exact component equality.</summary>
        public bool Equals(Vector3 other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
        /// <summary>Exact component equality.</summary>
        public override bool Equals(object obj) => obj is Vector3 v && Equals(v);
        /// <summary>Hash of the components.</summary>
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        /// <summary>"(x, y, z)".</summary>
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    /// <summary>Rotation as a unit quaternion; Euler angles in degrees, applied Z, then X, then Y as in Unity.</summary>
    internal struct Quaternion
    {
        /// <summary>X component.</summary>
        public float x;
        /// <summary>Y component.</summary>
        public float y;
        /// <summary>Z component.</summary>
        public float z;
        /// <summary>W component.</summary>
        public float w;

        /// <summary>Creates a quaternion from its components.</summary>
        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>No rotation.</summary>
        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>Rotation by the given Euler angles in degrees.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }

        /// <summary>Rotation by the given Euler angles in degrees.</summary>
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        /// <summary>Rotation of angle degrees around axis.</summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            double half = angle * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        /// <summary>Shortest rotation turning direction from into direction to.</summary>
        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 a = from.normalized;
            Vector3 b = to.normalized;
            float d = Vector3.Dot(a, b);
            if (d < -0.999999f)
            {
                Vector3 axis = Vector3.Cross(Vector3.right, a);
                if (axis.sqrMagnitude < 1e-6f)
                {
                    axis = Vector3.Cross(Vector3.up, a);
                }
                return AngleAxis(180f, axis);
            }
            Vector3 c = Vector3.Cross(a, b);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
        }

        /// <summary>Inverse rotation.</summary>
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        /// <summary>Euler angles in degrees, each in [0, 360).</summary>
        public Vector3 eulerAngles
        {
            get
            {
                float m12 = 2f * (y * z - w * x);
                float ax = (float)Math.Asin(Math.Clamp(-m12, -1f, 1f));
                float ay;
                float az;
                if (Math.Abs(m12) < 0.99999f)
                {
                    ay = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
                    az = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
                }
                else
                {
                    ay = (float)Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
                    az = 0f;
                }
                return new Vector3(Wrap(ax * Mathf.Rad2Deg), Wrap(ay * Mathf.Rad2Deg), Wrap(az * Mathf.Rad2Deg));
            }
        }

        /// <summary>Composition: rotate by b, then by a.</summary>
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        /// <summary>Rotates a point.</summary>
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        private static Quaternion Normalize(Quaternion q)
        {
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        private static float Wrap(float deg)
        {
            deg %= 360f;
            if (deg < 0f)
            {
                deg += 360f;
            }
            return Math.Abs(deg - 360f) < 1e-4f || Math.Abs(deg) < 1e-4f ? 0f : deg;
        }
    }

    /// <summary>RGBA colour with float components in [0, 1].</summary>
    public struct Color : IEquatable<Color>
    {
        /// <summary>Red.</summary>
        public float r;
        /// <summary>Green.</summary>
        public float g;
        /// <summary>Blue.</summary>
        public float b;
        /// <summary>Alpha.</summary>
        public float a;

        /// <summary>Creates a colour.</summary>
        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>Creates an opaque colour.</summary>
        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        /// <summary>Opaque white.</summary>
        public static Color white => new Color(1f, 1f, 1f, 1f);
        /// <summary>Opaque black.</summary>
        public static Color black => new Color(0f, 0f, 0f, 1f);
        /// <summary>Opaque gray.</summary>
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        /// <summary>Opaque green.</summary>
        public static Color green => new Color(0f, 1f, 0f, 1f);
        /// <summary>Transparent black.</summary>
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        /// <summary>Linear interpolation with t clamped to [0, 1].</summary>
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        /// <summary>Component equality.</summary>
        public static bool operator ==(Color x, Color y) => x.Equals(y);
        /// <summary>Component inequality.</summary>
        public static bool operator !=(Color x, Color y) => !x.Equals(y);
        /// <summary>Component equality.</summary>
        public bool Equals(Color o) => r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a);
        /// <summary>Component equality.</summary>
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        /// <summary>Hash of the components.</summary>
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        /// <summary>"RGBA(r, g, b, a)".</summary>
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    /// <summary>Axis-aligned rectangle given by its minimum corner and size.</summary>
    public struct Rect
    {
        /// <summary>Minimum x.</summary>
        public float x;
        /// <summary>Minimum y.</summary>
        public float y;
        /// <summary>Width.</summary>
        public float width;
        /// <summary>Height.</summary>
        public float height;

        /// <summary>Creates a rectangle.</summary>
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>Left edge.</summary>
        public float xMin => x;
        /// <summary>Right edge.</summary>
        public float xMax => x + width;
        /// <summary>Bottom edge.</summary>
        public float yMin => y;
        /// <summary>Top edge.</summary>
        public float yMax => y + height;
    }

    /// <summary>Padding of a layout group, in whole pixels.</summary>
    public class RectOffset
    {
        /// <summary>Left padding.</summary>
        public int left;
        /// <summary>Right padding.</summary>
        public int right;
        /// <summary>Top padding.</summary>
        public int top;
        /// <summary>Bottom padding.</summary>
        public int bottom;

        /// <summary>Zero padding.</summary>
        public RectOffset()
        {
        }

        /// <summary>Creates a padding.</summary>
        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }

    /// <summary>Float helpers.</summary>
    public static class Mathf
    {
        /// <summary>Degrees per radian.</summary>
        internal const float Rad2Deg = 57.29578f;

        /// <summary>Linear interpolation with t clamped to [0, 1].</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        /// <summary>Clamp to [0, 1].</summary>
        public static float Clamp01(float v) => v < 0f ? 0f : (v > 1f ? 1f : v);
        /// <summary>Clamp to [min, max].</summary>
        public static float Clamp(float v, float min, float max) => v < min ? min : (v > max ? max : v);
        /// <summary>Clamp to [min, max].</summary>
        public static int Clamp(int v, int min, int max) => v < min ? min : (v > max ? max : v);
        /// <summary>Smaller of two ints.</summary>
        public static int Min(int a, int b) => a < b ? a : b;
        /// <summary>Larger of two ints.</summary>
        public static int Max(int a, int b) => a > b ? a : b;
        /// <summary>Larger of two floats.</summary>
        public static float Max(float a, float b) => a > b ? a : b;
        /// <summary>Absolute value.</summary>
        public static float Abs(float v) => Math.Abs(v);
        /// <summary>Smallest int not below v.</summary>
        public static int CeilToInt(float v) => (int)Math.Ceiling(v);
    }
}
