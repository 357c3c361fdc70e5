// Stand-in for Unity's math types (not Unity's code): vectors, rotations, matrices, colours, Mathf, Random.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static Vector3 operator *(float d, Vector3 a) { return a * d; }

        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// <summary>Rotates about z, then x, then y, as Unity does.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            float hx = x * Mathf.Deg2Rad / 2f, hy = y * Mathf.Deg2Rad / 2f, hz = z * Mathf.Deg2Rad / 2f;
            return new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy))
                * new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx))
                * new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public Vector3 eulerAngles
        {
            get
            {
                float sinX = Mathf.Clamp(2f * (w * x - y * z), -1f, 1f);
                return new Vector3(
                    Angle(Math.Asin(sinX)),
                    Angle(Math.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y))),
                    Angle(Math.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z))));
            }
        }

        static float Angle(double radians)
        {
            float degrees = (float)(radians * Mathf.Rad2Deg);
            return degrees < 0f ? degrees + 360f : degrees;
        }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
            var q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Matrix4x4
    {
        private float[] m;

        /// <summary>
        /// A default Matrix4x4, with no array, reads as the identity in this stub, unlike Unity,
        /// whose default matrix is all zeros.
        /// </summary>
        public float this[int row, int column] { get { return m == null ? (row == column ? 1f : 0f) : m[row * 4 + column]; } }

        public static Matrix4x4 identity { get { return Scale(new Vector3(1f, 1f, 1f)); } }

        public static Matrix4x4 Scale(Vector3 v)
        {
            var result = new Matrix4x4 { m = new float[16] };
            result.m[0] = v.x;
            result.m[5] = v.y;
            result.m[10] = v.z;
            result.m[15] = 1f;
            return result;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var result = new Matrix4x4 { m = new float[16] };
            for (int i = 0; i < 16; i++)
            {
                for (int k = 0; k < 4; k++)
                {
                    result.m[i] += a[i / 4, k] * b[k, i % 4];
                }
            }
            return result;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static int RoundToInt(float f) { return (int)Math.Round(f); }

        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }

        public static float Min(float a, float b) { return a < b ? a : b; }

        public static float Max(float a, float b) { return a > b ? a : b; }

        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
        }
    }

    /// <summary>Seeded, so that a session replays the same.</summary>
    public static class Random
    {
        /// <summary>
        /// Every run starts from seed 1 in this stub, unlike Unity, which seeds its generator from
        /// an arbitrary value at startup.
        /// </summary>
        static System.Random random = new System.Random(1);

        public static void InitState(int seed) { random = new System.Random(seed); }

        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

        /// <summary>
        /// The result never reaches max here, since NextDouble stays below 1, unlike Unity, whose
        /// float Range includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }
}
