using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Unlock {
  /// <summary>
  /// Offers to buy one locked item, or all content at once.
  /// </summary>
  public class ItemUnlockScreen : Screen, IHasBuyWholeGameButton {
    [SerializeField] UIClickForwarder _buyOneItem, _buyAllContent;
    [SerializeField] Text allContentPrice;
    [SerializeField] GameObject[] noAdsObjectsToDisable;

    public UIClickForwarder buyOneItem => _buyOneItem;
    public UIClickForwarder buyAllContent => _buyAllContent;

    /// <summary>
    /// The price shows once the store answers.
    /// </summary>
    public void setAllContentPrice(IAPState state) {
      state.storePrice.onComplete(price => allContentPrice.text = price.displayPrice);
    }

    public void disableNoAds() {
      foreach (var obj in noAdsObjectsToDisable) obj.SetActive(false);
    }
  }
}
