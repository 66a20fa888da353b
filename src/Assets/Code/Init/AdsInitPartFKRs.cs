/*
 * A variant of the ads setup that also keeps the world models, so that one world can be unlocked
 * until local midnight. The world is chosen by the day of the year, which rotates the pick through
 * all worlds.
 */
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Models;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using System;
using System.Collections.Immutable;

namespace Assets.Code.Init {
  public class AdsInitPartFKRs : AdsInitPart {
    public AdsInitPartFKRs(OfferwallButtonPositions offerwall, ImmutableArray<WorldModel> wModels,
      LORVARELAnalytics analytics,
      Future<LORVARELConfig> lorvarelConfigF,
      Option<GreedyGameLORVARELManager> greedyGameManager,
      Either<IDelayedInitSubsystem<LORVARELAds>, Option<IBeltarixApi>> adsSystem
    ) : base(offerwall, analytics, lorvarelConfigF, greedyGameManager, adsSystem) {
      this.wModels = wModels;
    }

    static void doDayUnlocks(ImmutableArray<WorldModel> wModels) {
      var now = DateTime.Now;
      var dayNum = now.DayOfYear; // in range of 1-366
      // Rotates by day of year: with 4 worlds, day 33 gives index 1. An empty array makes the
      // modulo divide by zero.
      var worldNum = dayNum % wModels.Length;
      var world = wModels[worldNum];
      // Seconds until local midnight: at 22:30:15 this gives 45 + 29*60 + 1*3600 = 5385.
      var secondsLeft = 60 - now.Second;
      secondsLeft += (59 - now.Minute) * 60;
      secondsLeft += (23 - now.Hour) * 60*60;
      world.unlockTimed(secondsLeft);
    }

    readonly ImmutableArray<WorldModel> wModels;
  }
}
