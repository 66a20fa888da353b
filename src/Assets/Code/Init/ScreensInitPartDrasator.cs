using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.LocalNotifications;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The Drasator screens: boosts reach the play screen, world buttons show the current mission,
  /// the coin and energy counters hide during a race and the daily reward panel opens over the
  /// start screen.
  /// </summary>
  public class ScreensInitPartDrasator : ScreensInitPartFKR {
    readonly GameType.DataForGameTypeDrasator gameData;
    readonly RectTransform additionalButtonsPanel;
    readonly Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels;
    readonly bool isLevelTestMode;
    readonly DailyRewards dailyRewards;

    public ScreensInitPartDrasator(
      GameType.DataForGameTypeDrasator gameData, ImmutableArray<WorldModel> wModels, ScreensBinding screens,
      Option<RateUs> rateUs, RectTransform additionalButtonsPanel, IRxRef<WorldModel> selectedWorld,
      bool isLevelTestMode, AdsInitPartFKRs ads, Ferr2DT_PathTerrain menuTerrain,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, LORVARELAnalytics analytics,
      Option<ITLPIAB> iabOpt, DialogFactory dialogFactory, GameCoinsModel gameCoins,
      GameCoinsView gameCoinsView, ShopScreen buyCoinsScreen, Promise<IRxVal<bool>> inBuyCoinsScreenPromise,
      AdvancedGameModel fuelGameModel, LocalNotifications notifications, GameEnergyView gameEnergyView,
      Future<Texture2D> mainLogoTextureReplacement,
      Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels,
      DailyRewards dailyRewards, DailyRewardsModel dailyRewardsModel,
      IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig, IRxVal<bool> rewardedAdAvailable
    ) : base(
      screens, wModels, selectedWorld, ads, analytics, iabOpt, dialogFactory, gameCoins, buyCoinsScreen,
      inBuyCoinsScreenPromise, rateUs, mainLogoTextureReplacement, lorvarelConfig
    ) {
      this.gameData = gameData;
      this.additionalButtonsPanel = additionalButtonsPanel;
      this.boostModels = boostModels;
      this.isLevelTestMode = isLevelTestMode;
      this.dailyRewards = dailyRewards;
      dailyRewards.init(dailyRewardsModel, rewardedAdAvailable, gameCoins, analytics, sc.eventStream);
    }

    protected override void initPlay(WorldModel world, LevelId level) =>
      initPlay(world, level, gameData.playerMissions.currentMission(highestLevel(), wModels), isLevelTestMode);

    protected override void initScreens() {
      base.initScreens();
      screens.play.initDrasator(boostModels);
      initMission();
      // A race that completed its mission makes way for the next one.
      screens.play.finished.subscribe(tracker, _ => {
        if (!screens.play.missionCompleted) return;
        gameData.playerMissions.resetMission();
        initMission();
      });
      sc.active.subscribe(tracker, screen => additionalButtonsPanel.gameObject.SetActive(!(screen is PlayScreen)));
      // Whenever the start screen shows; the panel stays shut once today's reward is claimed.
      sc.active.subscribe(tracker, screen => { if (screen == screens.start) dailyRewards.open(); });
    }

    void initMission() =>
      screens.worldSelect.initMission(gameData.playerMissions.currentMission(highestLevel(), wModels), highestLevel());
  }
}
