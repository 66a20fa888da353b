using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars;
using Assets.Code.Currency;
using Assets.Code.Endless;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayUI;
using Assets.Code.UI;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELGame.Services;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using WL = Assets.Code.Endless.PlayerMissions.WorldLevelId;

namespace Tests {
  public class ScreensTests {
    internal static GameObject go(string name, GameObject parent = null) {
      var g = new GameObject(name);
      if (parent) g.transform.SetParent(parent.transform, false);
      return g;
    }
    internal static C add<C>(string name, GameObject parent) where C : Component => go(name, parent).AddComponent<C>();
    static UIClickForwarder button(string name, GameObject parent) => add<UIClickForwarder>(name, parent);
    static Text text(GameObject d) => d.GetComponentsInChildren<Text>(true).First(t => t.name == "Text");

    static DialogBinding dialogPrefab() {
      var d = new GameObject("Dialog", typeof(RectTransform)).AddComponent<DialogBinding>();
      GameObject btn(string n) { var b = go(n, d.gameObject); add<Text>("Label", b); return b; }
      var input = add<InputField>("Input", d.gameObject);
      input.placeholder = add<Text>("Placeholder", input.gameObject);
      return d.set("text", add<Text>("Text", d.gameObject)).set("closeButton", btn("Close")).set("button1", btn("B1"))
        .set("button2", btn("B2")).set("_overlay", go("Overlay", d.gameObject)).set("input", input);
    }

    static DialogBinding[] shown() => Object.FindObjectsOfType<DialogBinding>().Where(d => d.name != "Dialog").ToArray();

    static ScreenController controller(List<ScreenEvent> events) {
      var sc = new ScreenController(go("Background"));
      sc.eventStream.subscribe(events.Add);
      return sc;
    }

    static S bound<S>(S screen, ScreenController sc, LORVARELAnalytics analytics, DialogFactory dialogs = null) where S : Screen {
      screen.bind(sc, RxRef.a<WorldModel>(null), analytics, RxRef.a(DrasatorPlayUI.BoostType.NONE), dialogs, _ => { });
      return screen;
    }

    [Fact]
    public void J22_Dialogs_short_info_yes_no_input_and_floating_window_over_one_pooled_binding() {
      Engine.reset();
      var prefab = dialogPrefab();
      prefab.gameObject.SetActive(false);
      var factory = new DialogFactory(prefab, go("Dialogs").transform);
      var clicks = 0;
      factory.createShortInfo("Hello", "Close", ModalDialog.ButtonColor.ORANGE, 300, () => clicks++);
      var d = Assert.Single(shown());
      Assert.Equal("Hello", text(d.gameObject).text);
      Assert.Equal("Close", d.get<GameObject>("button1").GetComponentInChildren<Text>().text);
      Assert.False(d.get<GameObject>("button2").activeSelf);
      Assert.Equal(300, d.GetComponent<RectTransform>().sizeDelta.y);
      Engine.click(d.get<GameObject>("button1"));
      Assert.Equal(1, clicks);
      Assert.Empty(shown());

      // Yes/no reuses the handed-back binding; the old dialog's action never runs again.
      var answer = "";
      ModalDialog.run("Sure?", new These<ModalDialog.ButtonData, ModalDialog.ButtonData>(
          new ModalDialog.ButtonData("Yes", ModalDialog.ButtonColor.GREEN, new ModalDialog.BA_Code(() => answer += "yes")),
          new ModalDialog.ButtonData("No", ModalDialog.ButtonColor.ORANGE, new ModalDialog.BA_Code(() => answer += "no"))),
        factory.pool, ModalDialog.BA_NoOp.instance);
      Assert.Same(d, Assert.Single(shown()));
      Assert.True(d.get<GameObject>("button2").activeSelf);
      Engine.click(d.get<GameObject>("button2"));
      Assert.Equal("no", answer);
      Assert.Equal(1, clicks);

      ModalInputDialog.runInput("Code?", "type here", new These<ModalInputDialog.ButtonData, ModalInputDialog.ButtonData>(
          new ModalInputDialog.ButtonData("OK", ModalDialog.ButtonColor.GREEN, s => new ModalDialog.BA_Code(() => answer = s))),
        factory.pool, ModalDialog.BA_NoOp.instance);
      var input = d.get<InputField>("input");
      Assert.Equal("type here", ((Text) input.placeholder).text);
      input.text = "abc";
      Engine.click(d.get<GameObject>("button1"));
      Assert.Equal("abc", answer);

      var window = FloatingWindow.a("Note", factory.pool);
      Assert.Equal("Note", text(d.gameObject).text);
      Assert.False(d.overlay.activeSelf || d.get<GameObject>("button1").activeSelf || input.gameObject.activeSelf);
      window.Dispose();
      Assert.Empty(shown());
    }

