// Stand-in for Unity's engine (UnityEngine): vectors, rotations and the maths the scripts call.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
        // Equal within a tiny distance, as in Unity
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
        }

        // Degrees between the two directions
        public static float Angle(Vector3 from, Vector3 to) =>
            MathF.Acos(Math.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg;

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    // Kept as its Euler angles in degrees; turns about x, then y
    public struct Quaternion
    {
        Vector3 euler;

        public static Quaternion identity => default;
        public static Quaternion Euler(Vector3 euler) => new Quaternion { euler = euler };

        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 d = forward.normalized;
            return Euler(new Vector3(-MathF.Asin(d.y) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0));
        }

        /// <summary>
        /// The z angle is ignored, so only pitch and then yaw turn the vector, whereas Unity's
        /// quaternions hold any rotation.
        /// </summary>
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float p = q.euler.x * Mathf.Deg2Rad, t = q.euler.y * Mathf.Deg2Rad;
            float y = v.y * MathF.Cos(p) - v.z * MathF.Sin(p), z = v.y * MathF.Sin(p) + v.z * MathF.Cos(p);
            return new Vector3(v.x * MathF.Cos(t) + z * MathF.Sin(t), y, z * MathF.Cos(t) - v.x * MathF.Sin(t));
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180f / MathF.PI;
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);

        // Critically damped spring over Time.deltaTime
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            // Unity's version also clamps to a maximum speed and stops overshoot of the target.
            // This one does neither.
            float omega = 2 / Math.Max(0.0001f, smoothTime), x = omega * Time.deltaTime;
            float exp = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target, temp = (currentVelocity + omega * change) * Time.deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            return target + (change + temp) * exp;
        }

        // Lerps between two angles the short way round
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = ((b - a) % 360 + 360) % 360;
            if (delta > 180) delta -= 360;
            return a + delta * Math.Clamp(t, 0f, 1f);
        }
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red => new Color(1, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public static Color green => new Color(0, 1, 0, 1);
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }
}
