
/*
 * Names the repeated out-of-energy event; the world and level parameters come from
 * AE_OutOfEnergyEventBase.
 */
namespace Assets.Code
{
    public class AE_OutOfEnergyEvent : AE_OutOfEnergyEventBase
    {
        public override string eventName
        {
            get { return "out_of_energy"; }
        }

        public AE_OutOfEnergyEvent(string worldName, int level) : base(worldName, level) { }
    }
}