    internal static StartScreen startScreen(GameObject parent) {
      var s = add<StartScreen>("Start", parent);
      s.start = button("Play", s.gameObject);
      return s.set("playButton", s.start.gameObject).set("banner", go("Banner", s.gameObject)).set("vootTv", go("Voot", s.gameObject))
        .set("logo", add<Image>("Logo", s.gameObject)).set("ggLogo", add<Image>("GG logo", s.gameObject))
        .set("offerwallButton", button("Offerwall", s.gameObject));
    }

    [Fact]
    public void J25_StartScreen_reports_home_offerwall_logo_and_back() {
      Engine.reset();
      var events = new List<ScreenEvent>();
      var sc = controller(events);
      var analytics = new LORVARELAnalytics();
      var start = bound(startScreen(null), sc, analytics, new DialogFactory(dialogPrefab(), go("Dialogs").transform));
      var api = new BeltarixApiStandIn { offerwallAvailable = true };
      var coins = new GameCoinsModel(RxRef.a(10));
      start.init(F.none<RateUs>(), Future.unfulfilled<LORVARELConfig>(), F.none<LogoUIBinding>(), null,
        Future<Texture2D>.async(out var logo), F.some<IBeltarixApi>(api), coins);
      sc.changeScreen(start);
      Assert.Contains("Home_Screen", analytics.beltarix.names);
      var offerwall = start.get<UIClickForwarder>("offerwallButton");
      Assert.True(offerwall.gameObject.activeSelf);
      Engine.click(offerwall.gameObject);
      Assert.Equal(1, api.showOfferWallRequests);

      api.offerCompleted(50);
      Assert.Equal(60, coins.coins);
      Assert.Equal(2, shown().Length);
      api.offerFailed("down");
      Assert.Equal(60, coins.coins);
      Assert.Equal(4, shown().Length);

      Assert.False(start.get<Image>("ggLogo").gameObject.activeSelf);
      logo.complete(new Texture2D(4, 4));
      Assert.True(start.get<Image>("ggLogo").gameObject.activeSelf);
      Assert.False(start.get<Image>("logo").enabled);

      Input.keysDown.Add(KeyCode.Escape);
      sc.tick();
      Assert.Same(StartScreenBack.instance, Assert.Single(events));

      api.offerwallAvailable = false;
      start.disable();
      start.enable(null);
      Assert.False(offerwall.gameObject.activeSelf);

      // The game started with the TD ads service: a completed offer credits its coins.
      Kit.newRun();
      var game = StartScene.build();
      game.beltarixAds = true;
      Engine.frames(10);
      game.beltarix.offerCompleted(50);
      Assert.Equal("50", game.additionalButtonsPanel.GetComponentInChildren<GameCoinsView>().get<Text>("amount").text);
    }

    static WorldModel world(uint nr, string title, LORVARELAnalytics analytics, bool unlocked) {
      var b = Kit.make<WorldBinding>("World " + nr);
      b.prefix = "w" + nr;
      b.numberOfLevels = 1;
      b.iapData = new IAP("w" + nr, IAP.Type.NonConsumable, title, 99);
      var w = new WorldModel(F.none<IAPStateProvider>(), b, ImmutableArray<CarsSkinModel>.Empty, analytics, nr);
      if (unlocked) w.unlockTemporary();
      return w;
    }

