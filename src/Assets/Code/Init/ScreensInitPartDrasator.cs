using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.LocalNotifications;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The Drasator screens: boosts reach the play screen, world buttons show the current mission,
  /// the coin and energy counters hide during a race, a death costs fuel and a level needs fuel to
  /// start.
  /// </summary>
  public class ScreensInitPartDrasator : ScreensInitPartFKR {
    readonly GameType.DataForGameTypeDrasator gameData;
    readonly RectTransform additionalButtonsPanel;
    readonly Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels;
    readonly bool isLevelTestMode;
    readonly AdvancedGameModel fuelGameModel;
    readonly PrefVal<bool> ranOutOfFuelBefore = PrefVal.player.boolean("first_out_of_energy_reported", false);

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
      IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig
    ) : base(
      screens, wModels, selectedWorld, ads, analytics, iabOpt, dialogFactory, gameCoins, buyCoinsScreen,
      inBuyCoinsScreenPromise, rateUs, mainLogoTextureReplacement, lorvarelConfig
    ) {
      this.gameData = gameData;
      this.additionalButtonsPanel = additionalButtonsPanel;
      this.boostModels = boostModels;
      this.isLevelTestMode = isLevelTestMode;
      this.fuelGameModel = fuelGameModel;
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
      screens.play.state.subscribe(tracker, state => {
        if (state == PlayScreen.PlayState.LOST) died();
      });
    }

    /// <summary>
    /// A death costs fuel; one that leaves none reports it, the first time ever also as the first.
    /// </summary>
    void died() {
      fuelGameModel.died();
      if (fuelGameModel.currentFuel.value > 0) return;
      var world = selectedWorld.value.name;
      var level = currentLevel.value + 1;
      analytics.report(new AE_OutOfEnergyEvent(world, level));
      if (!ranOutOfFuelBefore.value) analytics.report(new AE_FirstOutOfEnergyEvent(world, level));
      ranOutOfFuelBefore.value = true;
    }

    /// <summary>
    /// With no fuel nothing loads: the shop opens on its energy tab.
    /// </summary>
    protected override void startLevel(LevelId level) {
      if (fuelGameModel.currentFuel.value > 0) base.startLevel(level);
      else sc.changeScreen(shopScreen, new ShopScreen.TabIntent(ScreenEventOpenShop.Tab.Energy));
    }

    protected override void onEvent(ScreenEvent e) {
      base.onEvent(e);
      if ((e as ScreenEventRefillClicked)?.mode != ScreenEventRefillClicked.Mode.WatchAd) return;
      fuelGameModel.fill();
      analytics.report(new AE_BuyEnergyAds(WorldModel.countLevelsCompleted(wModels)));
    }

    void initMission() =>
      screens.worldSelect.initMission(gameData.playerMissions.currentMission(highestLevel(), wModels), highestLevel());
  }
}
