/*
 * Reports a store visit, click or purchase outcome for coins or energy, to beltarix only. It
 * captures currency, progress, car, paying status and the optional value and price when
 * constructed.
 */
using System.Collections.Generic;
using Assets.Code.Models;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code
{
    public class AE_StoreIAP : IBeltarixTDEvent
    {
        public string eventName { get; } = "Store_IAP";
        public IDictionary<string, string> beltarixParams { get; }

        public AE_StoreIAP(int currency, Option<CarsSkinModel> car, bool payingUser, IAPType iapType,
            IAPAction iapAction, Option<int> value, Option<string> price, HighestWorldLevelUnlocked highestUnlocked)
        {
            // The car goes in under "current_car" by its title, whereas AE_AdShown uses uniqueId
            // under "Current_Vehicle". Value is an optional int converted to text, so Some(500)
            // gives "500"; Price is already a string.
            beltarixParams =AE_DrasatorEvent.createParams()
                .addCurrentDateTime()
                .addLifeTimeData()
                .addAnd("Currency", currency.ToString())
                .addHighestWorldLevelUnlocked(highestUnlocked)
                .addOptAnd("current_car", car.map(c => c.title))
                .addAnd("IAP_Done_Previous", payingUser ? "Yes" : "No")
                .addAnd("IAP_type", iapType.ToString() )
                .addAnd("IAP_action", iapAction.ToString())
                .addOptAnd("Value", value.map(i => i.ToString()))
                .addOptAnd("Price", price);
        }

        public enum IAPType
        {
            Coins,
            Energy
        }

        public enum IAPAction
        {
            Visit,
            Click,
            ClosedIncomplete,
            PurchaseFailed,
            PurchaseComplete
        }
    }
}
