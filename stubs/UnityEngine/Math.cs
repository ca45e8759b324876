// Stand-in for the Unity engine: the value types that src/ uses.
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.0#}, {1:0.0#}, {2:0.0#})", x, y, z);
    }

    /// <summary>Only the identity rotation is ever asked for; rotations are kept as Euler angles.</summary>
    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    /// <summary>A translation and a rotation by Euler angles, applied z, then x, then y.</summary>
    public struct Matrix4x4
    {
        Vector3 move, angles;
        /// <summary>
        /// Unity's Matrix4x4 constructor takes four column vectors; this stub's constructor takes a
        /// position and Euler angles, with no scale.
        /// </summary>
        public Matrix4x4(Vector3 position, Vector3 eulerAngles) { move = position; angles = eulerAngles; }

        public Vector3 MultiplyPoint(Vector3 p)
        {
            Turn(ref p.x, ref p.y, angles.z);
            Turn(ref p.y, ref p.z, angles.x);
            Turn(ref p.z, ref p.x, angles.y);
            return p + move;
        }

        static void Turn(ref float a, ref float b, float degrees)
        {
            float r = degrees * MathF.PI / 180, c = MathF.Cos(r), s = MathF.Sin(r);
            (a, b) = (a * c - b * s, a * s + b * c);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
    }

    public enum Space { World, Self }
    public enum ForceMode { Impulse }
    public enum KeyCode { P, R, Keypad1, Keypad2, Keypad3 }
}
