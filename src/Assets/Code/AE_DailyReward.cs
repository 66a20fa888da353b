using System.Collections.Generic;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code
{
    /// <summary>
    /// Triggered on [Daily Screen Open, Tap on Claim for  daily reward, Double coins, Watch Video for bonus coins]
    /// </summary>
    public class AE_DailyReward : IBeltarixTDEvent
    {
        /// <summary>
        /// Covers several daily reward actions under one name; the video icon flags tell them
        /// apart.
        /// </summary>
        public string eventName { get; } = "Daily_Reward";
        public IDictionary<string, string> beltarixParams { get; }

        public AE_DailyReward(int currency, bool watchVideoIconShown, bool watchVideoIconClick)
        {
            beltarixParams = AE_DrasatorEvent.createParams()
                .addCurrentDateTime()
                .addLifeTimeData()
                .addAnd("Race_Number", DrasatorPrefs.instance.racesSinceInstallation.ToString())
                .addAnd("Currency", currency.ToString())
                .addAnd("Watch_video_icon_shown" , watchVideoIconShown ? "Yes" : "No")
                .addAnd("Watch_video_icon_click", watchVideoIconClick ? "Yes" : "No");
        }

    }
}
