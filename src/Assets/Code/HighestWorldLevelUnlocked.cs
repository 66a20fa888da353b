using Assets.Code.Endless;

namespace Assets.Code {
  /// <summary>
  /// The furthest world and level the player may play, as analytics reports it.
  /// </summary>
  public struct HighestWorldLevelUnlocked {
    public readonly PlayerMissions.WorldLevelId value;
    public HighestWorldLevelUnlocked(PlayerMissions.WorldLevelId value) { this.value = value; }
    public override string ToString() => $"{nameof(HighestWorldLevelUnlocked)}({value})";
  }
}
