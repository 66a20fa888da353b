using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Currency;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Unlock;
using Code.Ads.GreedyGame;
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
using UnityEngine.UI;
using Xunit;
using FloatUnit = Assets.Code.Ads.GreedyGame.GreedyGameLORVARELManager.FloatUnit;

namespace Tests {
  public class PurchasesTests {
    static Either<IDelayedInitSubsystem<LORVARELAds>, Option<IBeltarixApi>> delayedAds(DelayedInitSubsystem<LORVARELAds> d) =>
      F.left<IDelayedInitSubsystem<LORVARELAds>, Option<IBeltarixApi>>(d);

    [Fact]
    public void J19_AdsInitPart_takes_delayed_ads_and_banner_follows_them() {
      Engine.reset();
      var delayed = new DelayedInitSubsystem<LORVARELAds>();
      var part = new AdsInitPartFKRs(
        new OfferwallButtonPositions(), ImmutableArray<WorldModel>.Empty, new LORVARELAnalytics(),
        Future.unfulfilled<LORVARELConfig>(), F.none<GreedyGameLORVARELManager>(), delayedAds(delayed));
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
      Assert.Equal(true, DConsole.instance.run("AdsInitPart", "bannerIsShowing"));
      Assert.True(part.bannerIsShowing.value);
      Assert.Equal(false, DConsole.instance.run("AdsInitPart", "greedyGameNativeAdsAvailable"));

      // The direct branch: the TD ads are there at once, no delayed ones.
      var beltarix = new BeltarixApiStandIn();
      var direct = new AdsInitPart(new OfferwallButtonPositions(), new LORVARELAnalytics(),
        Future.unfulfilled<LORVARELConfig>(), F.none<GreedyGameLORVARELManager>(),
        F.right<IDelayedInitSubsystem<LORVARELAds>, Option<IBeltarixApi>>(F.some<IBeltarixApi>(beltarix)));
      Assert.Same(beltarix, direct.beltarixAds.get);
      Assert.True(direct.lorvarelAds.isNone);
    }

    [Fact]
    public void J20_GreedyGame_on_available_fetches_float_units_and_main_logo() {
      var units = Kit.newRun();
      var values = new GreedyGameValues {
        floatUnitIdStart = "start", floatUnitIdLevelSelect = "level", floatUnitIdCarSelect = "car",
        floatUnitIdFinish = "finish"
      }.set("_mainLogoNativeUnitId", "logo");
      var tex = new Texture2D(4, 4);
      var texturesF = Future<Dictionary<string, Texture2D>>.async(out var texturesP);
      var gg = new GreedyGameInstance(new FakeGreedyGameAgent(texturesF));
      var manager = new GreedyGameLORVARELManager(gg, values);
      Assert.False(gg.listener.available.isCompleted);
      Assert.False(manager.mainLogoF.isCompleted);

      texturesP.complete(new[] { "start", "level", "car", "finish", "logo" }.ToDictionary(id => id, _ => tex));
      Engine.frame();
      Assert.Equal(F.some(true), gg.listener.available.value);
      Assert.Equal(new[] { "start", "level", "car", "finish" }, units.Select(u => u.value.get.id.value));
      Assert.All(units, u => Assert.Same(tex, u.value.get.texture));
      Assert.Same(tex, manager.mainLogoF.value.get);
      Assert.False(manager.nativeAdsAvailable);
    }

    /// <summary>The texts of the dialogs showing now.</summary>
    static string[] dialogs(GameStart game) =>
      game.dialogsParent.GetComponentsInChildren<DialogBinding>().Select(d => d.get<Text>("text").text).ToArray();

    /// <summary>Clicks a counter's buy button.</summary>
    static void press(Component view) => Engine.click(view.get<UIClickForwarder>("buyButton").gameObject);

    [Fact]
    public void J21_Purchases_unpaid_fails_paid_adds_coins_and_switches_ads_off() {
      Kit.newRun();
      PlayerPrefs.SetInt("fuel", 50);
      var game = StartScene.build();
      var unlock = Kit.make<ItemUnlockScreen>("Unlock").set("_buyOneItem", Kit.make<UIClickForwarder>())
        .set("_buyAllContent", Kit.make<UIClickForwarder>()).set("allContentPrice", Kit.make<Text>())
        .set("noAdsObjectsToDisable", new GameObject[0]);
      unlock.buyOneItem.gameObject.SetActive(false);
      game.unlockScreens = new[] { unlock };
      Engine.frames(10);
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
      Assert.Equal(new[] { "IAP_Purchase", "Buy_Failed" }, a.flurry.names.Where(n => n == "IAP_Purchase" || n.StartsWith("Buy_")));
      Assert.Contains("Store_IAP", a.beltarix.names);
      Assert.Equal("0", coinsView.get<Text>("amount").text);
      Assert.Equal(OperationMode.ON, game.ads.mode.value);
      Engine.click(game.dialogsParent.GetComponentInChildren<DialogBinding>().get<GameObject>("button1"));
      Assert.Empty(dialogs(game));

      game.billing.get.markPaid(game.gameData.currencyModule.buyCoinsPacks[0].iap);
      Engine.click(pack);
      Assert.Contains("Buy_Coins_PackA", a.flurry.names);
      Assert.Equal(2, a.beltarix.names.Count(n => n == "Store_IAP"));
      Engine.runFor(1.1f);
      Assert.Equal(OperationMode.OFF, game.ads.mode.value);
      Assert.Equal("100", coinsView.get<Text>("amount").text);
      Assert.Equal(new[] { "You received 100 coins!" }, dialogs(game));
      Engine.click(game.dialogsParent.GetComponentInChildren<DialogBinding>().get<GameObject>("button1"));
      Assert.False(shop.gameObject.activeSelf);
      Assert.DoesNotContain(Debug.logs, l => l.type == LogType.Exception || l.type == LogType.Error);

      // Billing options by platform: iOS, Android (with the openiab part), none elsewhere.
      var store = new IAP.Store(IAP.StoreKind.GooglePlay, "key");
      Application.platform = RuntimePlatform.IPhonePlayer;
      Assert.NotNull(PurchasesInitPart.iabOptions(store).get.ios);
      Application.platform = RuntimePlatform.Android;
      Assert.Equal("key", PurchasesInitPart.iabOptions(store).get.android.googlePlayPublicKey);
      Application.platform = RuntimePlatform.WindowsPlayer;
      Assert.True(PurchasesInitPart.iabOptions(store).isNone);
    }
  }
}
