using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code {
  /// <summary>
  /// A level finished, won or lost. The attempts are sent only on the first win of the level.
  /// </summary>
  public class AE_LevelFinished : AE_DrasatorEvent {
    readonly string levelLabel;
    readonly bool won;
    readonly float averageFPS;
    readonly Option<int> attemptsToFirstWin;

    public override string eventName => "Level_Finished";

    public AE_LevelFinished(string levelLabel, bool won, float averageFPS, Option<int> attemptsToFirstWin) {
      this.levelLabel = levelLabel;
      this.won = won;
      this.averageFPS = averageFPS;
      this.attemptsToFirstWin = attemptsToFirstWin;
    }

    public override IDictionary<string, string> flurryParams() =>
      base.flurryParams()
        .addAnd("level", levelLabel)
        .addAnd("won", won ? "Yes" : "No")
        .addAnd("average_fps", ((int) averageFPS).ToString())
        .addOptAnd("attempts_to_first_win", attemptsToFirstWin.map(i => i.ToString()));
  }
}
