using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code {
  /// <summary>
  /// Every store purchase attempt, keyed by the item id, with whether it went through.
  /// </summary>
  public class AE_IAPPurchase : AE_DrasatorEvent {
    readonly string itemId;
    readonly bool success;

    public override string eventName => "IAP_Purchase";

    public AE_IAPPurchase(string itemId, bool success) {
      this.itemId = itemId;
      this.success = success;
    }

    public override IDictionary<string, string> flurryParams() =>
      createParams()
        .addAnd("item", itemId)
        .addAnd("success", success ? "Yes" : "No");
  }
}
