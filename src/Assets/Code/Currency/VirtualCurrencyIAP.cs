using System;
using com.beltelor.LORVARELGame.Purchases;

namespace Assets.Code.Currency {
  /// <summary>
  /// A coin pack: the store item, the coins it is sold as and the bonus coins added on top.
  /// </summary>
  [Serializable]
  public class VirtualCurrencyIAP {
    public IAP iap;
    public int amount, bonus;

    public int totalAmount => amount + bonus;

    public static implicit operator IAP(VirtualCurrencyIAP pack) => pack.iap;
  }
}
