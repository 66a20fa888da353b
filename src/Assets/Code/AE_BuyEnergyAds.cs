/*
 * Defines the common base for store events, which adds race-day session data and the completed
 * level count, and the ad-funded energy purchase event built on it.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code
{
    public abstract class AE_StoreEvent : AE_DrasatorEvent
    {
        private readonly int levelsCompleted;

        protected AE_StoreEvent(int levelsCompleted)
        {
            this.levelsCompleted = levelsCompleted;
        }

        /// <summary>
        /// levelsCompleted 12 gives "levels_completed"="12", added after the session parameters.
        /// </summary>
        public override IDictionary<string, string> flurryParams() =>
            createParams()
                .addRaceDaySessionParams()
                .addAnd("levels_completed", levelsCompleted.ToString());
    }

    public class AE_BuyEnergyAds : AE_StoreEvent
    {
        public override string eventName
        {
            get { return "Buy_Energy_Ads"; }
        }

        public AE_BuyEnergyAds(int levelsCompleted) : base(levelsCompleted)
        {}
    }
}
