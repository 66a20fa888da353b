/*
 * Builds the parameter set for an ad-shown report that goes out only through the beltarix
 * interface. The constructor flattens game state and the ad's kind, outcome and network into one
 * string dictionary when the event is created, so the event is a fixed snapshot. The three nested
 * enums supply the Ad_Type, Video_Type and Action values through their member names.
 */
using System.Collections.Generic;
using Assets.Code.Models;
using Assets.Code.Screens;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code
{
    /// <summary>
    /// Triggered on shown the Ad Types
    /// </summary>
    public class AE_AdShown : IBeltarixTDEvent
    {
        /// <summary>
        /// Reports an ad shown, only to the service that takes beltarix params.
        /// </summary>
        public string eventName { get; } = "Ads";
        public IDictionary<string, string> beltarixParams { get; }
       
        public AE_AdShown(int currency, HighestWorldLevelUnlocked highestUnlocked,
            Option<CarsSkinModel> car,
            Screen currentScreen, bool payingUser, ShownAdType adType, ShownAdVideoType videoType,
            ShownAdVideoAction action, Option<string> errorInBetween, string adNetwork)
        {
            // Enum values are written by name, so ShownAdType.Interstitial becomes "Interstitial",
            // and renaming a member changes the reported string. The vehicle is keyed by uniqueId
            // here, whereas AE_StoreIAP reports the car's title.
            beltarixParams = AE_DrasatorEvent.createParams()
                .addCurrentDateTime()
                .addLifeTimeData()
                .addAnd("Currency", currency.ToString())
                .addHighestWorldLevelUnlocked(highestUnlocked)
                .addOptAnd("Current_Vehicle", car.map(c => c.uniqueId))
                .addAnd("IAP_Done_Previous", payingUser ? "Yes" : "No")
                .addAnd("Ad_Type", adType.ToString())
                .addAnd("Video_Type", videoType.ToString())
                .addAnd("Action", action.ToString())
                .addOptAnd("Ad_Crash", errorInBetween)
                .addAnd("Ad_Network", adNetwork)
                .addAnd("Ad_location", currentScreen.analyticsScreenName);
        }

        public enum ShownAdType
        {
            Video,
            Interstitial
        }

        public enum ShownAdVideoType
        {
            Reward,
            Forced
        }

        public enum ShownAdVideoAction
        {
            Completed,
            Closed
        }
    }
}
