using Assets.Code.Endless;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Models {
  /// <summary>
  /// What happened in one finished race, as the play screen reports it.
  /// </summary>
  public class LevelCompletedData {
    public readonly bool won;
    public readonly int coins, achievementStars, drasatorEventsActivated, totalDrasatorEvents, puzzlePartsCollected;
    public readonly float time, averageFPS, distance;
    public readonly Option<LevelCompletedAdvancedData> advanced;
    public readonly EndlessLevel.GameMode gameMode;

    public LevelCompletedData(
      bool won, int coins, int achievementStars, int clickedGoTimes, int drasatorEventsActivated,
      int totalDrasatorEvents, int puzzlePartsCollected, float time, float averageFPS,
      Option<LevelCompletedAdvancedData> advanced, float distance, Option<FinishPlace> finishPlace,
      EndlessLevel.GameMode gameMode
    ) {
      this.won = won;
      this.coins = coins;
      this.achievementStars = achievementStars;
      this.drasatorEventsActivated = drasatorEventsActivated;
      this.totalDrasatorEvents = totalDrasatorEvents;
      this.puzzlePartsCollected = puzzlePartsCollected;
      this.time = time;
      this.averageFPS = averageFPS;
      this.advanced = advanced;
      this.distance = distance;
      this.gameMode = gameMode;
    }

    /// <summary>
    /// Flips and stars need at least the goal; time needs the race done within the goal seconds.
    /// Flips count only with advanced data.
    /// </summary>
    public bool checkAchievement(WorldBinding.Achievement a) {
      switch (a.type) {
        case WorldBinding.AchievementType.BACKFLIPS: return advanced.exists(d => d.backflips >= a.goal);
        case WorldBinding.AchievementType.FRONTFLIPS: return advanced.exists(d => d.frontflips >= a.goal);
        case WorldBinding.AchievementType.STAR: return achievementStars >= a.goal;
        case WorldBinding.AchievementType.TIME: return time <= a.goal;
        default: return false;
      }
    }
  }

  /// <summary>
  /// The stars of an advanced level after a win: finishing, the two level achievements and the
  /// perfect run, each one already had, got now or still missing.
  /// </summary>
  public struct AdvancedLevelResult {
    public enum StarState { NOT_GOT, GOT_BEFORE, GOT_NOW }

    public readonly StarState finished, star1, star2, star3;
    public readonly bool newBestTime;

    public AdvancedLevelResult(StarState finished, StarState star1, StarState star2, StarState star3, bool newBestTime) {
      this.finished = finished;
      this.star1 = star1;
      this.star2 = star2;
      this.star3 = star3;
      this.newBestTime = newBestTime;
    }

    public static StarState calcStarState(bool hadBefore, bool gotNow) =>
      hadBefore ? StarState.GOT_BEFORE : gotNow ? StarState.GOT_NOW : StarState.NOT_GOT;

    public override string ToString() =>
      $"{nameof(AdvancedLevelResult)}[{finished}, {star1}, {star2}, {star3}, {nameof(newBestTime)}: {newBestTime}]";
  }
}
