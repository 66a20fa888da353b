/*
 * Wires the start-up of the Drasator game. The static init first builds shared reactive state
 * (rewarded-ad availability, billing support, coins and fuel) along with the currency views and
 * the shop. It then hands three factory lambdas to the base controller's init; their parameters
 * require the ads part to exist before the screens part, and the screens part before the purchases
 * part. Some values cross between the parts through promises: the screens part receives the buy
 * coins screen promise, and the purchases factory completes the in-purchase promise.
 * ModelsInitPart builds the car, world and boost models, timing each group in its own scope, and
 * then applies world unlocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Iap;
using Assets.Code.Models;
using Assets.Code.Screens.PlayUI;
using Assets.Code.States;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.LocalNotifications;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELLib.Components;

namespace Assets.Code.Init {
    /// <summary>
    /// Supplies the Drasator ads, screens and purchases parts as the base controller's type
    /// arguments; all of its own work is in the static init.
    /// </summary>
    public class MainControllerDrasator : MainController<AdsInitPartFKRs, ScreensInitPartDrasator, PurchasesInitPartFKRs> {
        /// <summary>
        /// Not an iterator itself: everything before the final call runs as soon as init is called,
        /// and the returned IEnumerator is the base controller's.
        /// </summary>
        public static IEnumerator init(
            StageReporting<InitStageName> stageReporting,
            GameType.DataForGameTypeDrasator gameData, Screens.ScreensBinding screens,
            Option<ITLPIAB> iabOpt, Option<Screens.RateUs> rateUs,
            RectTransform additionalButtonsPanel, SpriteRenderer background,
            UIClickForwarder noAds, bool isLevelTestMode, OfferwallButtonPositions offerwall,
            Ferr2DT_PathTerrain menuTerrain, AudioSource backgroundAudio,
            ImmutableArray<Screens.Unlock.ItemUnlockScreen> unlockScreens,
            ImmutableArray<Screens.Unlock.IHasBuyWholeGameButton> buyWholeGameScreens,
            IRxRef<bool> unlockedAll, ModelsInitPart modelsInitPart, LORVARELAnalytics analytics,
            Screens.Factories.DialogFactory dialogFactory, Future<Unit> noAdsDisabled,
            Future<Texture2D> mainLogoTextureReplacement,
            Option<GreedyGameLORVARELManager> greedyGameManager, 
            Either<IDelayedInitSubsystem<LORVARELAds>, Option<IBeltarixApi>> adsSystem,
            IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig
        ) {
            #region Buy energy screen IAPs

            // RXable marking if the rewarded ad is available to be shown.
            var rewardedAdAvailable = adsSystem.fold(
                delayed => delayed.future.toRxVal().flatMap(
                    adsOpt => adsOpt.fold(() => RxVal.cached(false), api => api.rewardedAdAvailable)), 
                beltarixApiOpt => beltarixApiOpt.fold(() => RxVal.cached(false), api => api.videoAvailable)
            );

            // RXable marking if billing is supported.
            var billingSupported = iabOpt.fold(RxVal.cached(false), iab => iab.billingSupported.toRxVal().map(opt => opt.flatten().isSome));

            #endregion

            // The game state shares the rewarded-ad value and every boost model; its coin store
            // goes to both the screens and purchases parts, and its daily rewards model goes to
            // the screens part.
            var gameState = new FKRsStateModel(rewardedAdAvailable, modelsInitPart.boostModels.Values.ToImmutableArray());

            // Whether the buy coins screen is showing; the screens part, built later, completes this
            // promise. Until then the value reads false.
            Promise<IRxVal<bool>> inBuyCoinsScreenPromise;
            var inBuyCoinsScreenRx = Future<IRxVal<bool>>.async(out inBuyCoinsScreenPromise).toRxVal(false);
            // Same pattern for the in-purchase flag: it reads false until the purchases factory
            // completes the promise with PurchasesInitPart.inPurchase.
            Promise<IRxVal<bool>> inPurchasePromise;
            var inPurchaseRx = Future<IRxVal<bool>>.async(out inPurchasePromise).toRxVal(false);
            // The coin counter shows only while billing is supported and neither the buy coins
            // screen nor a purchase is active; for example billing true, shop open and no purchase
            // gives true && false && true = false, so the counter hides while the shop is open.
            var gameCoinsViewRx     = 
            billingSupported.zip(
              inBuyCoinsScreenRx
            , inPurchaseRx
            , (bs, ibcs, ips) => bs && !ibcs && !ips
            );
            var notifications = LocalNotifications.createInstance();
            
            var unlockedFeatures = new UnlockedFeatures();
            // Each death costs 10 fuel, a restore takes 180 seconds and fuel can run out; the
            // infinite fuel flag from UnlockedFeatures is passed in alongside these settings.
            var fuelGameModel = new AdvancedGameModel(
                new AdvancedSettings(fuelDecreaseOnDeath: 10, fuelRestoreTime: 180.seconds(), fuelCanRunOut: true),
                unlockedFeatures.infiniteFuel
            );
            // The energy and coin views are cloned under the additional buttons panel, and these
            // same instances go to both the screens and purchases parts, so both parts drive one
            // shared counter each.
            var gameEnergyView = gameData.currencyModule.GameEnergyView.clone(parent: additionalButtonsPanel).init(fuelGameModel.currentFuel, fuelGameModel.maxFuel);
            var gameCoinsView = gameData.currencyModule.gameCoinsView.clone(parent: additionalButtonsPanel).init(gameState.gameCoins.rx, gameCoinsViewRx);
            var buyCoinsScreen = gameData.currencyModule.shopScreen.clone()
                .init(
                    fuelGameModel, dialogFactory, gameState.rewardedAdAvailable
                );
            // Cloned under the screens transform and passed to the screens part together with the
            // game state's daily rewards model.
            var dailyRewards = gameData.currencyModule.dailyRewards.clone(parent: screens.transform);

            // If the no-ads future completes, the shop's no-ads option is disabled; a future that
            // never completes leaves the option in place.
            noAdsDisabled.onComplete(_ => buyCoinsScreen.disableNoAds());
            
            // Preload world names and assume order fot the loop.
            var worldNames = gameData.worlds.map(world => world.iapData.defaultLanguageListing.title);

            // The BOOST entry is always present because createBoostModels adds it, tied to world
            // index 1.
            var boost = modelsInitPart.boostModels[DrasatorPlayUI.BoostType.BOOST];
            
            // True once the second world (index 1) has at least one completed level.
            var unlockCar2XsByCoinsRx = modelsInitPart.wModels[1].levelsCompleted.map(l => l > 0);
            // True while the boost has not been upgraded, meaning its level is 0 or below.
            var unlockCarsByTrophiesRx = boost.level.map(l => l <= 0);
            // Re-evaluated when the coin count changes, and the upgrade price is read at that
            // moment; for example 250 coins against a price of 200 gives true.
            var enoughCoinsForBoostRx = gameState.gameCoins.rx.map(c => c >= boost.priceForNextUpgrade());

            // The three conditions above are zipped into one reactive value that drives the car
            // select screen's boosts.
            screens.carSelect.initBoosts(
                modelsInitPart.boostModels, dialogFactory, gameState.gameCoins,
                worldNames,
                unlockCar2XsByCoinsRx.zip(unlockCarsByTrophiesRx, enoughCoinsForBoostRx, F.and3));

            // The ads factory receives an unfulfilled config future; lorvarelConfig itself goes to
            // the screens part.
            return init(
                stageReporting, gameData, screens, background, menuTerrain, backgroundAudio, 
                modelsInitPart, () => new AdsInitPartFKRs(
                    offerwall, modelsInitPart.wModels, analytics, Future.unfulfilled<LORVARELConfig>(), greedyGameManager, adsSystem
                ),

                (selectedWorld, ads) => new ScreensInitPartDrasator(
                    gameData, modelsInitPart.wModels, screens, rateUs, additionalButtonsPanel,
                    selectedWorld, isLevelTestMode, ads, menuTerrain, buyWholeGameScreens,
                    analytics, iabOpt, dialogFactory,
                    gameState.gameCoins, gameCoinsView, buyCoinsScreen,
                    inBuyCoinsScreenPromise, fuelGameModel,
                    notifications, gameEnergyView, mainLogoTextureReplacement,
                    modelsInitPart.boostModels, dailyRewards, gameState.dailyRewardsModel, lorvarelConfig,
                    gameState.rewardedAdAvailable
                ),

                screensPart => {
                    // Runs only after the screens part exists, because the session start event
                    // needs its highest unlocked world level.
                    analytics.report(new AE_GameStartSession(
                        Application.internetReachability, 
                        screensPart.highestWorldLevelUnlocked(), gameState.gameCoins.coins)
                    );
                    // Captured for the end-of-session event: session length is measured from this
                    // point, and reachability is refreshed every 10 seconds, so the end event can
                    // carry a value up to 10 seconds old.
                    var sessionStart = DateTime.Now;
                    var internetReachable = Application.internetReachability;
                    ASync.EveryXSeconds(10, () => {
                        internetReachable = Application.internetReachability;
                        return true;
                    });
                    // Subscribed with the never-dispose tracker, so the report stays attached for
                    // the life of the app; it reads the coin count, the active screen and the ad
                    // flag at the moment of abandonment.
                    DrasatorAnalytics.onAppAbandoned.subscribe(
                        NeverDisposeDisposableTracker.instance, _ => analytics.report(
                            new AE_GameEndSession(
                                internetReachable, gameState.gameCoins.coins, (DateTime.Now - sessionStart).toDuration(), screensPart.sc.active.value, screensPart.sc.adShownFromCurrentScreen
                            )
                        )
                    );
                    // Completing this promise moves inPurchaseRx off its false default and so
                    // feeds into the coin counter's visibility.
                    inPurchasePromise.complete(PurchasesInitPart.inPurchase);
                    // When ads come through the Beltarix branch, the purchases part receives an
                    // ads future that never completes; the refill fuel IAP and the fuel model are
                    // set through the initializer.
                    return new PurchasesInitPartFKRs(
                              modelsInitPart.cModels, modelsInitPart.wModels, adsSystem.fold(delayed => delayed.future, _ => Future.unfulfilled<LORVARELAds>()), screens,
                              gameData.gameIAPs, iabOpt, screensPart, noAds, unlockedAll, unlockScreens,
                              buyWholeGameScreens, analytics, dialogFactory,
                              gameState.gameCoins, gameCoinsView, gameEnergyView,
                              gameData.currencyModule.buyCoins,
                              buyCoinsScreen, noAdsDisabled) {refillFuelIap = gameData.refillFuel, fuelGameModel = fuelGameModel};
                },
                gameData.startScreenBackground
            );
        }
    }

    /// <summary>
    /// Holds the car, world and boost models, each filled once in the constructor and then shared
    /// by the init parts.
    /// </summary>
    public class ModelsInitPart {
        // Cars.
        public readonly ImmutableArray<CarsSkinModel> cModels;
        // Worlds.
        public readonly ImmutableArray<WorldModel> wModels;
        // Boosts.
        public readonly Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels;

        /// <summary>
        /// The order of steps matters: world models are built from the car models, and boost models
        /// read the world unlock state, so each group is created after the group it depends on.
        /// </summary>
        public ModelsInitPart(GameType.DataForGameType gameData, Option<IAPStateProvider> iabOpt, 
                              LORVARELAnalytics analytics, ITiming timing) {
            timing.openScope("car models");
            cModels = createCarModels(gameData.availableCars.carList, timing);
            timing.closeScope();
            timing.openScope("world models");
            wModels = createWorldModels(iabOpt, gameData.worlds, cModels, analytics, timing);
            timing.closeScope();
            timing.openScope("boost models");
            boostModels = createBoostModels(wModels);
            timing.closeScope();
            timing.openScope("rest");
            //first world is always unlocked
            wModels[0].unlockTemporary();
            //if debugging unlock all
            foreach (var world in wModels) {
                // With Defines.ALL_WORLDS_UNLOCKED set, every world is unlocked; otherwise only
                // worlds whose binding has alwaysUnlocked set.
                if (Defines.ALL_WORLDS_UNLOCKED || world.binding.alwaysUnlocked) world.unlockTemporary();
            }
            timing.closeScope();
        }

        /// <summary>
        /// Boost types are tied to the first five worlds in order, with each boost taking its
        /// world's isUnlocked value; with fewer than five worlds, the index lookup throws.
        /// </summary>
        private static Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> createBoostModels(ImmutableArray<WorldModel> wModels) {
            var dict = new Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel>();

            Action<int, DrasatorPlayUI.BoostType> addNew = (index, type) => {
                dict.Add(type, new DrasatorBoostModel(type, wModels[index].isUnlocked));
            };
            
            // NONE follows world 0, which the constructor unlocks right after these models are
            // built.
            addNew(0, DrasatorPlayUI.BoostType.NONE);
            addNew(1, DrasatorPlayUI.BoostType.BOOST);
            addNew(2, DrasatorPlayUI.BoostType.ROCKET);
            addNew(3, DrasatorPlayUI.BoostType.JUMP);
            addNew(4, DrasatorPlayUI.BoostType.SANDS_OF_TIME);
            return dict;
        }

        /// <summary>
        /// ToImmutableArray runs the lazy Select at once, so every scopeIteration call lands inside
        /// the open car models scope.
        /// </summary>
        private static ImmutableArray<CarsSkinModel> createCarModels(IEnumerable<CarSprites> bindings, ITiming timing) {
            return bindings.Select(c => {
                timing.scopeIteration();
                return CarsSkinModel.create(c);
            }).ToImmutableArray();
        }

        private static ImmutableArray<WorldModel> createWorldModels(Option<IAPStateProvider> iabOpt, IEnumerable<WorldBinding> bindings,
                                                                    ImmutableArray<CarsSkinModel> cModels, 
                                                                    LORVARELAnalytics analytics,
                                                                    ITiming timing) {
            // worldNr is incremented before it is used, so worlds are numbered from 1: the first
            // binding gets 1 and the third gets 3.
            var worldNr = 0u;
            return bindings.Select(w => {
                timing.scopeIteration();
                worldNr++;
                return new WorldModel(iabOpt, w, cModels, analytics, worldNr);
            }).ToImmutableArray();
        }
    }
}