    internal static WorldSelectScreen worldSelect(GameObject parent) {
      var s = add<WorldSelectScreen>("World select", parent);
      var b = add<WorldButton>("World button", s.gameObject);
      b.worldIcon = go("Icon", b.gameObject).transform;
      b.set("index", add<Text>("Index", b.gameObject)).set("worldName", add<Text>("Name", b.gameObject))
        .set("locked", go("Locked", b.gameObject)).set("missionLabel", go("Mission", b.gameObject));
      return s.set("grid", go("Grid", s.gameObject)).set("button", b).set("scrollRect", add<ScrollRect>("Scroll", s.gameObject))
        .set("noAdsObjectsToDisable", new[] { go("No ads", s.gameObject) });
    }

    [Fact]
    public void J26_WorldSelect_buttons_locked_dialog_click_mission_labels_and_scroll() {
      Engine.reset();
      var analytics = new LORVARELAnalytics();
      var worlds = ImmutableArray.Create(world(1, "Jungle", analytics, true), world(2, "Desert", analytics, false));
      var factory = new DialogFactory(dialogPrefab(), go("Dialogs").transform);
      var screen = bound(worldSelect(null), controller(new List<ScreenEvent>()), analytics);
      screen.init(worlds, factory);
      var buttons = screen.get<GameObject>("grid").GetComponentsInChildren<WorldButton>();
      Assert.Equal(new[] { "1", "2" }, buttons.Select(b => b.get<Text>("index").text));
      Assert.Equal(new[] { false, true }, buttons.Select(b => b.get<GameObject>("locked").activeSelf));
      var clicked = new List<WorldModel>();
      screen.worldClick.subscribe(clicked.Add);

      Engine.click(buttons[1].gameObject);
      Assert.Empty(clicked);
      Assert.Equal("To unlock this world finish Jungle", text(Assert.Single(shown()).gameObject).text);
      Engine.click(buttons[0].gameObject);
      Assert.Same(worlds[0], Assert.Single(clicked));

      worlds[1].unlockTemporary();
      screen.refresh();
      Assert.False(buttons[1].get<GameObject>("locked").activeSelf);
      var mission = new MissionDataWithDesc(new Assets.Code.Endless.MissionData(MissionType.CompleteHighestLevel, 1,
        F.none<WL>(), new WL(2, 1), F.none<WL>()), "finish");
      screen.initMission(mission.some(), new WL(2, 1));
      Assert.Equal(new[] { false, true }, buttons.Select(b => b.get<GameObject>("missionLabel").activeSelf));
      screen.centerAtWorld(4);
      Assert.Equal(.65f, screen.get<ScrollRect>("scrollRect").horizontalNormalizedPosition);
      screen.disableNoAds();
      Assert.False(screen.get<GameObject[]>("noAdsObjectsToDisable")[0].activeSelf);
    }

    internal static SettingsScreen settings(GameObject parent) {
      var s = add<SettingsScreen>("Settings", parent);
      s.restorePurchases = button("Restore", s.gameObject);
      s.close = button("Close", s.gameObject);
      s.redeemField = add<InputField>("Redeem", s.gameObject);
      return s.set("redeemCodeLine", go("Redeem line", s.gameObject));
    }

    [Fact]
    public void J27_Settings_restore_only_on_android_with_billing_close_goes_back() {
      Engine.reset();
      var analytics = new LORVARELAnalytics();
      var sc = controller(new List<ScreenEvent>());
      BillingStandIn iab(bool ok) => new BillingStandIn(new TLPIAB.InitData(new TLPIAB.AndroidInitData("key")), ok);
      var billing = iab(true);
      var desktop = bound(settings(null), sc, analytics);
      desktop.init(F.some<ITLPIAB>(billing));
      Assert.False(desktop.restorePurchases.gameObject.activeSelf);
      Assert.False(desktop.get<GameObject>("redeemCodeLine").activeSelf);

      Application.platform = RuntimePlatform.Android;
      var unsupported = bound(settings(null), sc, analytics);
      unsupported.init(F.some<ITLPIAB>(iab(false)));
      Assert.False(unsupported.restorePurchases.gameObject.activeSelf);

      var android = bound(settings(null), sc, analytics);
      android.init(F.some<ITLPIAB>(billing));
      Assert.True(android.restorePurchases.gameObject.activeSelf);
      Engine.click(android.restorePurchases.gameObject);
      Assert.Equal(1, billing.restoreRequests);

      // Close pushes one step back: the controller returns to the screen before.
      sc.changeScreen(desktop);
      sc.changeScreen(android);
      Engine.click(android.close.gameObject);
      Assert.Same(desktop, sc.active.value);
      Assert.False(android.gameObject.activeSelf);
    }

