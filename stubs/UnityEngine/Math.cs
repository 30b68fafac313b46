// Stand-in for the Unity engine: vectors, rotations, colours, time and random numbers.
using System;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 down => new Vector3(0, -1, 0);

    internal float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude < 1e-5f ? new Vector3() : this * (1 / magnitude);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) =>
        (target - current).magnitude <= maxDistanceDelta ? target : current + (target - current).normalized * maxDistanceDelta;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // degrees, turned as Unity does: about z, then x, then y
    public static Quaternion Euler(float x, float y, float z) =>
        Axis(y, new Vector3(0, 1, 0)) * Axis(x, new Vector3(1, 0, 0)) * Axis(z, new Vector3(0, 0, 1));

    private static Quaternion Axis(float degrees, Vector3 axis)
    {
        var v = axis * (float)Math.Sin(degrees * Math.PI / 360);
        return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(degrees * Math.PI / 360));
    }

    public Vector3 eulerAngles => new Vector3(Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
        Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))), Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

    private static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);

    // with the world's up; a zero vector gives identity
    public static Quaternion LookRotation(Vector3 forward)
    {
        var f = forward.normalized;
        return f.magnitude == 0 ? identity : Euler(-Degrees(Math.Asin(f.y)), Degrees(Math.Atan2(f.x, f.z)), 0);
    }

    private static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

    public static float Angle(Quaternion a, Quaternion b)
    {
        double dot = Math.Min(Math.Abs(Dot(a, b)), 1);
        return dot > 1 - 1e-6 ? 0 : (float)(Math.Acos(dot) * 360 / Math.PI);
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
        t = Math.Clamp(t, 0, 1);
        float sign = Math.Sign(Dot(a, b) + 1e-9f);
        double angle = Math.Acos(Math.Min(1, Dot(a, b) * sign)), sin = Math.Sin(angle);
        float wa = sin < 1e-4 ? 1 - t : (float)(Math.Sin((1 - t) * angle) / sin);
        float wb = sign * (sin < 1e-4 ? t : (float)(Math.Sin(t * angle) / sin));
        return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
        return new Vector3(r.x, r.y, r.z);
    }
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color white => new Color(1, 1, 1);

    public static Color Lerp(Color a, Color b, float t)
    {
        t = Math.Clamp(t, 0, 1);
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
    public static float Max(float a, float b) => Math.Max(a, b);
}

public static class Random
{
    private static readonly System.Random _random = new System.Random();

    // max exclusive
    public static int Range(int min, int max) => _random.Next(min, max);
}

// deltaTime and time are scaled by timeScale
public static class Time
{
    /// <summary>
    /// Engine.Step sets this to the whole step times timeScale, so one frame may be of any length;
    /// Unity caps deltaTime at Time.maximumDeltaTime.
    /// </summary>
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
    public static float timeScale = 1;
}
