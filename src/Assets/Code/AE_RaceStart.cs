/*
 * Reports a race start in two forms. The Flurry "Race Start" event adds only the attempt type to
 * the common Flurry parameters. The beltarix "Race_Start" event carries race-day session data,
 * currency, race type, world, level, vehicle, mission flag, boost choice and the screen the race
 * started from. Both are built once in the constructor and held in single-item immutable lists.
 */
using System.Collections.Immutable;
using Assets.Code.Endless;
using Assets.Code.Screens.PlayUI;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELGame.beltarix;

namespace Assets.Code
{
    public class AE_RaceStart :
        IFlurryEvents,
        IBeltarixTDEvents,
        IAnalyticsEvent
    {
        public enum AttemptType
        {
            NEW,
            RETRY
        }

        public AE_RaceStart(RaceEventData raceEventData, AttemptType type,
            EndlessLevel.GameMode raceType, int currency, DrasatorPlayUI.BoostType boostType, string boostUpgraded,
            string screenName)
        {
            // The two services get the attempt type in different case: Flurry gets "New" or
            // "Retry" from this ternary, and beltarix gets "NEW" or "RETRY" from the enum name
            // below.
            flurryEvents =
                flurryEvents.Add(
                    new FlurryEvent("Race Start",
                        AE_DrasatorEvent.createFlurryParams()
                            .addAnd("attempt_type", type == AttemptType.NEW ? "New" : "Retry")));
            beltarixTdEvents =
                beltarixTdEvents.Add(new BeltarixTDEvent("Race_Start",
                    AE_DrasatorEvent.createEmptyParams()
                        .addRaceDaySessionParams()
                        .addAnd("Currency", currency.ToString())
                        .addAnd("Race_Type", raceType.ToString())
                        .addAnd("Current_World", raceEventData.world)
                        .addAnd("Current_Level", raceEventData.level.ToString())
                        .addAnd("Current_Vehicle", raceEventData.currentVehicle)
                        .addAnd("Mission_Level", raceEventData.isMissionLevel ? "Yes" : "No")
                        .addAnd("Boost_Upgrade", boostUpgraded)
                        .addAnd("Boost_Type", boostType.ToString())
                        .addAnd("Attempt_Type", type.ToString())
                        .addAnd("Race_Start_Page", screenName)

                    ));
        }

        public ImmutableList<IFlurryEvent> flurryEvents { get; private set; } = ImmutableList<IFlurryEvent>.Empty;
        public ImmutableList<IBeltarixTDEvent> beltarixTdEvents { get; private set; } = ImmutableList<IBeltarixTDEvent>.Empty;
    }
}
