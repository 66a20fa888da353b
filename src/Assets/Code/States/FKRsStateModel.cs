using System.Collections.Immutable;
using Assets.Code.Daily;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.States {
  /// <summary>
  /// Game-wide state: coins (kept in prefs), daily rewards and whether a rewarded ad can be shown.
  /// </summary>
  public class FKRsStateModel {
    public readonly IRxVal<bool> rewardedAdAvailable;
    public readonly GameCoinsModel gameCoins = new GameCoinsModel(PrefVal.player.integer("coins", 0));
    public readonly DailyRewardsModel dailyRewardsModel = new DailyRewardsModel();

    public FKRsStateModel(IRxVal<bool> rewardedAdAvailable, ImmutableArray<DrasatorBoostModel> boosts) {
      this.rewardedAdAvailable = rewardedAdAvailable;
    }
  }
}
