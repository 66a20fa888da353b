/*
 * Adds a purchase value on top of the store event parameters and names the energy IAP event that
 * uses them.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code
{
    public abstract class AE_StoreEventValue : AE_StoreEvent
    {
        private readonly int iapValue;

        protected AE_StoreEventValue(int levelsCompleted, int iapValue) : base(levelsCompleted)
        {
            this.iapValue = iapValue;
        }

        /// <summary>
        /// Calls the base first, so iap_value follows levels_completed; iapValue 99 adds
        /// "iap_value"="99".
        /// </summary>
        public override IDictionary<string, string> flurryParams() =>
            base.flurryParams().addAnd("iap_value", iapValue.ToString());
    }

    public class AE_BuyEnergyIAP : AE_StoreEventValue
    {
        public override string eventName
        {
            get { return "Buy_Energy_IAP"; }
        }

        public AE_BuyEnergyIAP(int levelsCompleted, int iapValue) : base(levelsCompleted, iapValue)
        { }
    }
}
