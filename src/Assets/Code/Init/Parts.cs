namespace Assets.Code.Init {
  /// <summary>
  /// Optional parts built into the game.
  /// </summary>
  public static class Parts {
    /// <summary>
    /// Whether Android builds carry the OpenIAB billing part.
    /// </summary>
    public static bool openiab = true;
  }
}
