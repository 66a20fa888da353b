/*
 * Holds one pending float-unit promise per screen in four static classes. Each static constructor
 * creates its promise with Future.async when the class is first used, so all code that reads or
 * completes fetched shares that one instance.
 */
using com.beltelor.LORVARELLib.Concurrent;
using FloatUnit = Assets.Code.Ads.GreedyGame.GreedyGameLORVARELManager.FloatUnit;

namespace Code.Ads.GreedyGame {
  // Each screen's float unit: the manager completes `fetched` once its texture arrives.
  public static class GreedyGameFloatUnitStart {
    public static Promise<FloatUnit> fetched;
    /// <summary>
    /// The out argument sets fetched before any other member of the class runs.
    /// </summary>
    static GreedyGameFloatUnitStart() => Future<FloatUnit>.async(out fetched);
  }

  public static class GreedyGameFloatUnitLevelSelect {
    public static Promise<FloatUnit> fetched;
    static GreedyGameFloatUnitLevelSelect() => Future<FloatUnit>.async(out fetched);
  }

  public static class GreedyGameFloatUnitCarSelect {
    public static Promise<FloatUnit> fetched;
    static GreedyGameFloatUnitCarSelect() => Future<FloatUnit>.async(out fetched);
  }

  public static class GreedyGameFloatUnitLevelFinish {
    public static Promise<FloatUnit> fetched;
    static GreedyGameFloatUnitLevelFinish() => Future<FloatUnit>.async(out fetched);
  }
}
