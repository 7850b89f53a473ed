// Part of the stand-in for the Unity engine (math types): plain value types written from scratch.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
        }


        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        /// <summary>Unit vector in the same direction, or zero when the magnitude is below 1e-5.</summary>
        public Vector3 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? this / m : zero;
            }
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(
                a.y * b.z - a.z * b.y,
                a.z * b.x - a.x * b.z,
                a.x * b.y - a.y * b.x);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }

        public float sqrMagnitude
        {
            get { return x * x + y * y; }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y); }
        }

        /// <summary>Unit vector in the same direction, or zero when the magnitude is below 1e-5.</summary>
        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? this / m : zero;
            }
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (a - b).magnitude;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static Vector2 operator *(float d, Vector2 a)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static Vector2 operator /(Vector2 a, float d)
        {
            return new Vector2(a.x / d, a.y / d);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
        }
    }

    /// <summary>
    /// Rotation quaternion. A (near-)zero quaternion, e.g. new Quaternion(), is treated as identity
    /// by the operators, Inverse and eulerAngles.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Squared length below this counts as a zero quaternion, i.e. identity.
        private const double ZeroSqrLength = 1e-12;

        private bool IsZero
        {
            get { return (double)x * x + (double)y * y + (double)z * z + (double)w * w < ZeroSqrLength; }
        }

        private static Quaternion OrIdentity(Quaternion q)
        {
            return q.IsZero ? identity : q;
        }

        /// <summary>Rotation in degrees, applied Z first, then X, then Y (as Unity).</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * (Math.PI / 360.0);
            double hy = y * (Math.PI / 360.0);
            double hz = z * (Math.PI / 360.0);
            double cx = Math.Cos(hx), sx = Math.Sin(hx);
            double cy = Math.Cos(hy), sy = Math.Sin(hy);
            double cz = Math.Cos(hz), sz = Math.Sin(hz);
            // qY * qX * qZ expanded.
            return new Quaternion(
                (float)(sx * cy * cz + cx * sy * sz),
                (float)(cx * sy * cz - sx * cy * sz),
                (float)(cx * cy * sz - sx * sy * cz),
                (float)(cx * cy * cz + sx * sy * sz));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        /// <summary>Euler angles in degrees, each in [0, 360).</summary>
        public Vector3 eulerAngles
        {
            get
            {
                Quaternion q = OrIdentity(this);
                double len = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
                double qx = q.x / len, qy = q.y / len, qz = q.z / len, qw = q.w / len;

                // Rotation matrix elements needed for R = Ry * Rx * Rz.
                double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
                double m02 = 2.0 * (qx * qz + qw * qy);
                double m10 = 2.0 * (qx * qy + qw * qz);
                double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
                double m12 = 2.0 * (qy * qz - qw * qx);
                double m20 = 2.0 * (qx * qz - qw * qy);
                double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);

                // atan2 instead of asin keeps X accurate near +-90 degrees.
                double cosX = Math.Sqrt(m02 * m02 + m22 * m22);
                double ax = Math.Atan2(-m12, cosX);
                double ay, az;
                if (cosX > 5e-4)
                {
                    ay = Math.Atan2(m02, m22);
                    az = Math.Atan2(m10, m11);
                }
                else
                {
                    // Gimbal lock (X near +-90): Y and Z share an axis; put it all in Y.
                    ay = Math.Atan2(-m20, m00);
                    az = 0.0;
                }
                return new Vector3(WrapDegrees(ax), WrapDegrees(ay), WrapDegrees(az));
            }
        }

        private static float WrapDegrees(double radians)
        {
            // + 0.0 turns -0 into +0.
            double d = radians * (180.0 / Math.PI) % 360.0 + 0.0;
            if (d < 0.0)
            {
                d += 360.0;
            }
            float f = (float)d;
            return f >= 360f ? 0f : f;
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            Quaternion q = OrIdentity(rotation);
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            // A zero quaternion on either side acts as identity here. In Unity the plain product
            // with a zero quaternion comes out as the zero quaternion.
            Quaternion a = OrIdentity(lhs);
            Quaternion b = OrIdentity(rhs);
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            if (rotation.IsZero)
            {
                return point;
            }
            float qx = rotation.x, qy = rotation.y, qz = rotation.z, qw = rotation.w;
            // v' = v + 2w (q x v) + 2 q x (q x v), with q the vector part.
            float tx = 2f * (qy * point.z - qz * point.y);
            float ty = 2f * (qz * point.x - qx * point.z);
            float tz = 2f * (qx * point.y - qy * point.x);
            return new Vector3(
                point.x + qw * tx + (qy * tz - qz * ty),
                point.y + qw * ty + (qz * tx - qx * tz),
                point.z + qw * tz + (qx * ty - qy * tx));
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Rect
    {
        /// <summary>
        /// The x and y arguments are dropped: this Rect keeps only width and height. Unity's Rect
        /// also stores the position.
        /// </summary>
        public Rect(float x, float y, float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        public float width { get; }

        public float height { get; }

        public Vector2 size
        {
            get { return new Vector2(width, height); }
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI * 2f / 360f;
        public const float Rad2Deg = 1f / Deg2Rad;

        public static float Abs(float f) { return Math.Abs(f); }

        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }
            return value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }
            return value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            if (value < 0f)
            {
                return 0f;
            }
            return value > 1f ? 1f : value;
        }

        /// <summary>1 for positive or zero, -1 for negative (as Unity).</summary>
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }

        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }

    }

    /// <summary>Engine random numbers, backed by a single System.Random.</summary>
    public static class Random
    {
        private static readonly object s_Lock = new object();
        private static System.Random s_Rng = new System.Random();

        /// <summary>
        /// A seed here gives System.Random's sequence. The same seed does not reproduce the numbers
        /// that Unity's own generator gives.
        /// </summary>
        public static void InitState(int seed)
        {
            lock (s_Lock)
            {
                s_Rng = new System.Random(seed);
            }
        }

        // Uniform double in [0, 1], both ends inclusive.
        private static double NextInclusive()
        {
            lock (s_Lock)
            {
                return s_Rng.Next() / (double)(int.MaxValue - 1);
            }
        }

        /// <summary>Random float in [0, 1], both ends inclusive.</summary>
        public static float value
        {
            get { return (float)NextInclusive(); }
        }

        /// <summary>Random int in [min, max); returns min when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            lock (s_Lock)
            {
                return s_Rng.Next(min, max);
            }
        }

        /// <summary>Random float in [min, max], both ends inclusive.</summary>
        public static float Range(float min, float max)
        {
            double r = min + ((double)max - min) * NextInclusive();
            double lo = Math.Min(min, max);
            double hi = Math.Max(min, max);
            return (float)Math.Max(lo, Math.Min(hi, r));
        }

        /// <summary>Uniformly distributed point inside the unit sphere.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    double px = NextInclusive() * 2.0 - 1.0;
                    double py = NextInclusive() * 2.0 - 1.0;
                    double pz = NextInclusive() * 2.0 - 1.0;
                    if (px * px + py * py + pz * pz <= 1.0)
                    {
                        return new Vector3((float)px, (float)py, (float)pz);
                    }
                }
            }
        }

        /// <summary>Uniformly distributed point inside the unit circle.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    double px = NextInclusive() * 2.0 - 1.0;
                    double py = NextInclusive() * 2.0 - 1.0;
                    if (px * px + py * py <= 1.0)
                    {
                        return new Vector2((float)px, (float)py);
                    }
                }
            }
        }

        /// <summary>Uniformly distributed unit vector.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    double px = NextInclusive() * 2.0 - 1.0;
                    double py = NextInclusive() * 2.0 - 1.0;
                    double pz = NextInclusive() * 2.0 - 1.0;
                    double sq = px * px + py * py + pz * pz;
                    if (sq <= 1.0 && sq > 1e-8)
                    {
                        double len = Math.Sqrt(sq);
                        return new Vector3((float)(px / len), (float)(py / len), (float)(pz / len));
                    }
                }
            }
        }
    }
}
