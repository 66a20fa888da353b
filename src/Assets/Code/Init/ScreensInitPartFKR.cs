/*
 * Adds a coins model and a shop screen to the base screens part. The shop is passed as an
 * additional screen, so it is bound along with the rest during init. initScreens keeps the base
 * wiring, then gives the start screen its coins and ads, and completes the promise with a value
 * that is true while the shop is active. initPlay is a helper that subclass overrides call to
 * start a race.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Endless;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.PlayUI;
using Assets.Code.UI;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// Adds coins and the shop to the screens: the shop opens on its tab when asked, and the start
  /// screen gets the coins for offerwall rewards.
  /// </summary>
  public abstract class ScreensInitPartFKR : ScreensInitPart {
    protected readonly GameCoinsModel gameCoins;
    protected readonly ShopScreen shopScreen;
    readonly Promise<IRxVal<bool>> inShopScreenPromise;
    readonly Option<RateUs> rateUs;
    readonly Future<Texture2D> mainLogoTextureReplacement;
    readonly IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig;

    /// <summary>
    /// Always passes false for the parental gate to the base.
    /// </summary>
    public ScreensInitPartFKR(
      ScreensBinding screens, ImmutableArray<WorldModel> wModels, IRxRef<WorldModel> selectedWorld,
      AdsInitPart ads, LORVARELAnalytics analytics, Option<ITLPIAB> iabOpt, DialogFactory dialogFactory,
      GameCoinsModel gameCoins, ShopScreen shopScreen, Promise<IRxVal<bool>> inShopScreenPromise,
      Option<RateUs> rateUs, Future<Texture2D> mainLogoTextureReplacement,
      IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig
    ) : base(screens, wModels, selectedWorld, ads, analytics, iabOpt, dialogFactory, false) {
      this.gameCoins = gameCoins;
      this.shopScreen = shopScreen;
      this.inShopScreenPromise = inShopScreenPromise;
      this.rateUs = rateUs;
      this.mainLogoTextureReplacement = mainLogoTextureReplacement;
      this.lorvarelConfig = lorvarelConfig;
    }

    protected override IEnumerable<Screen> additionalScreens => new Screen[] { shopScreen };

    protected override void initScreens() {
      base.initScreens();
      screens.start.init(
        rateUs, lorvarelConfig.future, F.none<LogoUIBinding>(), null, mainLogoTextureReplacement,
        ads.beltarixAds, gameCoins
      );
      // Completed here because sc.active only exists once init runs; waiting code then tracks
      // whether the shop is showing.
      inShopScreenPromise.complete(sc.active.map(s => s == shopScreen));
    }

    /// <summary>
    /// Races the world's car with its first unlocked skin; the boost chosen in the race becomes
    /// the shared boost.
    /// </summary>
    protected void initPlay(WorldModel world, LevelId level, Option<MissionDataWithDesc> mission, bool isTestMode) {
      var b = world.binding;
      // The skin is the first unlocked one in sorted order, or none when no skin is unlocked. The
      // boost callback writes the shared boostType, so code that runs after the race starts reads
      // the player's pick.
      screens.play.init(
        b.carPrefab, F.opt(world.getSortedCarsSkinModels().FirstOrDefault(c => c.isUnlocked.value)).map(c => c.prefab),
        b, world.getLevelLabel(level), level, ads.bannerIsShowing, isTestMode, b.riders, b.drasatorEventClickedSound,
        mission, PlayerMissions.WorldLevelId.convertNrToWorldLevelId(world.worldNr, (uint) level.value), highestLevel(), gameCoins,
        F.some<System.Act<DrasatorPlayUI.BoostType>>(boost => boostType.value = boost)
      );
    }

    protected override void onEvent(ScreenEvent e) {
      // Base handling runs first. An open-shop event then shows the shop with a tab intent that
      // names the requested tab.
      base.onEvent(e);
      var openShop = e as ScreenEventOpenShop;
      if (openShop != null) sc.changeScreen(shopScreen, new ShopScreen.TabIntent(openShop.tab));
    }
  }
}
