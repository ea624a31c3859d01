// A stand-in for the Unity engine, written for this project: not Unity's code.
// Vectors, rotations, colours, Mathf, Random and Time.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new(0, 0);
        public static Vector2 up => new(0, 1);
        public static Vector2 down => new(0, -1);
        public static Vector2 left => new(-1, 0);
        public static Vector2 right => new(1, 0);

        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public void Normalize() => this = normalized;

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            Vector2 d = target - current;
            return d.magnitude <= maxDistanceDelta ? target : current + d / d.magnitude * maxDistanceDelta;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public override bool Equals(object o) => o is Vector2 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) : this(x, y, 0) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new(0, 0, 0);
        /// <summary>
        /// Normalizes only x and y and returns z as 0, unlike Unity, which scales all three
        /// components to unit length.
        /// </summary>
        public Vector3 normalized => ((Vector2)this).normalized;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
    }

    public record struct Vector3Int(int x, int y, int z);

    public struct BoundsInt
    {
        public int xMin, yMin, xMax, yMax;
    }

    // Only the rotation about z counts in this 2D game; it is kept as Euler angles.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new();
        public static Quaternion Euler(float x, float y, float z) => new() { eulerAngles = new Vector3(x, y, ((z % 360) + 360) % 360) };
    }

    public struct Color
    {
        /// <summary>
        /// There is no alpha component here, unlike Unity's Color, which holds r, g, b and a.
        /// </summary>
        public float r, g, b;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
        public static Color operator /(Color c, float d) => new(c.r / d, c.g / d, c.b / d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGB({0:0.###}, {1:0.###}, {2:0.###})", r, g, b);
    }

    public struct Rect
    {
        public float width;
    }

    public static class Mathf
    {
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Abs(float f) => Math.Abs(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class Random
    {
        static System.Random generator = new();
        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;
        /// <summary>
        /// The result never reaches max, since NextDouble stays below 1, unlike Unity, whose float
        /// Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }
}
