// Stand-in for the Unity engine: vectors, quaternions, colours, rects, bounds, Mathf and Random.
using System;

namespace UnityEngine {
  /// <summary>
  /// There is no ToString override, so a Vector2 prints as its type name. Unity prints its
  /// components in parentheses.
  /// </summary>
  [Serializable]
  public struct Vector2 : IEquatable<Vector2> {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);
    public float magnitude => (float) Math.Sqrt(x * x + y * y);
    public float sqrMagnitude => x * x + y * y;
    public Vector2 normalized { get { var m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
    public static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public bool Equals(Vector2 o) => x == o.x && y == o.y;
    public override bool Equals(object o) => o is Vector2 v && Equals(v);
    public override int GetHashCode() => HashCode.Combine(x, y);
  }

  [Serializable]
  public struct Vector3 : IEquatable<Vector3> {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float this[int i] {
      get => i == 0 ? x : i == 1 ? y : z;
      set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
    }
    public float magnitude => (float) Math.Sqrt(x * x + y * y + z * z);
    public float sqrMagnitude => x * x + y * y + z * z;
    public Vector3 normalized { get { var m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public static Vector3 Cross(Vector3 a, Vector3 b) =>
      new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
    public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 MoveTowards(Vector3 a, Vector3 b, float d) {
      var diff = b - a; var m = diff.magnitude;
      return m <= d || m == 0 ? b : a + diff / m * d;
    }
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime, float maxSpeed = Mathf.Infinity) {
      var dt = Time.deltaTime;
      // Each axis is damped on its own, so maxSpeed caps every axis separately. Unity's
      // Vector3.SmoothDamp caps the length of the whole change and checks overshoot on the vector.
      // With a finite maxSpeed, a diagonal move here can go up to the square root of 3 times
      // faster on three axes.
      for (var i = 0; i < 3; i++) { var v = velocity[i]; current[i] = Mathf.SmoothDamp(current[i], target[i], ref v, smoothTime, maxSpeed, dt); velocity[i] = v; }
      return current;
    }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public bool Equals(Vector3 o) => x == o.x && y == o.y && z == o.z;
    public override bool Equals(object o) => o is Vector3 v && Equals(v);
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
  }

  [Serializable]
  public struct Quaternion : IEquatable<Quaternion> {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // Unity's order: around z, then x, then y.
    public static Quaternion Euler(float ex, float ey, float ez) =>
      AngleAxis(ey, Vector3.up) * AngleAxis(ex, Vector3.right) * AngleAxis(ez, Vector3.forward);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
    public static Quaternion AngleAxis(float angle, Vector3 axis) {
      var a = angle * Mathf.Deg2Rad / 2; var n = axis.normalized; var s = (float) Math.Sin(a);
      return new Quaternion(n.x * s, n.y * s, n.z * s, (float) Math.Cos(a));
    }
    public Vector3 eulerAngles {
      get {
        float m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
        float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z), m00 = 1 - 2 * (y * y + z * z), m20 = 2 * (x * z - w * y);
        var ax = (float) Math.Asin(Mathf.Clamp(-m12, -1, 1));
        float ay, az;
        if (Math.Abs(m12) < 0.99999f) { ay = (float) Math.Atan2(m02, m22); az = (float) Math.Atan2(m10, m11); }
        else { ay = (float) Math.Atan2(-m20, m00); az = 0; }
        return new Vector3(norm(ax * Mathf.Rad2Deg), norm(ay * Mathf.Rad2Deg), norm(az * Mathf.Rad2Deg));
      }
      set => this = Euler(value);
    }
    static float norm(float a) { a %= 360; if (a < 0) a += 360; return a >= 359.9995f ? 0 : a; }
    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
    public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    public Quaternion normalized {
      get { var m = (float) Math.Sqrt(Dot(this, this)); return m < 1e-6f ? identity : new Quaternion(x / m, y / m, z / m, w / m); }
    }
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v) {
      var u = new Vector3(q.x, q.y, q.z);
      var t = 2 * Vector3.Cross(u, v);
      return v + q.w * t + Vector3.Cross(u, t);
    }
    /// <summary>
    /// Equals compares exactly, as Unity's does. There is no == operator here, while Unity's ==
    /// counts two rotations as equal when their dot product is above 1 - 1e-6.
    /// </summary>
    public bool Equals(Quaternion o) => x == o.x && y == o.y && z == o.z && w == o.w;
    public override bool Equals(object o) => o is Quaternion q && Equals(q);
    public override int GetHashCode() => HashCode.Combine(x, y, z, w);
  }

