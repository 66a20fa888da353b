
/*
 * Reports a failed purchase with the level count and IAP value inherited from AE_StoreEventValue.
 */
namespace Assets.Code
{
    public class AE_BuyFailed : AE_StoreEventValue
    {
        public override string eventName
        {
            get { return "Buy_Failed"; }
        }

        public AE_BuyFailed(int levelsCompleted, int iapValue) : base(levelsCompleted, iapValue)
        { }
    }
}
