/*
 * Reports a boost upgrade as a race event, extended with the boost's type and bar value.
 */
using System.Collections.Generic;
using Assets.Code.Screens.PlayUI;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code
{
    public class AE_UpgradeBoost : AE_RaceEvent
    {
        private readonly DrasatorPlayUI.BoostType type;
        private readonly int barValue;

        public AE_UpgradeBoost(RaceEventData raceEventData, DrasatorPlayUI.BoostType type, int barValue) : base(raceEventData)
        {
            this.type = type;
            this.barValue = barValue;
        }

        public override string eventName
        {
            get { return "Upgrade_Boost"; }
        }
        /// <summary>
        /// The boost type is reported by member name, and barValue 4 adds "boost_value"="4" after
        /// the AE_RaceEvent parameters.
        /// </summary>
        public override IDictionary<string, string> flurryParams() =>
            base.flurryParams()
                .addAnd("boost_type", type.ToString())
                .addAnd("boost_value", barValue.ToString());
    }
}
