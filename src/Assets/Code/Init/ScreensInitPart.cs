using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Currency;
using Assets.Code.Endless;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.Unlock;
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code.Init {
  /// <summary>
  /// Initialises the menu screens, joins them into a flow and shows the start screen.
  /// </summary>
  public abstract class ScreensInitPart {
    protected readonly ScreensBinding screens;
    protected readonly ImmutableArray<WorldModel> wModels;
    protected readonly AdsInitPart ads;
    protected readonly LORVARELAnalytics analytics;
    protected readonly Option<ITLPIAB> iabOpt;
    protected readonly DialogFactory dialogFactory;
    protected readonly IDisposableTracker tracker = NeverDisposeDisposableTracker.instance;
    /// <summary>
    /// The boost chosen for the next race, shared by every screen.
    /// </summary>
    protected readonly IRxRef<DrasatorPlayUI.BoostType> boostType = RxRef.a(DrasatorPlayUI.BoostType.NONE);

    public readonly ScreenController sc;
    /// <summary>
    /// Must hold a world before init: forwarders build their child from it.
    /// </summary>
    public readonly IRxRef<WorldModel> selectedWorld;
    public readonly bool useParentalGate;
    /// <summary>
    /// The level last started; restart plays it again and next plays the one after it.
    /// </summary>
    protected LevelId currentLevel;

    public ScreensInitPart(
      ScreensBinding screens, ImmutableArray<WorldModel> wModels, IRxRef<WorldModel> selectedWorld,
      AdsInitPart ads, LORVARELAnalytics analytics, Option<ITLPIAB> iabOpt, DialogFactory dialogFactory,
      bool useParentalGate
    ) {
      this.screens = screens;
      this.wModels = wModels;
      this.selectedWorld = selectedWorld;
      this.ads = ads;
      this.analytics = analytics;
      this.iabOpt = iabOpt;
      this.dialogFactory = dialogFactory;
      this.useParentalGate = useParentalGate;
      sc = new ScreenController(screens.background);
    }

    /// <summary>
    /// Screens added after the first one of the binding, e.g. the shop.
    /// </summary>
    protected virtual IEnumerable<Screen> additionalScreens => Enumerable.Empty<Screen>();

    public void init() {
      // Level scenes replace the loaded scene; the menu stays across them.
      Object.DontDestroyOnLoad(screens.gameObject);
      screens.init(additionalScreens);
      foreach (var screen in screens.allScreens)
        screen.bind(sc, selectedWorld, analytics, boostType, dialogFactory, onForwardedScreen);
      initScreens();
      sc.eventStream.subscribe(tracker, onEvent);
      ASync.EveryFrame(screens, () => {
        sc.tick();
        return true;
      });
      sc.changeScreen(screens.start);
    }

    /// <summary>
    /// Start leads to world select; an unlocked world is selected and leads to car select, whose
    /// next button leads to level select; a level start goes to loading, then to the race, whose
    /// end leads to the level finished screen. A puzzle part picked up counts for the race's world;
    /// camera offset events move the race camera.
    /// </summary>
    protected virtual void initScreens() {
      screens.worldSelect.init(wModels, dialogFactory);
      screens.settings.init(iabOpt);
      screens.start.start.onClick.subscribe(tracker, _ => sc.changeScreen(screens.worldSelect));
      screens.worldSelect.worldClick.subscribe(tracker, world => {
        selectedWorld.value = world;
        sc.changeScreen(screens.carSelect);
      });
      screens.carSelect.next.onClick.subscribe(tracker, _ => sc.changeScreen(screens.levelSelect));
      screens.levelSelect.levelStart.subscribe(tracker, startLevel);
      screens.play.finished.subscribe(tracker, levelFinished);
      screens.play.puzzlePartPickedUp.subscribe(tracker, _ => selectedWorld.value.binding.puzzlePartsCollected.value++);
      MoveCameraOffsetOverTime.onEvent_.subscribe(
        tracker, e => screens.play.customCameraOffset = new CameraOffsetData(e.offset, e.duration)
      );
    }

    /// <summary>
    /// Counts the start, shows the loading screen and loads the level's scene; once it is loaded
    /// the play screen is initialised on it and shown.
    /// </summary>
    protected virtual void startLevel(LevelId level) {
      var world = selectedWorld.value;
      currentLevel = level;
      world.levelStarted(level);
      sc.changeScreen(screens.loading);
      System.Action<Scene, LoadSceneMode> onLoaded = null;
      onLoaded = (scene, mode) => {
        SceneManager.sceneLoaded -= onLoaded;
        initPlay(world, level);
        sc.changeScreen(screens.play);
      };
      SceneManager.sceneLoaded += onLoaded;
      SceneManager.LoadScene(world.getSceneName(level).name);
    }

    /// <summary>
    /// Initialises the play screen on the loaded level.
    /// </summary>
    protected abstract void initPlay(WorldModel world, LevelId level);

    /// <summary>
    /// Records the result and shows it. Finishing the last level of a world the first time
    /// reports the world completed and unlocks the next world.
    /// </summary>
    void levelFinished(LevelCompletedData data) {
      var world = selectedWorld.value;
      var wasCompleted = world.levelsCompleted.value;
      var advanced = world.levelCompleted(currentLevel, data);
      var worldCompleted =
        wasCompleted < world.binding.numberOfLevels && world.levelsCompleted.value >= world.binding.numberOfLevels;
      if (worldCompleted) analytics.report(new AE_WorldCompleted(world.worldNr.ToString()));
      var next = wModels.FirstOrDefault(w => w.worldNr == world.worldNr + 1);
      var nextUnlocked = (next != null && !next.isUnlocked.value && worldCompleted).opt(next);
      foreach (var w in nextUnlocked) w.unlockPermanently();
      sc.changeScreen(screens.levelFinished);
      screens.levelFinished.currentScreen.refresh(
        currentLevel, data, advanced, F.none<Tpl<GameCoinsModel, GameCoinsView>>(),
        nextUnlocked.map(w => w.worldNr), finishedExit
      );
    }

    /// <summary>
    /// Runs as the finished screen is left by its next, restart or home button.
    /// </summary>
    protected virtual void finishedExit(bool next, bool restart) {}

    /// <summary>
    /// Runs on each child screen a forwarder builds for a world.
    /// </summary>
    protected virtual void onForwardedScreen(ForwardedScreen screen) {}

    /// <summary>
    /// Events no screen handles itself; the controller already handles ScreenEventBackClicked.
    /// </summary>
    protected virtual void onEvent(ScreenEvent e) {
      if (e is ScreenEventHomeClicked) sc.backTo(screens.start);
      else if (e is ScreenEventCarSelectClicked) sc.backTo(screens.carSelect);
      else if (e is ScreenEventBackToStartAndShowAnimation) {
        sc.backTo(screens.start);
        screens.start.resetAnimations();
      }
      else if (e is ScreenEventOpenReviveScreen) sc.changeScreen(screens.revive);
      else if (e is ScreenEventRevive) {
        sc.back();
        screens.play.continueGame();
      }
      else if (e is ScreenEventCancelRevive) {
        sc.back();
        screens.play.levelEnded(false);
      }
      else if (e is ScreenEventRestartClicked) startLevel(currentLevel);
      else if (e is ScreenEventNextLevelClicked) {
        var next = new LevelId(currentLevel.value + 1);
        if (next.value < selectedWorld.value.binding.numberOfLevels) startLevel(next);
        else sc.backTo(screens.worldSelect);
      }
      else if (e is StartScreenBack) Application.Quit();
    }

    /// <summary>
    /// The last unlocked world and the level after its completed ones (both 1-based).
    /// </summary>
    public PlayerMissions.WorldLevelId highestLevel() {
      var world = wModels.Last(w => w.isUnlocked.value);
      return new PlayerMissions.WorldLevelId(world.worldNr, (uint) world.levelsCompleted.value + 1);
    }

    public HighestWorldLevelUnlocked highestWorldLevelUnlocked() => new HighestWorldLevelUnlocked(highestLevel());

    /// <summary>
    /// Shows or hides the buy-all buttons; `clickable` turns their click forwarding on or off.
    /// </summary>
    public void buyAllSetActive(
      bool active, bool clickable, ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, ScreensBinding binding
    ) {
      foreach (var screen in buyWholeGameScreens) {
        screen.buyAllContent.gameObject.SetActive(active);
        screen.buyAllContent.enabled = clickable;
      }
    }
  }
}
