/*
 * Reports the end of a race in two forms. The first is a Flurry event built on the mission-aware
 * race event, with a win flag added. The second is a beltarix "Race_End" event that flattens the
 * race's outcome, spending, revives, collectibles, time and distance into strings. AE_RaceEnd
 * holds one event of each kind, and both are built once in its constructor.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Endless;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code
{
    public class AE_RaceEndFlurry : AE_RaceMissionEvent
    {
        private readonly bool levelWon;

        public override string eventName
        {
            get { return "Race end"; }
        }

        public AE_RaceEndFlurry(RaceEventData raceEventData, MissionData missionData, bool levelWon) : base(
            raceEventData, missionData)
        {
            this.levelWon = levelWon;
        }

        /// <summary>
        /// levelWon true adds "level_won"="Yes" after the parameters that AE_RaceMissionEvent
        /// produces.
        /// </summary>
        public override IDictionary<string, string> flurryParams() =>
            base.flurryParams().addAnd("level_won", levelWon ? "Yes" : "No");
    }

    public class AE_RaceEnd :
        IFlurryEvents,
        IBeltarixTDEvents,
        IAnalyticsEvent
    {
        /// <summary>
        /// Both lists start empty before the constructor adds exactly one event to each.
        /// </summary>
        public ImmutableList<IFlurryEvent> flurryEvents { get; private set; } = ImmutableList<IFlurryEvent>.Empty;
        public ImmutableList<IBeltarixTDEvent> beltarixTdEvents { get; private set; } = ImmutableList<IBeltarixTDEvent>.Empty;

        public AE_RaceEnd(RaceEventData raceEventData,
            EndlessLevel.GameMode raceType, int currency, MissionData missionData,
            Option<int> leaderboardRank, int currencyEarned, int spentOnRevives,
            int puzzlePiecesCollected, int wowMomentsCompleted, int totalWowMoments, int revivedForCoinsCount, 
            int revivedForAdCount, bool outOfEnergy, int timeTaken, int totalDistance, bool levelWon,
            bool watchVideoIconShown, bool watchVideoIconClick)
        {
            // levelWon reaches only this Flurry event; the beltarix set below has no win field.
            flurryEvents = flurryEvents.Add(new AE_RaceEndFlurry(raceEventData, missionData, levelWon));
            // The set starts from empty parameters plus the install race count, rather than the
            // date and lifetime data that other beltarix events use. Mission_Type and Mission_Name
            // are Options handed to addOptAnd. Currency_Spent carries spentOnRevives, and the two
            // Continue fields carry the revive counts, so 2 coin revives give
            // "ContinueByCoins_Used"="2".
            beltarixTdEvents = beltarixTdEvents.Add(new BeltarixTDEvent("Race_End",
                AE_DrasatorEventExts.addRacesSinceInstallation(AE_DrasatorEvent.createEmptyParams())
                    .addAnd("Currency", currency.ToString())
                    .addAnd("Race_Type", raceType.ToString())
                    .addAnd("Current_World", raceEventData.world)
                    .addAnd("Current_Level", raceEventData.level.ToString())
                    .addAnd("Current_Vehicle", raceEventData.currentVehicle)
                    .addAnd("Mission_Level", raceEventData.isMissionLevel ? "Yes" : "No")
                    .addAnd("Mission_Completed", missionData.complete ? "Yes" : "No")
                    .addOptAnd("Mission_Type", missionData.type.map(missionType => missionType.ToString()))
                    .addOptAnd("Mission_Name", missionData.description)
                    .addAnd("Currency_Earned", currencyEarned.ToString())
                    .addAnd("Wow_moments_completed", wowMomentsCompleted.ToString())
                    .addAnd("Total_wow_moments", totalWowMoments.ToString())
                    .addAnd("Currency_Spent", spentOnRevives.ToString())
                    .addAnd("Puzzle_Pieces_Collected", puzzlePiecesCollected.ToString())
                    .addAnd("ContinueByCoins_Used", revivedForCoinsCount.ToString())
                    .addAnd("ContinueByVideo_Used", revivedForAdCount.ToString())
                    .addAnd("Out_Of_Energy", outOfEnergy ? "Yes" : "No")
                    .addAnd("Total_Time_Taken", timeTaken.ToString())
                    .addAnd("Total_Distance_Covered", totalDistance.ToString())
                ));
        }
    }
}
