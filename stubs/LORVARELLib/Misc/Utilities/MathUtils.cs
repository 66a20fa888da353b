// Stand-in for the outside library's math helpers.
namespace com.beltelor.LORVARELLib.Utilities {
  public static class MathUtils {
    /// Maps a value linearly from the range [from1, to1] onto [from2, to2] (not clamped).
    public static float remap(float value, float from1, float to1, float from2, float to2) =>
      from2 + (value - from1) * (to2 - from2) / (to1 - from1);
  }
}
