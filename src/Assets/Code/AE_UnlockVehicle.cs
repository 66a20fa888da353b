/*
 * Reports a vehicle unlock as a race event, with the vehicle's name added after the race
 * parameters from AE_RaceEvent.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code
{
    public class AE_UnlockVehicle : AE_RaceEvent
    {
        private readonly string vehicleName;

        public AE_UnlockVehicle(RaceEventData raceEventData, string vehicleName) : base(raceEventData)
        {
            this.vehicleName = vehicleName;
        }

        public override string eventName
        {
            get { return "Unlock_Vehicle"; }
        }
        
        /// <summary>
        /// vehicleName is passed as given, with no mapping or formatting.
        /// </summary>
        public override IDictionary<string, string> flurryParams() => base.flurryParams()
            .addAnd("vehicle_name", vehicleName);
    }
}
