// Stand-in for Unity's math types (Unity is not on this machine); System.Numerics does the arithmetic.
using System.Globalization;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }

    /// <summary>Critically damped spring toward target, one axis at a time.</summary>
    public static Vector2 SmoothDamp(Vector2 current, Vector2 target, ref Vector2 currentVelocity, float smoothTime)
    {
        float vx = currentVelocity.x, vy = currentVelocity.y;
        var result = new Vector2(Damp(current.x, target.x, ref vx, smoothTime), Damp(current.y, target.y, ref vy, smoothTime));
        currentVelocity = new Vector2(vx, vy);
        return result;
    }

    static float Damp(float current, float target, ref float velocity, float smoothTime)
    {
        // Same spring step as Unity's SmoothDamp, but smoothTime is used as given, where Unity
        // floors it at a small positive value, and there is neither a maximum speed nor Unity's
        // check that keeps the result from overshooting the target.
        float omega = 2f / smoothTime, k = omega * Time.deltaTime;
        float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
        float change = current - target;
        float step = (velocity + omega * change) * Time.deltaTime;
        velocity = (velocity - omega * step) * decay;
        return target + (change + step) * decay;
    }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal N.Vector3 N => new N.Vector3(x, y, z);

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float magnitude => N.Length();
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static Vector3 Normalize(Vector3 v) => v.normalized;
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
}

public struct Quaternion
{
    internal N.Quaternion q;

    internal Quaternion(N.Quaternion q) { this.q = q; }

    public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

    /// <summary>Degrees; rotates about z, then x, then y.</summary>
    public static Quaternion Euler(float x, float y, float z)
    {
        const float rad = (float)System.Math.PI / 180f;
        return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * rad, x * rad, z * rad));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp01(t)));
    internal Quaternion Inverse() => new Quaternion(N.Quaternion.Inverse(q));

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
    public static Vector3 operator *(Quaternion r, Vector3 v) => new Vector3(N.Vector3.Transform(v.N, r.q));

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2}, {3:F2})", q.X, q.Y, q.Z, q.W);
}

public struct Matrix4x4
{
    internal N.Matrix4x4 m;

    public Vector3 MultiplyPoint(Vector3 p) => new Vector3(N.Vector3.Transform(p.N, m));
    public Vector3 MultiplyVector(Vector3 v) => new Vector3(N.Vector3.TransformNormal(v.N, m));
}

public static class Mathf
{
    public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Abs(float v) => System.Math.Abs(v);
    public static float Sign(float v) => v >= 0 ? 1 : -1;
}

public static class Random
{
    static readonly System.Random rng = new System.Random();

    /// <summary>
    /// Never returns max, whereas Unity's float Range includes both ends; the int overload below
    /// excludes max as Unity's does.
    /// </summary>
    public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    public static int Range(int min, int max) => rng.Next(min, max);

    public static Vector3 insideUnitSphere
    {
        get
        {
            Vector3 v;
            do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.magnitude > 1);
            return v;
        }
    }
}
