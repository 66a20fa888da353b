/*
 * Reports a tap on a buy button for energy or coins, named after the button and tagged with where
 * it was tapped.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code
{
    public class AE_TapEnergyCoins : AE_DrasatorEvent
    {
        public enum ButtonType
        {
            Energy,
            Coins
        }

        private readonly ButtonType buttonType;
        private readonly string location;
        public override string eventName
        {
            // ButtonType.Coins gives "Tap_Buy_Coins".
            get { return string.Format("Tap_Buy_{0}", buttonType); }
        }

        public AE_TapEnergyCoins(ButtonType buttonType, string location)
        {
            this.buttonType = buttonType;
            this.location = location;
        }

        /// <summary>
        /// Unlike the store events, there is no level count here, only session data and the
        /// location.
        /// </summary>
        public override IDictionary<string, string> flurryParams() =>
            createParams()
                .addRaceDaySessionParams()
                .addAnd("location", location);
    }
}
