/*
 * Names a race-end button tap after the button. For every button except the reward one, it also
 * attaches whether the mission was complete.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code
{
    public class AE_RaceEndTap : AE_RaceEvent
    {
        public enum ButtonTap
        {
            HOME,
            RESTART,
            NEXT,
            REWARD
        }

        private readonly Option<bool> missionCompleteOpt;
        private readonly ButtonTap tapType;

        public override string eventName
        {
            // RESTART gives "Raceend_Retry_Tap".
            get { return string.Format("Raceend_{0}_Tap", getTapString(tapType)); }
        }

        public AE_RaceEndTap(RaceEventData raceEventData, ButtonTap tapType, bool missionComplete) : base(raceEventData)
        {
            // REWARD stores none, so the flag passed with it is dropped. Any other tap keeps the
            // flag, so NEXT with true later maps to "Yes".
            missionCompleteOpt = tapType.mapVal(t => t != ButtonTap.REWARD ? F.some(missionComplete) : F.none<bool>());
            this.tapType = tapType;
        }

        public override IDictionary<string, string> flurryParams()
        {
            return base.flurryParams().addOptAnd("mission_complete",
                missionCompleteOpt.map(b => b ? "Yes" : "No"));
        }

        private string getTapString(ButtonTap tapType) => tapType.mapVal(t =>
        {
            switch (t)
            {
                case ButtonTap.HOME:
                    return "Home";
                case ButtonTap.RESTART:
                    return "Retry";
                case ButtonTap.NEXT:
                    return "Next";
                case ButtonTap.REWARD:
                    return "Reward";
                // This branch is reached only for a value cast outside the four members. It logs
                // the error, and the event name becomes "Raceend__Tap".
                default:
                    Log.d.error(new System.ArgumentOutOfRangeException("t", t, null));
                    return "";
            }
        });
    }
}