    [Fact]
    public void J31_ScreensBinding_hides_every_screen_and_puts_extra_screens_after_the_first() {
      Engine.reset();
      var b = Build.binding();
      var shop1 = Kit.make<ShopScreen>("Shop 1");
      var shop2 = Kit.make<ShopScreen>("Shop 2");
      b.init(new Screen[] { shop1, shop2 });
      Assert.Equal(12, b.allScreens.Length);
      Assert.All(b.allScreens, s => Assert.False(s.gameObject.activeSelf));
      Assert.Same(b.start.transform.parent, shop1.transform.parent);
      Assert.Equal(1, shop2.transform.GetSiblingIndex());
      Assert.Equal(2, shop1.transform.GetSiblingIndex());
    }
    [Fact]
    public void ScreensPart_routes_start_world_car_level_race_finish_restart_revive_and_home() {
      Engine.reset();
      var r = new RaceScene(30);
      var analytics = new LORVARELAnalytics();
      var w2 = world(2, "Desert", analytics, false);
      var race = r.get<WorldBinding>("world");
      race.prefix = "w1"; race.numberOfLevels = 1; race.carPrefab = r.get<Car>("carPrefab"); race.riders = r.anims;
      race.drasatorEventClickedSound = ScriptableObject.CreateInstance<Assets.modules.module_sounds.SoundInfo>();
      var w1 = new WorldModel(F.none<IAPStateProvider>(), race, ImmutableArray<CarsSkinModel>.Empty, analytics, 1);
      w1.unlockTemporary();
      var b = Build.binding(r.ps);
      // The prefabs outlive scene loads; the host builds each loaded level scene's objects.
      foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
        if (root != b.gameObject && root.name != "Level" && root.name != "Part" && root.name != "Endless") Object.DontDestroyOnLoad(root);
      System.Action<Scene, LoadSceneMode> host = (scene, _) => { if (scene.name == "w1-1") RaceScene.buildLevel(30); };
      SceneManager.sceneLoaded += host;
      var worlds = ImmutableArray.Create(w1, w2);
      var ads = new AdsInitPart(new OfferwallButtonPositions(), analytics, Future.unfulfilled<LORVARELConfig>(),
        F.none<GreedyGameLORVARELManager>(), F.right<IDelayedInitSubsystem<LORVARELAds>, Option<IBeltarixApi>>(F.none<IBeltarixApi>()));
      Future<IRxVal<bool>>.async(out var inShop);
      var part = new ScreensInitPartFKR(b, worlds, RxRef.a(w1), ads, analytics, F.none<ITLPIAB>(),
        new DialogFactory(dialogPrefab(), go("Dialogs").transform), r.coins, Kit.make<ShopScreen>("Shop"), inShop,
        F.none<RateUs>(), Future.unfulfilled<Texture2D>(), new DelayedInitSubsystem<LORVARELConfig>());
      part.init();
      var sc = part.sc;
      Assert.Same(b.start, sc.active.value);

      Engine.click(b.start.start.gameObject);
      Assert.Same(b.worldSelect, sc.active.value);
      Engine.click(b.worldSelect.get<GameObject>("grid").GetComponentsInChildren<WorldButton>()[0].gameObject);
      Assert.Same(b.carSelect, sc.active.value);
      Engine.click(b.carSelect.next.gameObject);
      Assert.Same(b.levelSelect, sc.active.value);
      Engine.click(b.levelSelect.currentScreen.levelSelectPanel.levelButtons[0]);
      Assert.Same(b.loading, sc.active.value);
      Engine.frame();
      Assert.Equal("w1-1", SceneManager.GetActiveScene().name);
      Assert.Same(b.play, sc.active.value);

      r.ui.setGo(true);
      RaceScene.runUntil(() => sc.active.value == b.levelFinished);
      var finished = (LevelFinishedScreenNoCoins) b.levelFinished.currentScreen;
      Assert.Equal("Level completed!", finished.title.text);
      Assert.Equal("World 2 unlocked!", finished.worldUnlockedText.text);
      Assert.Equal(1, w1.levelsCompleted.value);
      Assert.True(w2.isUnlocked.value);
      Engine.runFor(1.1f);
      Assert.True(finished.buttons.activeSelf);

      Engine.click(finished.restartButton);
      Engine.frame();
      Assert.Same(b.play, sc.active.value);
      Assert.Equal(PlayScreen.PlayState.PLAYING, r.ps.state.value);
      r.ps.lose();
      Assert.Same(b.revive, sc.active.value);
      Engine.click(b.revive.reviveByAd.gameObject);
      Assert.Same(b.play, sc.active.value);
      Assert.Equal(PlayScreen.PlayState.PLAYING, r.ps.state.value);
      r.ps.lose();
      Engine.click(b.revive.cancel.gameObject);
      Assert.Same(b.levelFinished, sc.active.value);
      Assert.Equal("Level failed", finished.title.text);
      Assert.True(finished.buttons.activeSelf);

      // Home on this finished screen goes back to car select.
      Engine.click(finished.homeButton);
      Assert.Same(b.carSelect, sc.active.value);
      SceneManager.sceneLoaded -= host;
      Assert.DoesNotContain(Debug.logs, l => l.type == LogType.Exception || l.type == LogType.Error);
    }
  }

