/*
 * Extends the base purchase setup with coin packs, an energy refill purchase and a coin-spending
 * world unlock dialog. init makes the energy view's buy button open the shop's energy tab. Once
 * billing is supported, onBillingSupported shows a fallback price on each shop button, replaces it
 * with the store's display price when that arrives, and subscribes each button to run
 * purchaseItem. On completion it applies the reward and reports analytics. A successful coin
 * purchase adds to saved coins, plays the shop's acquisition sequence, then goes back and pushes
 * the resulting screen intent on onCoinsPurchased.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Init {
    public class PurchasesInitPartFKRs : 
        PurchasesInitPart {
        private readonly ScreensBinding screens;
        private readonly ScreensInitPartFKR screenInitPartFkr;
        private readonly GameCoinsModel gameCoins;
        private readonly GameCoinsView gameCoinsView;
        private readonly GameEnergyView gameEnergyView;
        /// <summary>
        /// Indexed in step with shopScreen.buyCoinsButtons, so entry i is the pack sold by button
        /// i.
        /// </summary>
        private readonly ImmutableList<VirtualCurrencyIAP> iapCoins;
        private readonly ShopScreen shopScreen;
        /// <summary>
        /// Read by onBillingSupported to look up state and price, so it must be assigned before
        /// billing support is reported.
        /// </summary>
        public IAP refillFuelIap;
        /// <summary>
        /// Read when the refill button is clicked and filled after a successful purchase.
        /// </summary>
        public AdvancedGameModel fuelGameModel;
        /// <summary>
        /// Receives the screen intent produced once a coin purchase's acquisition sequence
        /// finishes.
        /// </summary>
        readonly Subject<IScreenChangeIntent> onCoinsPurchased = new Subject<IScreenChangeIntent>();

        /// <summary>
        /// Shared arguments go to the base part; only the views, models and coin packs this
        /// subclass reads are kept in fields.
        /// </summary>
        public PurchasesInitPartFKRs(
            ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels, Future<LORVARELAds> adsF,
            ScreensBinding screens, GameIAPs iaps, Option<ITLPIAB> iabOpt, ScreensInitPartFKR screenInitPartFkr,
            UIClickForwarder noAds, IRxRef<bool> unlockedAll, ImmutableArray<ItemUnlockScreen> unlockScreens,
            ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, LORVARELAnalytics analytics,
            DialogFactory dialogFactory, GameCoinsModel gameCoins, GameCoinsView gameCoinsView,
            GameEnergyView gameEnergyView, ImmutableList<VirtualCurrencyIAP> iapCoins, ShopScreen shopScreen,
            Future<Unit> noAdsDisabled
        ) : base(
            cModels, wModels, adsF, screens, iaps, iabOpt, screenInitPartFkr, 
            noAds, unlockedAll, unlockScreens, buyWholeGameScreens, analytics, dialogFactory, 
            noAdsDisabled
        ) {
            this.screens = screens;
            this.screenInitPartFkr = screenInitPartFkr;
            this.gameCoins = gameCoins;
            this.gameCoinsView = gameCoinsView;
            this.iapCoins = iapCoins;
            this.shopScreen = shopScreen;
            this.gameEnergyView = gameEnergyView;
        }

        public override void init() {
            // Base wiring runs first; the subscription below lives for the whole app, since it
            // uses the never-dispose tracker.
            base.init();

            gameEnergyView.onBuyEnergyClicked.subscribe(NeverDisposeDisposableTracker.instance, changeScreen => {
                var currentScreen = sc.active.value;
                // A false flag, or the shop already being active, means no open event is pushed,
                // so tapping inside the shop does not stack another shop.
                if (changeScreen && !(currentScreen is ShopScreen)) {
                    sc.eventStream.push(new ScreenEventOpenShop(ScreenEventOpenShop.Tab.Energy));
                }
            });
        }
        
        /// <summary>
        /// Asks for confirmation before spending coins on a world. With a price of 500 and 1200
        /// coins, Yes leaves 700 coins, unlocks the world and reports success.
        /// </summary>
        void buyWorld(WorldModel world, int price) {
            Act<bool> reportAnalytics = success => analytics.report(
                new AE_WorldUnlockConfirmation(
                    world.name, AE_WorldUnlockConfirmation.Method.Coins, success, price
                )
            );

            var yes = new ModalDialog.ButtonData(
                new ModalDialog.ButtonCommonData("Yes", ModalDialog.ButtonColor.GREEN),
                new ModalDialog.BA_Code(() => {
                    gameCoins.coins -= price;
                    world.unlockPermanently();
                    reportAnalytics(true);
                    // Returning to world select first leaves car select stacked directly on it.
                    sc.backTo(screens.worldSelect);
                    sc.changeScreen(screens.carSelect);
                })
            );
            // The same action serves as No and as the dialog's fallback action, so either way of
            // declining reports a failed unlock.
            var noAction = new ModalDialog.BA_Code(() => { reportAnalytics(false); });
            var no = new ModalDialog.ButtonData(
                new ModalDialog.ButtonCommonData("No", ModalDialog.ButtonColor.ORANGE), noAction
            );
            var yesNo = new These<ModalDialog.ButtonData, ModalDialog.ButtonData>(yes, no);

            ModalDialog.run(
                $"Are you sure you want to spend {price} coins to buy this world?", yesNo,
                dialogFactory.pool, noAction
            );
        }

        protected override void onBillingSupported(
            ITLPSupportedIAB iab, ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels,
            ImmutableArray<ItemUnlockScreen> unlockScreens, ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
            UIClickForwarder noAds, LORVARELAnalytics analytics
        ) {
            // Base billing wiring runs before the coin and energy buttons are set up.
            base.onBillingSupported(iab, cModels, wModels, unlockScreens, buyWholeGameScreens, noAds, analytics);

            gameCoinsView.onBuyCoinsClicked.subscribe(NeverDisposeDisposableTracker.instance, _ => {
                var currentScreen = sc.active.value;
                // A tap on the start screen gets its own event, and then still falls through to
                // the general report and shop opening below.
                if (currentScreen is StartScreen) analytics.report(
                    new AE_DrasatorHomeScreen(
                        DrasatorPrefs.instance, AE_DrasatorHomeScreen.Action.TapBuyCoins
                    )
                );
                // On the play or shop screen the tap stops here, with no tap event and no shop
                // opening.
                if (currentScreen is PlayScreen || currentScreen is ShopScreen) {
                    return;
                }
                analytics.report(
                    new AE_TapEnergyCoins(
                        AE_TapEnergyCoins.ButtonType.Coins,
                        sc.active.value.analyticsScreenName
                    )
                );
                sc.eventStream.push(new ScreenEventOpenShop(ScreenEventOpenShop.Tab.Coins));
            });
            
            var refillFuelState = iab.getState(refillFuelIap);
            var priceText = shopScreen.buyEnergyTab.buyButton.price;
            // Fallback label from the local price: 199 cents becomes 1.99, formatted as currency
            // for the current culture. The store's display price overwrites it when it arrives.
            priceText.text = (refillFuelIap.price(iab.store.storeKind).cents / 100d).ToString("C");
            refillFuelState.storePrice.onComplete(price => priceText.text = price.displayPrice);
            shopScreen.buyEnergyTab.buyButton.button.onClick.subscribe(NeverDisposeDisposableTracker.instance, _ => {
                // Computed at click time, before fill() runs. With max 10 and current 3, 7 is
                // reported as the fuel added.
                var fuelAdded = fuelGameModel.maxFuel.value - fuelGameModel.currentFuel.value;
                purchaseItem(sc, useParentalGate, analytics, iab, refillFuelIap, screens, dialogFactory)
                    .onComplete(success => {
                        if (success) {
                            fuelGameModel.fill();
                            analytics.report(new AE_BuyEnergyIAP(WorldModel.countLevelsCompleted(wModels), fuelAdded));
                        }
                        // Reported for both outcomes, with whatever price text the label holds
                        // when the purchase completes.
                        analytics.report(new AE_StoreIAP(gameCoins.coins, Option<CarsSkinModel>.None,
                            DrasatorPrefs.instance.isPayingUser, AE_StoreIAP.IAPType.Energy,
                            success ? AE_StoreIAP.IAPAction.PurchaseComplete : AE_StoreIAP.IAPAction.PurchaseFailed,
                            F.some(fuelAdded), F.some(priceText.text), screenInitPartFkr.highestWorldLevelUnlocked()
                        ));
                    });
            });

            // Loop bounds come from the buttons, so iapCoins needs at least as many entries or the
            // index below throws.
            for (var i = 0; i < shopScreen.buyCoinsButtons.Count; i++) {
                var currentIap = iapCoins[i];
                var currentButton = shopScreen.buyCoinsButtons[i];
            
                var state = iab.getState(currentIap);
                // Stays empty, and is reported that way, if the store price has not arrived before
                // the purchase completes.
                var price = "";
                // Cast to IAP to reach the same cents price used for the energy button's fallback
                // label.
                currentButton.price.text = (((IAP)currentIap).price(iab.store.storeKind).cents / 100d).ToString("C");
                state.storePrice.onComplete(sPrice => {
                    var displayPrice = sPrice.displayPrice;
                    currentButton.price.text = displayPrice;
                    price = displayPrice;
                });
                currentButton.amount.text = currentIap.amount.ToString();
            
                // The for variable is shared across iterations, so the click closure captures this
                // copy. The cast below maps the button's position to a pack size.
                var ii = i;
                currentButton.button.onClick.subscribe(NeverDisposeDisposableTracker.instance, _ => {
                    PurchasesInitPart.purchaseItem(sc, useParentalGate, analytics, iab, 
                        currentIap, screens, dialogFactory)
                        .onComplete(success => {
                            var iapAction = success
                                ? AE_StoreIAP.IAPAction.PurchaseComplete
                                : AE_StoreIAP.IAPAction.PurchaseFailed;

                            if (success) {
                                // Saved coins rise right away, while the displayed count is synced
                                // only after the acquisition sequence's first future completes.
                                gameCoins.savedCoins += currentIap.totalAmount;
                                analytics.report(new AE_BuyCoinsPack(
                                    WorldModel.countLevelsCompleted(wModels),
                                    currentIap.totalAmount, (AE_BuyCoinsPack.PackSize) ii
                                ));
                                shopScreen.coinsAcquired(currentIap.totalAmount).onComplete(f => {
                                    gameCoins.viewCoins = gameCoins.savedCoins;
                                    // The inner future yields the intent; the shop is left first,
                                    // then the intent is pushed to subscribers.
                                    f.onComplete(intent => {
                                        sc.back();
                                        onCoinsPurchased.push(intent);
                                    });
                                });
                            }
                            else analytics.report(
                                new AE_BuyFailed(
                                    WorldModel.countLevelsCompleted(wModels), currentIap.totalAmount
                                )
                            );
                            // Sent on success and failure alike, carrying the store price captured
                            // for this button.
                            analytics.report(
                                new AE_StoreIAP(gameCoins.coins, Option<CarsSkinModel>.None,
                                    DrasatorPrefs.instance.isPayingUser, AE_StoreIAP.IAPType.Coins, iapAction,
                                    F.some(currentIap.totalAmount), F.some(price),
                                    screenInitPartFkr.highestWorldLevelUnlocked()
                                )
                            );
                        });
                });
            }
        }

        /// <summary>
        /// Appends one flag per coin pack to the base flags. Without billing each flag is a
        /// constant false; otherwise it tracks whether that pack is purchased.
        /// </summary>
        protected override IEnumerable<IRxVal<bool>> disableAdsRefs() =>
            base.disableAdsRefs().Concat(
                iapCoins.Select(iap => lorvarelIabOpt.fold(
                    RxVal.cached(false),
                    a => a.getState(iap).isPurchasedBool())
                )
            );
    }
}
