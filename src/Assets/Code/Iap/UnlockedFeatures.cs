using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Iap {
  /// <summary>
  /// Features the player unlocked for good, kept in prefs.
  /// </summary>
  public class UnlockedFeatures {
    public readonly PrefVal<bool> infiniteFuel = PrefVal.player.boolean("unlocked-infinite-fuel", false);
  }
}
