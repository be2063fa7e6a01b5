// Stand-in for the Unity engine (not the engine itself): the value types, Mathf, Random and Time
// that the game's scripts use, each doing only what the scripts rely on.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public static Vector2 zero => new Vector2(0, 0);

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public Vector3(float x, float y, float z = 0.0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);

        // Component-wise product, as the parent's scale applies to a child's local position.
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public static Color red => new Color(1, 0, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color yellow => new Color(1, 1, 0);
        public static Color white => new Color(1, 1, 1);

        public Color(float r, float g, float b, float a = 1.0f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color operator *(float f, Color c) => new Color(f * c.r, f * c.g, f * c.b, f * c.a);
        public static Color operator +(Color c, Color d) => new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a);
    }

    /// <summary>
    /// An axis-aligned box; boxes that touch count as intersecting.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public bool Intersects(Bounds other)
        {
            return overlaps(center.x, size.x, other.center.x, other.size.x)
                && overlaps(center.y, size.y, other.center.y, other.size.y)
                && overlaps(center.z, size.z, other.center.z, other.size.z);
        }

        private static bool overlaps(float c1, float s1, float c2, float s2)
        {
            return System.Math.Abs(c1 - c2) <= (s1 + s2) * 0.5f;
        }
    }

    public static class Mathf
    {
        // As in Unity, the sign of zero is 1.
        public static float Sign(float f) => f >= 0.0f ? 1.0f : -1.0f;
        public static float Abs(float f) => System.Math.Abs(f);
        public static float Clamp01(float f) => f < 0.0f ? 0.0f : (f > 1.0f ? 1.0f : f);
    }

    public static class Random
    {
        private static System.Random s_random = new System.Random();

        // The maximum is left out.
        public static int Range(int min, int max) => s_random.Next(min, max);

        // Both ends can come out.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)(s_random.Next(int.MaxValue) / (double)(int.MaxValue - 1));
        }
    }

    public static class Time
    {
        // The frame loop's fixed step.
        public static readonly float deltaTime = 1.0f / 60.0f;
    }
}
