
/*
 * Names the video-revive event; every parameter comes from AE_RaceMissionEvent, since flurryParams
 * is not overridden.
 */
namespace Assets.Code
{
    public class AE_ReviveByAd : AE_RaceMissionEvent
    {    
        public override string eventName
        {
            get { return "Revive_By_Video"; }
        }

        public AE_ReviveByAd(RaceEventData raceEventData, MissionData missionData) : base(raceEventData, missionData)
        {
        }
    }
}
