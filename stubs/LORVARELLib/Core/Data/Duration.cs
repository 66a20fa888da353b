// Stand-in for the outside library's Duration: a span of time counted in milliseconds.
using System;

namespace com.beltelor.LORVARELLib.Data {
  public struct Duration {
    public readonly int millis;
    public Duration(int millis) { this.millis = millis; }

    public static Duration fromSeconds(float seconds) => new Duration((int) Math.Round(seconds * 1000));
    public static Duration fromSeconds(int seconds) => new Duration(seconds * 1000);

    public float seconds => millis / 1000f;

    public static Duration operator *(Duration a, float m) => new Duration((int) Math.Round(a.millis * m));
    public static Duration operator *(float m, Duration a) => a * m;

    public override string ToString() => $"{seconds}s";
  }

  public static class DurationExts {
    public static Duration seconds(this int v) => Duration.fromSeconds(v);
    public static Duration seconds(this float v) => Duration.fromSeconds(v);
    public static Duration toDuration(this TimeSpan ts) => new Duration((int) ts.TotalMilliseconds);
  }
}
