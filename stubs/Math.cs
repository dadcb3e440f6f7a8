// Stands in for the Unity engine's math types, only as far as the scripts and the other
// stand-ins call them.
using System;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 down => new Vector2(0, -1);

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta) => Vector3.MoveTowards(current, target, maxDistanceDelta);

    public override string ToString() => $"({x:F2}, {y:F2})";
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        Vector3 delta = target - current;
        float distance = MathF.Sqrt(delta.x * delta.x + delta.y * delta.y + delta.z * delta.z);
        return distance <= maxDistanceDelta ? target : current + delta * (maxDistanceDelta / distance);
    }

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public record struct Vector3Int(int x, int y, int z);

public struct Bounds
{
    public Vector3 center, extents;
}

public struct Color
{
    /// <summary>
    /// Here red and green are empty default values, unlike Unity's red and green colours.
    /// </summary>
    public static Color red, green;
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public static class Mathf
{
    public const float Rad2Deg = 180 / MathF.PI;

    public static float Atan2(float y, float x) => MathF.Atan2(y, x);

    /// <summary>
    /// Math.Clamp throws when min exceeds max, unlike Unity's Mathf.Clamp, which does not.
    /// </summary>
    public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);

    public static float MoveTowards(float current, float target, float maxDelta) =>
        Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
}

public static class Random
{
    static readonly System.Random random = new System.Random();

    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}
