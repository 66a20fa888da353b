using System;
using System.Collections.Generic;
using Assets.Code.Models;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Coins {
  /// <summary>
  /// The shop: a coins tab with one button per coin pack and an energy tab with the refill.
  /// </summary>
  public class ShopScreen : Screen {
    [Serializable]
    public class BuyButton {
      public Text price, amount;
      public UIClickForwarder button;
    }

    [Serializable]
    public class EnergyTab {
      public GameObject root;
      public Text fuel;
      public BuyButton buyButton;
      public UIClickForwarder watchVideo;
    }

    /// <summary>
    /// Opens the shop on the given tab.
    /// </summary>
    public class TabIntent : IScreenChangeIntent {
      public readonly ScreenEventOpenShop.Tab tab;
      public TabIntent(ScreenEventOpenShop.Tab tab) { this.tab = tab; }
    }

    public GameObject coinsTab;
    public EnergyTab buyEnergyTab;
    public List<BuyButton> buyCoinsButtons;
    [SerializeField] UIClickForwarder close;
    [SerializeField] GameObject[] noAdsObjectsToDisable;
    [SerializeField] float coinAnimationDuration = 1;

    /// <summary>
    /// The energy tab shows the fuel, and its video refill while a rewarded video is available.
    /// </summary>
    public ShopScreen init(AdvancedGameModel fuelModel, DialogFactory dialogFactory, IRxVal<bool> rewardedAdAvailable) {
      this.dialogFactory = dialogFactory;
      fuelModel.currentFuel.subscribe(gameObject, fuel => buyEnergyTab.fuel.text = fuel.ToString());
      rewardedAdAvailable.subscribe(gameObject, available => buyEnergyTab.watchVideo.gameObject.SetActive(available));
      buyEnergyTab.watchVideo.onClick.subscribe(
        gameObject, _ => eventStream.push(new ScreenEventRefillClicked(ScreenEventRefillClicked.Mode.WatchAd))
      );
      close.onClick.subscribe(gameObject, _ => eventStream.push(ScreenEventBackClicked.once));
      return this;
    }

    public override void enable(IScreenChangeIntent intent) {
      base.enable(intent);
      var tab = (intent as TabIntent)?.tab ?? ScreenEventOpenShop.Tab.Coins;
      coinsTab.SetActive(tab == ScreenEventOpenShop.Tab.Coins);
      buyEnergyTab.root.SetActive(tab == ScreenEventOpenShop.Tab.Energy);
    }

    /// <summary>
    /// Completes once the coin animation has played, with a future that completes when the
    /// player closes the "coins received" message, carrying what to do next.
    /// </summary>
    public Future<Future<IScreenChangeIntent>> coinsAcquired(int amount) =>
      Future.a<Future<IScreenChangeIntent>>(animated => ASync.WithDelay(coinAnimationDuration, () =>
        animated.complete(Future.a<IScreenChangeIntent>(closed => dialogFactory.createShortInfo(
          $"You received {amount} coins!", "OK", ModalDialog.ButtonColor.GREEN,
          onClick: () => closed.complete(ScreenChangeIntent.none)
        )))
      ));

    public void disableNoAds() {
      foreach (var obj in noAdsObjectsToDisable) obj.SetActive(false);
    }
  }
}
