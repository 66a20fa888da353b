namespace Assets.Code {
  /// <summary>
  /// Build switches; debug builds turn them on.
  /// </summary>
  public static class Defines {
    public static bool ALL_WORLDS_UNLOCKED = false;
  }
}
