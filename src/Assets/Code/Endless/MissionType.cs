namespace Assets.Code.Endless {
  public enum MissionType {
    CompleteHighestLevel, CollectCoins, FindObject, DontUsePowerup,
    /// <summary>
    /// None is set to 999 so that missions appended later do not take its value.
    /// </summary>
    GoXMetersInEndless, CompleteLevelInXSeconds, None = 999,
  }
}
