
/*
 * Names the coin-revive event; its parameters are exactly those AE_RaceMissionEvent builds, as
 * flurryParams is not overridden.
 */
namespace Assets.Code
{
    public class AE_ReviveByCoins : AE_RaceMissionEvent
    {   
        public override string eventName
        {
            get { return "Revive_By_Coins"; }
        }

        public AE_ReviveByCoins(RaceEventData raceEventData, MissionData missionData) : base(raceEventData, missionData)
        {
        }
    }
}