  static class Build {
    static GameObject go(string name, GameObject parent) => ScreensTests.go(name, parent);
    static C add<C>(string name, GameObject parent) where C : Component => ScreensTests.add<C>(name, parent);

    /// <summary>The menu as the main scene holds it, with the world prefabs of the forwarders.</summary>
    public static ScreensBinding binding(PlayScreen play = null) {
      var b = new GameObject("Screens").AddComponent<ScreensBinding>();
      var root = b.gameObject;
      var prefabs = new GameObject("Prefabs");
      prefabs.SetActive(false);
      Object.DontDestroyOnLoad(prefabs);
      var levelSelect = add<LevelSelectScreen>("Level select 1", prefabs);
      levelSelect.levelSelectPanel = add<LevelSelectPanelBase>("Panel", levelSelect.gameObject);
      levelSelect.levelSelectPanel.levelButtons = new[] { go("Level 1", levelSelect.gameObject) };
      var finished = add<LevelFinishedScreenNoCoins>("Finished 1", prefabs);
      finished.title = add<Text>("Title", finished.gameObject); finished.timeText = add<Text>("Time", finished.gameObject);
      finished.coinsText = add<Text>("Coins", finished.gameObject); finished.worldUnlockedText = add<Text>("Unlocked", finished.gameObject);
      finished.buttons = go("Buttons", finished.gameObject);
      finished.nextButton = go("Next", finished.buttons); finished.restartButton = go("Restart", finished.buttons);
      finished.homeButton = go("Home", finished.buttons);

      b.start = ScreensTests.startScreen(root);
      b.carSelect = add<CarSelectScreenForwarder>("Car select", root).set("worldScreens", new[] { add<ForwardedScreen>("Cars 1", prefabs) });
      b.carSelect.next = add<UIClickForwarder>("Next", b.carSelect.gameObject);
      b.levelSelect = add<LevelSelectScreenForwarder>("Level select", root).set("worldScreens", new[] { levelSelect });
      b.worldSelect = ScreensTests.worldSelect(root);
      b.play = play ?? add<PlayScreen>("Play", root);
      b.play.transform.SetParent(root.transform, false);
      b.levelFinished = add<LevelFinishedScreenForwarder>("Level finished", root).set("worldScreens", new LevelFinishedScreen[] { finished });
      b.loading = add<LoadingScreen>("Loading", root);
      b.settings = ScreensTests.settings(root);
      b.revive = add<ReviveScreen>("Revive", root);
      b.revive.reviveByAd = add<UIClickForwarder>("By ad", b.revive.gameObject);
      b.revive.cancel = add<UIClickForwarder>("Cancel", b.revive.gameObject);
      b.puzzleSolveScreen = add<PuzzleSolveScreen>("Puzzle", root);
      b.background = go("Background", root);
      return b;
    }
  }
}
