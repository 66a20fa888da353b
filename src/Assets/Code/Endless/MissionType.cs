/*
 * Mission kinds. The six named ones take 0–5, and None is fixed at 999.
 */
namespace Assets.Code.Endless {
  public enum MissionType {
    CompleteHighestLevel, CollectCoins, FindObject, DontUsePowerup,
    GoXMetersInEndless, CompleteLevelInXSeconds, None = 999,
  }
}
