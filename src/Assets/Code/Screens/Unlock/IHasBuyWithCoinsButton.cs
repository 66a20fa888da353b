/*
 * Exposes a coin-purchase button's click forwarder and the Text that shows its price.
 */
using com.beltelor.LORVARELLib.Components;
using UnityEngine.UI;

namespace Assets.Code.Screens.Unlock {
  public interface IHasBuyWithCoinsButton {
    UIClickForwarder buyWithCoins { get; }
    Text coinPrice { get; }
  }
}
