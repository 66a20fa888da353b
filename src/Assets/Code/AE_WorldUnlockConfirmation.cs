/*
 * A Flurry event for the player's answer to the world unlock question. The constructor stores the
 * world, the payment method, the answer and the price. flurryParams sends them on top of the app
 * version only, without the race, day and session counters.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code {
  /// <summary>
  /// The player's answer to the world unlock question, with how it would be paid.
  /// </summary>
  public class AE_WorldUnlockConfirmation : AE_DrasatorEvent {
    public enum Method { Coins }

    readonly string worldName;
    readonly Method method;
    readonly bool confirmed;
    readonly int price;

    public override string eventName => "World_Unlock_Confirmation";

    public AE_WorldUnlockConfirmation(string worldName, Method method, bool confirmed, int price) {
      this.worldName = worldName;
      this.method = method;
      this.confirmed = confirmed;
      this.price = price;
    }

    /// <summary>
    /// price is sent as plain integer text, and confirmed as "Yes" or "No".
    /// </summary>
    public override IDictionary<string, string> flurryParams() =>
      createParams()
        .addAnd("world", worldName)
        .addAnd("method", method.ToString())
        .addAnd("confirmed", confirmed ? "Yes" : "No")
        .addAnd("price", price.ToString());
  }
}
