using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Endless;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Init {
  /// <summary>
  /// Initialises the menu screens, joins them into a flow and shows the start screen.
  /// </summary>
  public class ScreensInitPart {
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
    /// next button leads to level select; a level start goes to loading.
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
      screens.play.finished.subscribe(tracker, _ => sc.changeScreen(screens.levelFinished));
    }

    /// <summary>
    /// Counts the start and shows the loading screen. Loading the level and initialising the play
    /// screen joins here.
    /// </summary>
    protected virtual void startLevel(LevelId level) {
      selectedWorld.value.levelStarted(level);
      sc.changeScreen(screens.loading);
    }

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
      else if (e is ScreenEventBackToStarAndShowAnimation) {
        sc.backTo(screens.start);
        screens.start.resetAnimations();
      }
      else if (e is ScreenEventOpenReviveScreen) sc.changeScreen(screens.revive);
      else if (e is ScreenEventCancelRevive) sc.back();
      else if (e is ScreenEventWorldUnlocked) {
        screens.worldSelect.refresh();
        screens.worldSelect.centerAtWorld(((ScreenEventWorldUnlocked) e).worldNr);
      }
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
