/*
 * Reports one leaderboard interaction in two forms: a bare Flurry "Tap_Leaderboard" event, and a
 * beltarix "Leaderboard" event that carries currency, paying status and the action.
 */
using System.Collections.Immutable;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code
{
    public class AE_LeaderboardEvent :
        IFlurryEvents,
        IBeltarixTDEvents,
        IAnalyticsEvent
    {
        public AE_LeaderboardEvent(int currency, bool payingUser, Action action)
        {
            // Property initializers run before this body, so both lists start empty. Add returns a
            // new list, which is why the result is assigned back.
            flurryEvents = flurryEvents.Add(
                new FlurryEvent("Tap_Leaderboard",
                    AE_DrasatorEvent.createParams()
                ));
            beltarixTdEvents = beltarixTdEvents.Add(
                new BeltarixTDEvent("Leaderboard",
                    AE_DrasatorEvent.createEmptyParams()
                        .addAnd("Currency", currency.ToString())
                        .addAnd("IAP_Done_Previous", payingUser ? "Yes" : "No")
                        .addAnd("Action", action.ToString())
                ));
        }

        /// <summary>
        /// Values are written by member name, so beltarix receives "VISIT", "CLICK" or "SCROLL" in
        /// upper case.
        /// </summary>
        public enum Action
        {
            VISIT,
            CLICK,
            SCROLL
        }

        public ImmutableList<IFlurryEvent> flurryEvents { get; private set; } = ImmutableList<IFlurryEvent>.Empty;
        public ImmutableList<IBeltarixTDEvent> beltarixTdEvents { get; private set; } = ImmutableList<IBeltarixTDEvent>.Empty;
    }
}
