using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Endless;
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
  /// the mission popup shows the race's mission events, the coin and energy counters hide during
  /// a race, the daily reward panel opens over the start screen, a death costs fuel and a level needs
  /// fuel to start, and the race's start, end, finished screen taps and video revives are reported.
  /// </summary>
  public class ScreensInitPartDrasator : ScreensInitPartFKR {
    readonly GameType.DataForGameTypeDrasator gameData;
    readonly RectTransform additionalButtonsPanel;
    readonly Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels;
    readonly bool isLevelTestMode;
    readonly DailyRewards dailyRewards;
    readonly AdvancedGameModel fuelGameModel;
    bool restartClicked;
    AE_RaceStart.AttemptType attempt;
    string startPage;
    RaceEventData raceData;
    Option<MissionDataWithDesc> raceMission = F.none<MissionDataWithDesc>();
    int videoRevives;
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
      this.fuelGameModel = fuelGameModel;
    }

    /// <summary>
    /// A start is RETRY when restart asks for it, else NEW; its page is the screen it is asked from.
    /// With no fuel nothing loads: the shop opens on its energy tab.
    /// </summary>
    protected override void startLevel(LevelId level) {
      attempt = restartClicked ? AE_RaceStart.AttemptType.RETRY : AE_RaceStart.AttemptType.NEW;
      restartClicked = false;
      startPage = sc.active.value.analyticsScreenName;
      if (fuelGameModel.currentFuel.value > 0) base.startLevel(level);
      else sc.changeScreen(shopScreen, new ShopScreen.TabIntent(ScreenEventOpenShop.Tab.Energy));
    }

    /// <summary>
    /// The race's mission is the current one when it is for this level, as the play screen tracks it.
    /// </summary>
    protected override void initPlay(WorldModel world, LevelId level) {
      var mission = gameData.playerMissions.currentMission(highestLevel(), wModels);
      var at = PlayerMissions.WorldLevelId.convertNrToWorldLevelId(world.worldNr, (uint) level.value);
      raceMission = mission.filter(m => m.isMissionForWorldLevel(at, highestLevel()));
      raceData = world.raceEventData(level.value + 1, raceMission.isSome);
      videoRevives = 0;
      initPlay(world, level, mission, isLevelTestMode);
      analytics.report(new AE_RaceStart(
        raceData, attempt, Object.FindObjectOfType<EndlessLevel>()?.gameMode ?? EndlessLevel.GameMode.Normal, gameCoins.coins, boostType.value,
        boostModels[DrasatorPlayUI.BoostType.BOOST].level.value.ToString(), startPage
      ));
    }

    MissionData raceMissionData =>
      new MissionData(screens.play.missionCompleted, raceMission.map(m => m.data.type), raceMission.map(m => m.description));

    protected override void initScreens() {
      base.initScreens();
      screens.play.initDrasator(boostModels);
      initMission();
      screens.play.finished.subscribe(tracker, data => {
        // The game has no coin revives, leaderboard rank or video icon on the finished screen.
        analytics.report(new AE_RaceEnd(
          raceData, data.gameMode, gameCoins.coins, raceMissionData, F.none<int>(), data.coins, 0, data.puzzlePartsCollected,
          data.drasatorEventsActivated, data.totalDrasatorEvents, 0, videoRevives, fuelGameModel.currentFuel.value <= 0,
          (int) data.time, (int) data.distance, data.won, false, false
        ));
        // A race that completed its mission makes way for the next one.
        if (!screens.play.missionCompleted) return;
        gameData.playerMissions.resetMission();
        initMission();
      });
      // The mission popup goes with the screen it shows over: the race, or the finished screen for its summary.
      sc.active.subscribe(tracker, screen => {
        additionalButtonsPanel.gameObject.SetActive(!(screen is PlayScreen));
        screens.missionPopup.gameObject.SetActive(false);
        // The panel stays shut once today's reward is claimed.
        if (screen == screens.start) dailyRewards.open();
      });
      screens.play.state.subscribe(tracker, state => {
        if (state == PlayScreen.PlayState.LOST) died();
      });
    }

    protected override void finishedExit(bool next, bool restart) => analytics.report(new AE_RaceEndTap(
      raceData, next ? AE_RaceEndTap.ButtonTap.NEXT : restart ? AE_RaceEndTap.ButtonTap.RESTART : AE_RaceEndTap.ButtonTap.HOME,
      screens.play.missionCompleted
    ));

    /// <summary>
    /// A death costs fuel; one that leaves none reports it, the first time ever also as the first.
    /// </summary>
    void died() {
      fuelGameModel.died();
      if (fuelGameModel.currentFuel.value > 0) return;
      var worldName = selectedWorld.value.name;
      var level = currentLevel.value + 1;
      analytics.report(new AE_OutOfEnergyEvent(worldName, level));
      if (!ranOutOfFuelBefore.value) analytics.report(new AE_FirstOutOfEnergyEvent(worldName, level));
      ranOutOfFuelBefore.value = true;
    }

    protected override void onEvent(ScreenEvent e) {
      if (e is ScreenEventRestartClicked) restartClicked = true;
      var revive = e as ScreenEventRevive;
      if (revive != null && revive.type == ScreenEventRevive.ReviveType.AD) {
        videoRevives++;
        analytics.report(new AE_ReviveByAd(raceData, raceMissionData));
      }
      var mission = e as ScreenEventMission;
      if (mission != null)
        screens.missionPopup.show(mission, mission.mode == ScreenEventMission.PopupMode.Complete || screens.play.missionCompleted);
      base.onEvent(e);
      if ((e as ScreenEventRefillClicked)?.mode != ScreenEventRefillClicked.Mode.WatchAd) return;
      fuelGameModel.fill();
      analytics.report(new AE_BuyEnergyAds(WorldModel.countLevelsCompleted(wModels)));
    }

    void initMission() =>
      screens.worldSelect.initMission(gameData.playerMissions.currentMission(highestLevel(), wModels), highestLevel());
  }
}
