/*
 * Checks the menu screens and the pooled dialogs. Screens are bound to a ScreenController whose
 * event stream is collected into a list; dialogs come from a DialogFactory over one prefab
 * binding. The tests drive the UI with Engine.click, faked key presses and a switched
 * Application.platform. They check texts, active objects, analytics names, emitted screen events
 * and request counters on the API and billing objects.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code;
using Assets.Code.Endless;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.PlayUI;
using Assets.Code.UI;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELGame.Services;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using WL = Assets.Code.Endless.PlayerMissions.WorldLevelId;

namespace Tests {
  public class ScreensTests {
    static GameObject go(string name, GameObject parent = null) => RaceScene.at(name, 0, 0, parent);
    /// <summary>
    /// Searches inactive children too, and takes the first one named "Text".
    /// </summary>
    static Text text(GameObject d) => d.GetComponentsInChildren<Text>(true).First(t => t.name == "Text");

    static DialogBinding dialogPrefab() => StartScene.dialog(null);

    /// <summary>
    /// The object named "Dialog" is the prefab itself, so only the dialogs actually shown are
    /// returned.
    /// </summary>
    static DialogBinding[] shown() => Object.FindObjectsOfType<DialogBinding>().Where(d => d.name != "Dialog").ToArray();

    static ScreenController controller(List<ScreenEvent> events) {
      var sc = new ScreenController(go("Background"));
      sc.eventStream.subscribe(events.Add);
      return sc;
    }

    static S bound<S>(S screen, ScreenController sc, LORVARELAnalytics analytics, DialogFactory dialogs = null) where S : Screen {
      // Binds with an empty world reference, no boost and a no-op callback, then activates the
      // screen.
      screen.bind(sc, RxRef.a<WorldModel>(null), analytics, RxRef.a(DrasatorPlayUI.BoostType.NONE), dialogs, _ => { });
      screen.gameObject.SetActive(true);
      return screen;
    }

    [Fact]
    public void Dialogs_short_info_yes_no_input_and_floating_window_over_one_pooled_binding() {
      Engine.reset();
      var prefab = dialogPrefab();
      // The prefab is kept inactive, so only the pooled copies appear.
      prefab.gameObject.SetActive(false);
      var factory = new DialogFactory(prefab, go("Dialogs").transform);
      var clicks = 0;
      factory.createShortInfo("Hello", "Close", ModalDialog.ButtonColor.ORANGE, 300, () => clicks++);
      var d = Assert.Single(shown());
      Assert.Equal("Hello", text(d.gameObject).text);
      Assert.Equal("Close", d.get<GameObject>("button1").GetComponentInChildren<Text>().text);
      Assert.False(d.get<GameObject>("button2").activeSelf);
      // The 300 passed to createShortInfo becomes the dialog's height.
      Assert.Equal(300, d.GetComponent<RectTransform>().sizeDelta.y);
      // The click runs the action once and hands the binding back to the pool, so no dialog stays
      // shown.
      Engine.click(d.get<GameObject>("button1"));
      Assert.Equal(1, clicks);
      Assert.Empty(shown());

      // Yes/no reuses the handed-back binding; the old dialog's action never runs again.
      var answer = "";
      ModalDialog.run("Sure?", new These<ModalDialog.ButtonData, ModalDialog.ButtonData>(
          new ModalDialog.ButtonData("Yes", ModalDialog.ButtonColor.GREEN, new ModalDialog.BA_Code(() => answer += "yes")),
          new ModalDialog.ButtonData("No", ModalDialog.ButtonColor.ORANGE, new ModalDialog.BA_Code(() => answer += "no"))),
        factory.pool, ModalDialog.BA_NoOp.instance);
      // The yes/no dialog gets the same binding back, and now shows the second button.
      Assert.Same(d, Assert.Single(shown()));
      Assert.True(d.get<GameObject>("button2").activeSelf);
      Engine.click(d.get<GameObject>("button2"));
      Assert.Equal("no", answer);
      // Clicking No runs only its own action; the short-info callback does not run again.
      Assert.Equal(1, clicks);

      ModalInputDialog.runInput("Code?", "type here", new These<ModalInputDialog.ButtonData, ModalInputDialog.ButtonData>(
          new ModalInputDialog.ButtonData("OK", ModalDialog.ButtonColor.GREEN, s => new ModalDialog.BA_Code(() => answer = s))),
        factory.pool, ModalDialog.BA_NoOp.instance);
      var input = d.get<InputField>("input");
      Assert.Equal("type here", ((Text) input.placeholder).text);
      input.text = "abc";
      // OK passes the typed text "abc" into the action built from it.
      Engine.click(d.get<GameObject>("button1"));
      Assert.Equal("abc", answer);

      var window = FloatingWindow.a("Note", factory.pool);
      Assert.Equal("Note", text(d.gameObject).text);
      // A floating window shows only the text: no overlay, no buttons and no input field.
      Assert.False(d.overlay.activeSelf || d.get<GameObject>("button1").activeSelf || input.gameObject.activeSelf);
      window.Dispose();
      Assert.Empty(shown());
    }

    [Fact]
    public void StartScreen_reports_home_offerwall_logo_and_back() {
      Engine.reset();
      var events = new List<ScreenEvent>();
      var sc = controller(events);
      var analytics = new LORVARELAnalytics();
      var start = bound(StartScene.startScreen(null), sc, analytics, new DialogFactory(dialogPrefab(), go("Dialogs").transform));
      var api = new BeltarixApiStandIn { offerwallAvailable = true };
      var coins = new GameCoinsModel(RxRef.a(10));
      start.init(F.none<RateUs>(), Future.unfulfilled<LORVARELConfig>(), F.none<LogoUIBinding>(), null,
        Future<Texture2D>.async(out var logo), F.some<IBeltarixApi>(api), coins);
      sc.changeScreen(start);
      // Switching to the start screen logs "Home_Screen" to analytics.
      Assert.Contains("Home_Screen", analytics.beltarix.names);
      var offerwall = start.get<UIClickForwarder>("offerwallButton");
      Assert.True(offerwall.gameObject.activeSelf);
      Engine.click(offerwall.gameObject);
      Assert.Equal(1, api.showOfferWallRequests);

      // One dialog a result; a zero payout shows none.
      api.offerCompleted(50);
      // A completed offer of 50 adds to the starting 10, giving 60, and opens one dialog.
      Assert.Equal(60, coins.coins);
      Assert.Equal("Congratulations!\nYou received 50 coins for completing offer.", text(Assert.Single(shown()).gameObject).text);
      // A payout of 0 opens no dialog. A failure opens one but pays nothing, so two dialogs show.
      api.offerCompleted(0);
      Assert.Single(shown());
      api.offerFailed("down");
      Assert.Equal(60, coins.coins);
      Assert.Equal(2, shown().Length);

      Assert.False(start.get<Image>("ggLogo").gameObject.activeSelf);
      // Completing the logo future shows the downloaded logo and turns off the default one.
      logo.complete(new Texture2D(4, 4));
      Assert.True(start.get<Image>("ggLogo").gameObject.activeSelf);
      Assert.False(start.get<Image>("logo").enabled);

      Input.keysDown.Add(KeyCode.Escape);
      // Escape pressed before a tick makes the controller emit exactly one back event.
      sc.tick();
      Assert.Same(StartScreenBack.instance, Assert.Single(events));

      api.offerwallAvailable = false;
      start.disable();
      // Re-enabling reads offer-wall availability again, which is now false.
      start.enable(null);
      Assert.False(offerwall.gameObject.activeSelf);

      // The game started with the TD ads service: a completed offer credits its coins.
      Kit.newRun();
      var game = StartScene.build();
      game.beltarixAds = true;
      Engine.frames(10);
      game.beltarix.offerCompleted(50);
      // A full game started with the ads flag credits a completed offer of 50, so its coin label
      // reads "50".
      Assert.Equal("50", DailyRewardsTests.coins(game));
    }

    /// <summary>
    /// Builds a one-level world with prefix "w" + nr and a non-consumable purchase priced 99 under
    /// the given title, unlocked at once when asked.
    /// </summary>
    static WorldModel world(uint nr, string title, LORVARELAnalytics analytics, bool unlocked) {
      var b = Kit.make<WorldBinding>("World " + nr);
      b.prefix = "w" + nr;
      b.numberOfLevels = 1;
      b.iapData = new IAP("w" + nr, IAP.Type.NonConsumable, title, 99);
      var w = new WorldModel(F.none<IAPStateProvider>(), b, ImmutableArray<CarsSkinModel>.Empty, analytics, nr);
      if (unlocked) w.unlockTemporary();
      return w;
    }

    [Fact]
    public void WorldSelect_buttons_locked_dialog_click_mission_labels_and_scroll() {
      Engine.reset();
      var analytics = new LORVARELAnalytics();
      var worlds = ImmutableArray.Create(world(1, "Jungle", analytics, true), world(2, "Desert", analytics, false));
      var factory = new DialogFactory(dialogPrefab(), go("Dialogs").transform);
      var screen = bound(StartScene.worldSelect(null), controller(new List<ScreenEvent>()), analytics);
      screen.init(worlds, factory);
      var buttons = screen.get<GameObject>("grid").GetComponentsInChildren<WorldButton>();
      Assert.Equal(new[] { "1", "2" }, buttons.Select(b => b.get<Text>("index").text));
      // Only the second world shows a lock.
      Assert.Equal(new[] { false, true }, buttons.Select(b => b.get<GameObject>("locked").activeSelf));
      var clicked = new List<WorldModel>();
      screen.worldClick.subscribe(clicked.Add);

      // Clicking the locked world emits nothing and opens a dialog that names the world to finish
      // first.
      Engine.click(buttons[1].gameObject);
      Assert.Empty(clicked);
      Assert.Equal("To unlock this world finish Jungle", text(Assert.Single(shown()).gameObject).text);
      Engine.click(buttons[0].gameObject);
      Assert.Same(worlds[0], Assert.Single(clicked));

      worlds[1].unlockTemporary();
      // After the second world is unlocked, refresh hides its lock.
      screen.refresh();
      Assert.False(buttons[1].get<GameObject>("locked").activeSelf);
      var mission = new MissionDataWithDesc(new Assets.Code.Endless.MissionData(MissionType.CompleteHighestLevel, 1,
        F.none<WL>(), new WL(2, 1), F.none<WL>()), "finish");
      screen.initMission(mission.some(), new WL(2, 1));
      // A mission on world 2, level 1, shows the label on world 2 only.
      Assert.Equal(new[] { false, true }, buttons.Select(b => b.get<GameObject>("missionLabel").activeSelf));
      // Centring at world 4 is expected to set the horizontal scroll to 0.65.
      screen.centerAtWorld(4);
      Assert.Equal(.65f, screen.get<ScrollRect>("scrollRect").horizontalNormalizedPosition);
      screen.disableNoAds();
      Assert.False(screen.get<GameObject[]>("noAdsObjectsToDisable")[0].activeSelf);
    }

    [Fact]
    public void Settings_restore_only_on_android_with_billing_close_goes_back() {
      Engine.reset();
      var analytics = new LORVARELAnalytics();
      var sc = controller(new List<ScreenEvent>());
      BillingStandIn iab(bool ok) => new BillingStandIn(new TLPIAB.InitData(new TLPIAB.AndroidInitData("key")), ok);
      var billing = iab(true);
      var desktop = bound(StartScene.settings(null), sc, analytics);
      desktop.init(F.some<ITLPIAB>(billing));
      // Off Android the restore button and the redeem-code line stay hidden.
      Assert.False(desktop.restorePurchases.gameObject.activeSelf);
      Assert.False(desktop.get<GameObject>("redeemCodeLine").activeSelf);

      Application.platform = RuntimePlatform.Android;
      var unsupported = bound(StartScene.settings(null), sc, analytics);
      unsupported.init(F.some<ITLPIAB>(iab(false)));
      // On Android, billing that is not supported still hides restore; working billing shows it,
      // and a click sends one restore request.
      Assert.False(unsupported.restorePurchases.gameObject.activeSelf);

      var android = bound(StartScene.settings(null), sc, analytics);
      android.init(F.some<ITLPIAB>(billing));
      Assert.True(android.restorePurchases.gameObject.activeSelf);
      Engine.click(android.restorePurchases.gameObject);
      Assert.Equal(1, billing.restoreRequests);

      // Close pushes one step back: the controller returns to the screen before.
      sc.changeScreen(desktop);
      sc.changeScreen(android);
      // Close returns the controller to the screen shown before and deactivates this one.
      Engine.click(android.close.gameObject);
      Assert.Same(desktop, sc.active.value);
      Assert.False(android.gameObject.activeSelf);
    }

    [Fact]
    public void ScreensBinding_hides_every_screen_and_puts_extra_screens_after_the_first() {
      Engine.reset();
      var b = StartScene.build().screens;
      // Every screen is switched on first, so the test shows that init hides them all.
      foreach (Transform screen in b.transform) screen.gameObject.SetActive(true);
      var shop1 = Kit.make<ShopScreen>("Shop 1");
      var shop2 = Kit.make<ShopScreen>("Shop 2");
      b.init(new Screen[] { shop1, shop2 });
      // The 12 screens include the two extra ones.
      Assert.Equal(12, b.allScreens.Length);
      Assert.All(b.allScreens, s => Assert.False(s.gameObject.activeSelf));
      Assert.Same(b.start.transform.parent, shop1.transform.parent);
      // Each extra screen shares the start screen's parent. The later one ends up nearer the first
      // screen: shop2 at sibling index 1, shop1 at 2.
      Assert.Equal(1, shop2.transform.GetSiblingIndex());
      Assert.Equal(2, shop1.transform.GetSiblingIndex());
    }
  }
}
