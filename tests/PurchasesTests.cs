/*
 * Drives the purchase and ads wiring through Engine frames and clicks, either on a game built by
 * StartScene.build or on a bare AdsInitPartFKRs, and checks what shows: UI, dialogs, analytics
 * names and ads mode. The ads test completes a delayed ads subsystem and follows the banner flag,
 * including through debug console commands. The native-ad test follows unit ids and textures from
 * the start screen into a level. The purchase test walks failed and paid purchases, the shop tabs,
 * a full unlock and the billing options per platform, on games made by the start helper.
 */
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Currency;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELGame.Services;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests {
  public class PurchasesTests {
    /// <summary>
    /// Chooses the left side of the Either, the delayed subsystem, so the init part has to wait for
    /// the ads to be completed rather than taking the optional API from the right side.
    /// </summary>
    static Either<IDelayedInitSubsystem<LORVARELAds>, Option<IBeltarixApi>> delayedAds(DelayedInitSubsystem<LORVARELAds> d) =>
      F.left<IDelayedInitSubsystem<LORVARELAds>, Option<IBeltarixApi>>(d);

    [Fact]
    public void AdsInitPart_takes_delayed_ads_and_banner_follows_them() {
      Engine.reset();
      var delayed = new DelayedInitSubsystem<LORVARELAds>();
      var part = new AdsInitPartFKRs(
        new OfferwallButtonPositions(), ImmutableArray<WorldModel>.Empty, new LORVARELAnalytics(),
        Future.unfulfilled<LORVARELConfig>(), F.none<GreedyGameLORVARELManager>(), delayedAds(delayed));
      // The delayed subsystem is not yet completed, so init leaves the part without ads;
      // completing it afterwards hands over that very instance.
      part.init();
      Assert.True(part.lorvarelAds.isNone);

      var ads = new LORVARELAds();
      delayed.complete(ads);
      Assert.Same(ads, part.lorvarelAds.get);
      Assert.False(part.bannerIsShowing.value);
      ads.showBanner(AdNetwork.Fyber);
      Assert.True(part.bannerIsShowing.value);
      ads.hideBanner();
      Assert.False(part.bannerIsShowing.value);

      DConsole.instance.show();
      // hideBanner left the flag false, yet the console command returns true and the flag reads
      // true again, so the command changes the part's state rather than only reporting it. The
      // native-ads query answers false when no manager was given.
      Assert.Equal(true, DConsole.instance.run("AdsInitPart", "bannerIsShowing"));
      Assert.True(part.bannerIsShowing.value);
      Assert.Equal(false, DConsole.instance.run("AdsInitPart", "greedyGameNativeAdsAvailable"));
    }

    [Fact]
    public void GreedyGame_from_the_start_fetches_float_units_logo_and_native_ads_shown_in_a_level() {
      var units = Kit.newRun();
      var game = StartScene.build();
      // Unit ids are set on the game before any frame runs. The finish float id is set to empty,
      // which is why the fourth id checked below is the empty string.
      game.greedyGameValues.set("_mainLogoNativeUnitId", "logo").set("_billboardNativeUnitIds", new[] { "billboard" })
        .set("_coinNativeUnitIds", new[] { "coin" }).set("_finishFlagNativeUnitIds", new[] { "flag" }).floatUnitIdFinish = "";
      new RaceScene(30, game);
      SpriteRenderer billboard = null;
      // sceneLoaded is static and this handler is never removed, so the Unity null check on the
      // game keeps it inert once a later test has destroyed that game. The billboard sprite is
      // made only when a level scene loads.
      SceneManager.sceneLoaded += (scene, _) => { if (game) billboard = RaceTests.adSprite<GreedyGameBillboard>(); };
      Engine.frames(10);

      // One unit per float place, in this order: the first three ids are not set in this test, and
      // the last is the empty id set above. Each unit carries the game's one shared texture.
      Assert.Equal(new[] { "float-start", "float-level-select", "float-car-select", "" }, units.Select(u => u.value.get.id.value));
      Assert.All(units, u => Assert.Same(game.greedyGameTexture, u.value.get.texture));
      Assert.True(game.screens.start.get<Image>("ggLogo").gameObject.activeSelf);
      Assert.All(new[] { GreedyGameBillboard.textures, GreedyGameCoin.textures, GreedyGameFinishFlag.textures },
        list => Assert.Same(game.greedyGameTexture, Assert.Single(list)));

      RaceScene.playFirstLevel(game);
      Assert.Same(game.greedyGameTexture, billboard.sprite.texture);
      Kit.noExceptions();
    }

    /// <summary>
    /// Counts OnDisable calls, so a view that is hidden and shown again within one click still
    /// leaves a trace once it is active again.
    /// </summary>
    class Disables : MonoBehaviour { public int count; void OnDisable() => count++; }

    /// <summary>The texts of the dialogs showing now.</summary>
    static string[] dialogs(GameStart game) =>
      game.dialogsParent.GetComponentsInChildren<DialogBinding>().Select(d => d.get<Text>("text").text).ToArray();

    /// <summary>Clicks a counter's buy button.</summary>
    static void press(Component view) => Engine.click(view.get<UIClickForwarder>("buyButton").gameObject);

    /// <summary>The game's start with an unlock screen, its buy buttons hidden as saved.</summary>
    static GameStart start(out ItemUnlockScreen unlock) {
      Kit.newRun();
      var game = StartScene.build();
      unlock = Kit.make<ItemUnlockScreen>("Unlock").set("_buyOneItem", Kit.make<UIClickForwarder>())
        .set("_buyAllContent", Kit.make<UIClickForwarder>()).set("allContentPrice", Kit.make<Text>())
        .set("noAdsObjectsToDisable", new GameObject[0]);
      // The one-item buy button starts hidden so the checks can see whether billing init turns it
      // on. It is on when billing is supported and still off when billing is absent.
      unlock.buyOneItem.gameObject.SetActive(false);
      game.unlockScreens = new[] { unlock };
      return game;
    }

    [Fact]
    public void Purchases_unpaid_fails_paid_adds_coins_and_switches_ads_off() {
      var game = start(out var unlock);
      // Saved fuel is written before the start frames run; the energy press below counts on it not
      // being full.
      PlayerPrefs.SetInt("fuel", 50);
      Engine.frames(10);
      // Ten frames are enough for the start stages to reach the GC stage before any button is
      // pressed.
      Assert.Contains(InitStageName.GC, game.stageReporting.reached.Select(s => s.Key));
      var shop = game.screens.allScreens.OfType<ShopScreen>().Single();
      var coinsView = game.additionalButtonsPanel.GetComponentInChildren<GameCoinsView>();
      var energyView = game.additionalButtonsPanel.GetComponentInChildren<GameEnergyView>();
      var a = game.analytics;

      // Billing is supported: buy buttons shown, store prices in place of the fallback ones.
      Assert.True(unlock.buyOneItem.gameObject.activeSelf);
      Assert.True(unlock.buyAllContent.gameObject.activeSelf);
      Assert.Equal("$4.99", unlock.get<Text>("allContentPrice").text);
      Assert.Equal("$0.99", shop.buyEnergyTab.buyButton.price.text);
      Assert.Equal(new[] { "$0.99", "$3.99" }, shop.buyCoinsButtons.Select(b => b.price.text));
      Assert.Equal("500", shop.buyCoinsButtons[1].amount.text);

      // The no-ads button: an unpaid purchase fails; the coin counter hides while it runs.
      var hidden = coinsView.gameObject.AddComponent<Disables>();
      Engine.click(game.noAds.gameObject);
      Assert.Equal(new[] { "Purchase failed\nPlease try again later." }, dialogs(game));
      // The coin view is hidden while the purchase runs and shown again when it fails, so the
      // count is 1 while the view is active.
      Assert.Equal(1, hidden.count);
      Assert.True(coinsView.gameObject.activeSelf);
      // Button1 closes the dialog; the later failure check expects exactly one dialog, so this one
      // must be gone first.
      Engine.click(game.dialogsParent.GetComponentInChildren<DialogBinding>().get<GameObject>("button1"));

      // Buy energy (not full) opens the shop on its energy tab.
      press(energyView);
      Assert.True(shop.gameObject.activeSelf);
      Assert.True(shop.buyEnergyTab.root.activeSelf);
      Assert.False(shop.coinsTab.activeSelf);
      Engine.click(shop.get<UIClickForwarder>("close").gameObject);
      Assert.False(shop.gameObject.activeSelf);

      press(coinsView);
      Assert.True(shop.coinsTab.activeSelf);
      var pack = shop.buyCoinsButtons[0].button.gameObject;
      Engine.click(pack);
      Assert.Equal(new[] { "Purchase failed\nPlease try again later." }, dialogs(game));
      // The filter keeps only names equal to IAP_Purchase or starting with Buy_. After the no-ads
      // and pack attempts it holds two IAP_Purchase names and then a single Buy_Failed.
      Assert.Equal(new[] { "IAP_Purchase", "IAP_Purchase", "Buy_Failed" }, a.flurry.names.Where(n => n == "IAP_Purchase" || n.StartsWith("Buy_")));
      Assert.Contains("Store_IAP", a.beltarix.names);
      Assert.Equal("0", coinsView.get<Text>("amount").text);
      Assert.Equal(OperationMode.ON, game.ads.mode.value);
      Engine.click(game.dialogsParent.GetComponentInChildren<DialogBinding>().get<GameObject>("button1"));
      Assert.Empty(dialogs(game));

      // Marking the pack's IAP as paid makes the next click on the same pack succeed.
      game.billing.get.markPaid(game.gameData.currencyModule.buyCoinsPacks[0].iap);
      Engine.click(pack);
      Assert.Contains("Buy_Coins_PackA", a.flurry.names);
      Assert.Equal(2, a.beltarix.names.Count(n => n == "Store_IAP"));
      // Coins, ads mode and the reward dialog are checked after 1.1 seconds of run time. Worked
      // through, pack 0 takes the counter from 0 to 100 and turns ads OFF.
      Engine.runFor(1.1f);
      Assert.Equal(OperationMode.OFF, game.ads.mode.value);
      Assert.Equal("100", coinsView.get<Text>("amount").text);
      Assert.Equal(new[] { "You received 100 coins!" }, dialogs(game));
      Engine.click(game.dialogsParent.GetComponentInChildren<DialogBinding>().get<GameObject>("button1"));
      // Closing the reward dialog also closes the shop.
      Assert.False(shop.gameObject.activeSelf);
      Kit.noExceptions();

      // The whole game paid: a buy-all click unlocks every world and car, shown on world select.
      game.billing.get.markPaid(game.gameData.gameIAPs.fullGame);
      Engine.click(unlock.buyAllContent.gameObject);
      Engine.frame();
      Assert.All(game.models.wModels, w => Assert.True(w.isUnlocked.value));
      Assert.All(game.models.cModels, c => Assert.True(c.isUnlocked.value));
      Assert.True(game.screens.worldSelect.gameObject.activeSelf);
      Assert.All(game.screens.worldSelect.GetComponentsInChildren<WorldButton>(), b => Assert.False(b.get<GameObject>("locked").activeSelf));

      // Billing options by platform: iOS, Android (with the openiab part), none elsewhere: no buy buttons there.
      var store = new IAP.Store(IAP.StoreKind.GooglePlay, "key");
      // The platform is switched before asking for options; with the store built above, the iPhone
      // platform still yields iOS options.
      Application.platform = RuntimePlatform.IPhonePlayer;
      Assert.NotNull(PurchasesInitPart.iabOptions(store).get.ios);
      game = start(out unlock);
      // The platform is set after the game is built but before its frames run. Billing init
      // therefore sees Windows: billing stays empty, the no-ads button is hidden and the one-item
      // button stays as start hid it.
      Application.platform = RuntimePlatform.WindowsPlayer;
      Engine.frames(10);
      Assert.True(game.billing.isNone);
      Assert.False(game.noAds.gameObject.activeSelf);
      Assert.False(unlock.buyOneItem.gameObject.activeSelf);
    }
  }
}
