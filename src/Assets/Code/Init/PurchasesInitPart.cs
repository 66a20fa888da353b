/*
 * Connects in-app purchases to the game's screens and ad settings. init subscribes to a set of
 * purchase-state values: any one of them becoming true turns ads off, and each change re-applies
 * the unlock-all state to worlds and car skins. Once the optional store reports that billing is
 * supported, onBillingSupported shows the purchase buttons, fills in the full-game price and
 * routes buy-all and no-ads clicks into purchaseItem. purchaseItem sets the shared static
 * inPurchase flag while a store call is pending, reports the outcome to analytics, shows a dialog
 * on failure and consumes Standard items. Subclasses can change this flow by overriding init,
 * onBillingSupported and disableAdsRefs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  public class PurchasesInitPart {
    readonly ImmutableArray<CarsSkinModel> cModels;
    readonly ImmutableArray<WorldModel> wModels;
    readonly Future<LORVARELAds> adsF;
    protected readonly ScreensInitPart screenInitPart;
    readonly UIClickForwarder noAds;
    readonly ScreensBinding screens;
    readonly GameIAPs iaps;
    readonly IRxRef<bool> unlockedAll;
    readonly ImmutableArray<ItemUnlockScreen> unlockScreens;
    readonly ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens;
    protected readonly LORVARELAnalytics analytics;
    protected readonly Option<ITLPIAB> lorvarelIabOpt;
    protected readonly DialogFactory dialogFactory;
    protected readonly Future<Unit> noAdsDisabled;
    protected readonly IDisposableTracker tracker = NeverDisposeDisposableTracker.instance;
    /// <summary>True from a purchase's start until the store answers it.</summary>
    public static readonly IRxRef<bool> inPurchase = RxRef.a(false);

    /// <summary>
    /// These properties read screenInitPart on every access, so they follow any later changes made
    /// there.
    /// </summary>
    protected ScreenController sc => screenInitPart.sc;
    protected bool useParentalGate => screenInitPart.useParentalGate;
    protected IRxRef<WorldModel> selectedWorld => screenInitPart.selectedWorld;

    public PurchasesInitPart(
      ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels, Future<LORVARELAds> adsF,
      ScreensBinding screens, GameIAPs iaps, Option<ITLPIAB> lorvarelIabOpt, ScreensInitPart screenInitPart,
      UIClickForwarder noAds, IRxRef<bool> unlockedAll, ImmutableArray<ItemUnlockScreen> unlockScreens,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      LORVARELAnalytics analytics,
      DialogFactory dialogFactory, Future<Unit> noAdsDisabled
    ) {
      this.cModels = cModels;
      this.wModels = wModels;
      this.adsF = adsF;
      this.screenInitPart = screenInitPart;
      this.noAds = noAds;
      this.screens = screens;
      this.iaps = iaps;
      this.lorvarelIabOpt = lorvarelIabOpt;
      this.unlockedAll = unlockedAll;
      this.unlockScreens = unlockScreens;
      this.buyWholeGameScreens = buyWholeGameScreens;
      this.analytics = analytics;
      this.dialogFactory = dialogFactory;
      this.noAdsDisabled = noAdsDisabled;
    }

    public virtual void init() {
      // refreshPurchase runs on every emission of every value, including false ones. It checks
      // unlockedAll rather than the emitted value, so it only acts once the whole game is owned.
      foreach (var purchasedRef in disableAdsRefs()) {
        purchasedRef.subscribe(tracker, purchased => {
          if (purchased) adsF.onComplete(ads => ads.mode.value = OperationMode.OFF);
          refreshPurchase(unlockedAll, screens.worldSelect, wModels, cModels);
        });
      }
      // Once noAdsDisabled completes, the no-ads option is removed from every unlock screen and
      // from the world select screen.
      noAdsDisabled.onComplete(_ => {
        foreach (var s in unlockScreens) {
          s.disableNoAds();
        }
        screens.worldSelect.disableNoAds();
      });
      // The no-ads button stays hidden unless billing is supported. It is shown, and its click
      // handler attached, in onBillingSupported.
      noAds.gameObject.SetActive(false);
      // The foreach over the Option runs only when a store exists. Without one, billingSupported
      // is never read and the no-ads button stays inactive.
      foreach (var lorvarelIab in lorvarelIabOpt) {
        lorvarelIab.billingSupported.onComplete(supportedOpt => {
          foreach (var supported in supportedOpt) {
            onBillingSupported(supported, cModels, wModels, unlockScreens, buyWholeGameScreens, noAds, analytics);
          }
        });
      }
    }

    protected virtual void onBillingSupported(
      ITLPSupportedIAB iab, ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels,
      ImmutableArray<ItemUnlockScreen> unlockScreens,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      UIClickForwarder noAds, LORVARELAnalytics analytics
    ) {
      // Buy-all is offered only if some world or car is still locked. The subscription checks this
      // again on every unlockedAll change. For example, with unlockedAll false, all worlds
      // unlocked and one skin locked, buyAll is true and the button is shown.
      if (!boughtEverythingSeparately(wModels, cModels)) {
        unlockedAll.subscribe(tracker, purchased => {
          var buyAll = !purchased && !boughtEverythingSeparately(wModels, cModels);
          screenInitPart.buyAllSetActive(buyAll, buyAll, buyWholeGameScreens, screens);
        });
        var allContentPriceState = iab.getState(iaps.fullGame);
        foreach (var screen in unlockScreens)
          screen.setAllContentPrice(allContentPriceState);
      }

      // The buy-one-item button is shown on every unlock screen, whether or not buy-all is
      // offered.
      foreach (var screen in unlockScreens) {
        screen.buyOneItem.gameObject.SetActive(true);
      }
      foreach (var screen in buyWholeGameScreens) {
        // Click handlers are attached even when the check above left the buy-all buttons hidden.
        screen.buyAllContent.onClick.subscribe(tracker, _ => buyAllClicked(iab));
      }

      noAds.gameObject.SetActive(true);
      noAds.onClick.subscribe(tracker, _ => {
        analytics.report(new AE_UIButtonClick("No-ads-button"));
        buyNoAds(iab, useParentalGate, analytics, sc, iaps, screens, dialogFactory);
      });
    }

    /// <summary>
    /// On success it sets unlockedAll to true, which makes the subscription in onBillingSupported
    /// hide buy-all, and it returns to world select.
    /// </summary>
    protected void buyAllClicked(ITLPSupportedIAB iab) {
      analytics.report(new AE_UIButtonClick("Buy All", sc.active.value.analyticsScreenName));
      purchaseItem(sc, useParentalGate, analytics, iab, iaps.fullGame, screens, dialogFactory)
        .onComplete(success => {
          if (success) {
            unlockedAll.value = true;
            sc.backTo(screens.worldSelect);
          }
        });
    }

    /// <summary>
    /// On iOS a store setup is always returned. On Android one is returned only when Parts.openiab
    /// is set, and it uses the store's Google Play public key. On any other platform the result is
    /// none, so the game runs with no store.
    /// </summary>
    public static Option<TLPIAB.InitData> iabOptions(IAP.Store store) {
      if (
        UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer
      ) return new TLPIAB.InitData(TLPIAB.IOSInitData.instance).some();
      else if (
        UnityEngine.Application.platform == RuntimePlatform.Android
        && Parts.openiab
      ) return new TLPIAB.InitData(new TLPIAB.AndroidInitData(store.googlePlayPublicKey)).some();
      else return F.none<TLPIAB.InitData>();
    }

    /// <summary>
    /// Does nothing unless the whole game is unlocked. Otherwise it unlocks every world and car
    /// skin temporarily, then refreshes world select so the change shows.
    /// </summary>
    static void refreshPurchase(
      IRxRef<bool> unlockedAll, WorldSelectScreen worldSelectScreen, ImmutableArray<WorldModel> wModels,
      ImmutableArray<CarsSkinModel> cModels
    ) {
      if (!unlockedAll.value) return;

      foreach (var w in wModels) {
        w.unlockTemporary();
      }
      foreach (var c in cModels) {
        c.unlockTemporary();
      }
      worldSelectScreen.refresh();
    }

    /// <summary>
    /// Empty arrays count as fully bought, because All returns true for an empty sequence.
    /// </summary>
    static bool boughtEverythingSeparately(
      ImmutableArray<WorldModel> wModels, ImmutableArray<CarsSkinModel> cModels)
    => isEveryWorldBought(wModels) && isEveryCarBought(cModels);

    protected static bool isEveryWorldBought(ImmutableArray<WorldModel> wModels) => wModels.All(w => w.isUnlocked.value);
    protected static bool isEveryCarBought(ImmutableArray<CarsSkinModel> cModels) => cModels.All(c => c.isUnlocked.value);

    /// <summary>
    /// The returned future completes with true exactly when the store's purchase result is Some.
    /// The optional beforePurchase hook runs first, before inPurchase is set.
    /// </summary>
    public static Future<bool> purchaseItem(
      ScreenController sc, bool parentalGate, LORVARELAnalytics analytics, ITLPSupportedIAB iab, IAP iap,
      ScreensBinding screens, DialogFactory factory, Action beforePurchase = null
    ) => Future.a<bool>(promise => {
      Action purchase = () => {
        if (beforePurchase != null) beforePurchase();
        // The flag is cleared inside the store callback, before the promise completes, so anything
        // that reacts to the result already sees it as false.
        inPurchase.value = true;
        var purchaseF = iab.purchase(iap);
        purchaseF.onComplete(opt => {
          inPurchase.value = false;
          analytics.report(new AE_IAPPurchase(iap.uniqueId, opt.isSome));
          if (opt.isNone) {
            factory.createShortInfo(
              "Purchase failed\nPlease try again later.", "Close", ModalDialog.ButtonColor.ORANGE, 200f, null
            );
          }
          // The result is delivered before consumption starts. A failed consumption is only logged
          // as a warning and never turns success into failure.
          promise.complete(opt.isSome);

          // Only Standard items are consumed after a successful purchase. Items of other types are
          // not consumed here.
          if (iap.type == IAP.Type.Standard) {
            foreach (var lorvarelPurchase in opt) {
              lorvarelPurchase.consume().onComplete(errorOpt => {
                foreach (var error in errorOpt)
                  if (Log.d.isWarn()) Log.d.warn($"Failed consumption of {lorvarelPurchase}: {error}");
              });
            }
          }
        });
        // This runs as soon as the purchase request is sent, not when the store answers, so it is
        // recorded even if the purchase later fails.
        DrasatorPrefs.instance.userMadeAnIAP();
      };
      purchase();
    });

    static void buyNoAds(
      ITLPSupportedIAB iab, bool useParentalGate, LORVARELAnalytics analytics, ScreenController sc, GameIAPs iaps,
      ScreensBinding screens, DialogFactory factory
    ) {
      // After a successful no-ads purchase, one screen is popped.
      purchaseItem(sc, useParentalGate, analytics, iab, iaps.noAds, screens, factory).onComplete(success => {
        if (success) sc.back();
      });
    }

    // Override to change the disableAds references
    protected virtual IEnumerable<IRxVal<bool>> disableAdsRefs() {
      // Returns one value per world, which is false for a world with no purchase info, followed by
      // the no-ads state and the full-game state. Both of those are false when there is no store.
      // With three worlds this gives five values, and buying any single world also disables ads.
      return
        wModels.Select(w => w.purchaseInfoOpt.fold(RxVal.cached(false),
          a => a.isPurchasedBool())).Concat(new[] {
          lorvarelIabOpt
          .fold(RxVal.cached(false),
            a => a.
              getState(iaps.noAds).isPurchasedBool()),
          lorvarelIabOpt
          .fold(RxVal.cached(false),
            a => a.
              getState(iaps.fullGame).isPurchasedBool())});
    }
  }
}
