/*
 * Defines the parameters shared by out-of-energy events, which are world name and level on top of
 * race-day session data. It also defines the first-time variant, which differs only in its event
 * name.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code
{
    public abstract class AE_OutOfEnergyEventBase : AE_DrasatorEvent
    {
        protected string worldName;
        protected int level;

        protected AE_OutOfEnergyEventBase(string worldName, int level)
        {
            this.worldName = worldName;
            this.level = level;
        }

        /// <summary>
        /// worldName "Desert" and level 3 give "current_world"="Desert" and "current_level"="3".
        /// </summary>
        public override IDictionary<string, string> flurryParams() =>
            createParams()
                .addRaceDaySessionParams()
                .addAnd("current_world", worldName)
                .addAnd("current_level", level.ToString());
    }
    
    public class AE_FirstOutOfEnergyEvent : AE_OutOfEnergyEventBase
    {
        public override string eventName
        {
            get { return "first_out_of_energy"; }
        }

        public AE_FirstOutOfEnergyEvent(string worldName, int level) : base(worldName, level) { }
    }
}
