/*
 * Holds the game's ad state: which ad system is in use, banner and offerwall settings, and
 * reactive flags that screens can watch. The ad source is an Either. The left side is a subsystem
 * whose future yields the ads object later. The right side is an optional alternative API,
 * available at once. The constructor takes whatever the future already holds and replaces `ads`
 * when it completes. `init()` must then be called for `bannerIsShowing` to follow the ads' own
 * banner stream.
 */
using System.Collections.Generic;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Init {
  public class AdsInitPart {
    /// <summary>
    /// Left: ads that finish initializing later through a future. Right: an optional alternative
    /// API known at construction.
    /// </summary>
    public readonly Either<IDelayedInitSubsystem<LORVARELAds>, Option<IBeltarixApi>>
      adsSystem;

    public readonly ImmutableArray<ScreensEnum> showBannerScreens;
    public readonly Future<LorvarelOfferwall> offerwallF;
    public readonly IRxRef<bool> canShowNoAds;
    public readonly IRxRef<bool> bannerIsShowing;
    public readonly Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens;

    /// <summary>
    /// Set from the future's current value and overwritten when the delayed subsystem completes, so
    /// read it at use time instead of caching it.
    /// </summary>
    public Either<Option<LORVARELAds>, Option<IBeltarixApi>> ads { get; private set; }
    /// <summary>
    /// Flattens the nested Option: None when the left side is in use or when no API was supplied.
    /// </summary>
    public Option<IBeltarixApi> beltarixAds { get { return ads.rightValue.flatten(); } }
    /// <summary>
    /// None when the right side is in use, and also while the delayed subsystem has not completed.
    /// </summary>
    public Option<LORVARELAds> lorvarelAds { get { return ads.leftValue.flatten(); } }

    public readonly bool alwaysRefreshBanner;

    public readonly OfferwallButtonPositions offerwall;
    readonly Future<LORVARELConfig> lorvarelConfigF;
    readonly Option<GreedyGameLORVARELManager> greedyGameManager;

    public AdsInitPart(OfferwallButtonPositions offerwall, LORVARELAnalytics analytics,
      Future<LORVARELConfig> lorvarelConfigF,
      Option<GreedyGameLORVARELManager> greedyGameManager,
      Either<IDelayedInitSubsystem<LORVARELAds>, Option<IBeltarixApi>> adsSystem
    ) {
      this.offerwall = offerwall;
      this.lorvarelConfigF = lorvarelConfigF;
      this.greedyGameManager = greedyGameManager;
      this.adsSystem = adsSystem;
      // A snapshot: if the future has not completed yet, the left side holds None until the
      // callback below replaces it.
      ads = adsSystem.fold<Either<Option<LORVARELAds>, Option<IBeltarixApi>>>(
        delayed => delayed.future.value,
        a => a
      );
      if (Log.d.isDebug()) Log.d.debug("Ads system: {0}".F(ads));

      // Iterating the Option runs the body only in the left case; in the right case `ads` keeps
      // the value set above.
      foreach (var delayed in adsSystem.leftValue) {
        delayed.future.onComplete(lorvarelAds => {
          ads = lorvarelAds.some();
          if (Log.d.isDebug()) Log.d.debug("Ads system updated: {0}".F(ads));
        });
      }

      canShowNoAds = RxRef.a(false);
      bannerIsShowing = RxRef.a(false);
      alwaysRefreshBanner = true;
      // Banners are configured for the Play screen only, and the offerwall screen map starts
      // empty; this class never fills it.
      showBannerScreens = ImmutableArray.Create(ScreensEnum.Play);
      showOfferwallScreens = new Dictionary<ScreensEnum, ShowOfferwallScreenOpts>();

      // Entries are registered inside the onShow handler, so they are added whenever the console
      // raises that event; the handler is never removed.
      DConsole.instance.onShow += console => {
        var registrarDefault = console.registrarFor("AdsInitPart");
        registrarDefault.registerToggle("bannerIsShowing", bannerIsShowing);
        registrarDefault.register("greedyGameNativeAdsAvailable",
          () => greedyGameNativeAdsAvailable);
      };
    }

    /// <summary>
    /// It has no effect for the right-side ad system. Each call adds another never-disposed
    /// subscription.
    /// </summary>
    public virtual void init() {
      foreach (var delayed in adsSystem.leftValue) {
        delayed.future.onComplete(ads => {
          ads.bannerShowing.subscribe(
            NeverDisposeDisposableTracker.instance, 
            _ => {
              // Any Some from bannerShowing counts as a banner on screen.
              bannerIsShowing.value = _.isSome;
            }
          );
        });
      }
    }

    public bool greedyGameNativeAdsAvailable {
      // False when no GreedyGame manager was supplied.
      get { return greedyGameManager.fold(false, _ => _.nativeAdsAvailable);}
    }
  }
}