  [Serializable]
  public struct Color : IEquatable<Color> {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1, 1, 1);
    public static Color black => new Color(0, 0, 0);
    /// <summary>
    /// Compares channels exactly. Unity's Color == converts both colours to Vector4 and counts them
    /// equal when the squared difference is below about 1e-10, so colours from arithmetic can
    /// compare unequal here and equal in Unity.
    /// </summary>
    public static bool operator ==(Color x, Color y) => x.Equals(y);
    public static bool operator !=(Color x, Color y) => !x.Equals(y);
    public bool Equals(Color o) => r == o.r && g == o.g && b == o.b && a == o.a;
    public override bool Equals(object o) => o is Color c && Equals(c);
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
  }

  [Serializable]
  public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
    public Vector2 position { get => new Vector2(x, y); set { x = value.x; y = value.y; } }
    public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
  }

  [Serializable]
  public struct Bounds {
    public Vector3 center, extents;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
    public Vector3 size { get => extents * 2; set => extents = value / 2; }
    public Vector3 min => center - extents;
    public Vector3 max => center + extents;
  }

  public struct LayerMask {
    public int value;
    public static implicit operator int(LayerMask m) => m.value;
  }

  public static class Mathf {
    public const float PI = (float) Math.PI;
    public const float Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
    public const float Infinity = float.PositiveInfinity;
    public static float Abs(float f) => Math.Abs(f);
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
    public static float MoveTowards(float c, float t, float d) => Math.Abs(t - c) <= d ? t : c + Math.Sign(t - c) * d;
    public static float Sqrt(float f) => (float) Math.Sqrt(f);
    public static float Sin(float f) => (float) Math.Sin(f);
    public static float Cos(float f) => (float) Math.Cos(f);
    public static float Tan(float f) => (float) Math.Tan(f);
    public static int RoundToInt(float f) => (int) Math.Round(f, MidpointRounding.ToEven);
    public static float Floor(float f) => (float) Math.Floor(f);
    public static int FloorToInt(float f) => (int) Math.Floor(f);
    public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0, length);
    public static float DeltaAngle(float c, float t) { var d = Repeat(t - c, 360); return d > 180 ? d - 360 : d; }
    /// Critically damped spring towards the target, as in the engine.
    public static float SmoothDamp(float current, float target, ref float velocity, float smoothTime, float maxSpeed, float deltaTime) {
      smoothTime = Max(0.0001f, smoothTime);
      float omega = 2 / smoothTime, x = omega * deltaTime, exp = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
      var maxChange = maxSpeed * smoothTime;
      var change = Clamp(current - target, -maxChange, maxChange);
      var origTarget = target;
      target = current - change;
      var temp = (velocity + omega * change) * deltaTime;
      velocity = (velocity - omega * temp) * exp;
      var output = target + (change + temp) * exp;
      if (origTarget - current > 0 == output > origTarget) { output = origTarget; velocity = (output - origTarget) / deltaTime; }
      return output;
    }
  }

  /// Seedable random numbers, like the engine's (Range(int, int) excludes max).
  public static class Random {
    /// <summary>
    /// Uses System.Random, so a given seed gives other numbers than in Unity, though runs repeat
    /// here for the same seed.
    /// </summary>
    static System.Random rng = new System.Random(0);
    public static void InitState(int seed) { rng = new System.Random(seed); }
    /// <summary>
    /// Lies in [0, 1) and never reaches 1. Unity's Random.value can return 1.
    /// </summary>
    public static float value => (float) rng.NextDouble();
    /// <summary>
    /// max itself is never returned here, while Unity's float Range includes max.
    /// </summary>
    public static float Range(float min, float max) => min + (max - min) * (float) rng.NextDouble();
    public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    public static Vector3 onUnitSphere {
      get { var z = Range(-1f, 1f); var a = Range(0, 2 * Mathf.PI); var r = Mathf.Sqrt(1 - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); }
    }
  }
}
