// A plain stand-in for the Unity engine's math types, written from what the scripts call. Not the engine.
using System;

namespace UnityEngine
{
  public struct Vector2
  {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 right => new Vector2(1, 0);
    public static Vector2 left => new Vector2(-1, 0);
    public float magnitude => MathF.Sqrt(x * x + y * y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
  }

  public struct Vector3
  {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float this[int i]
    {
      get => i == 0 ? x : i == 1 ? y : z;
      set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
    }
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-6f ? this / magnitude : zero;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));
    public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));
    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

    // A critically damped spring, solved exactly over deltaTime; it settles in about smoothTime.
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
      // Unlike Unity's SmoothDamp, there is no maxSpeed and no clamp that stops the result from
      // passing the target.
      float omega = 2 / smoothTime, t = Time.deltaTime, e = MathF.Exp(-omega * t);
      Vector3 gap = current - target, k = currentVelocity + gap * omega;
      currentVelocity = (currentVelocity - k * (omega * t)) * e;
      return target + (gap + k * t) * e;
    }

    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
  }

  public struct Quaternion
  {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
      float half = angle * MathF.PI / 360;
      Vector3 a = axis.normalized * MathF.Sin(half);
      return new Quaternion(a.x, a.y, a.z, MathF.Cos(half));
    }

    // Turned about z, then x, then y, in degrees.
    public static Quaternion Euler(Vector3 e) => AngleAxis(e.y, Vector3.up) * AngleAxis(e.x, Vector3.right) * AngleAxis(e.z, Vector3.forward);

    // Forward along the given direction with no roll, the world's up kept up.
    public static Quaternion LookRotation(Vector3 forward)
    {
      Vector3 f = forward.normalized;
      return Euler(new Vector3(-MathF.Asin(f.y) * 180 / MathF.PI, MathF.Atan2(f.x, f.z) * 180 / MathF.PI, 0));
    }

    public Vector3 eulerAngles
    {
      get
      {
        float deg = 180 / MathF.PI;
        return new Vector3(
          Angle(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1)) * deg),
          Angle(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)) * deg),
          Angle(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)) * deg));
      }
    }

    /// <summary>
    /// Rounds to four decimals before wrapping, which Unity does not: -0.00001 becomes 359.99999,
    /// rounds to 360 and wraps to 0.
    /// </summary>
    static float Angle(float a) => MathF.Round(a < 0 ? a + 360 : a, 4) % 360;

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
      a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
      Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
      return v + t * q.w + Vector3.Cross(u, t);
    }
  }

  public struct Bounds
  {
    public Vector3 min, max;
    public Bounds(Vector3 center, Vector3 size) { min = center - size / 2; max = center + size / 2; }
    public Vector3 center => (min + max) / 2;
    public Vector3 size => max - min;
    public void Encapsulate(Vector3 point) { min = Vector3.Min(min, point); max = Vector3.Max(max, point); }
    /// <summary>
    /// Strict comparisons: boxes that only touch do not intersect here, while Unity's
    /// Bounds.Intersects counts them as intersecting.
    /// </summary>
    public bool Intersects(Bounds b) => min.x < b.max.x && b.min.x < max.x && min.y < b.max.y && b.min.y < max.y && min.z < b.max.z && b.min.z < max.z;
  }

  public static class Mathf
  {
    public static float MoveTowards(float current, float target, float maxDelta) =>
      MathF.Abs(target - current) <= maxDelta ? target : current + MathF.Sign(target - current) * maxDelta;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    public static float Abs(float f) => MathF.Abs(f);
  }
}
