
/*
 * Names a coin-pack purchase by its size and inherits the level-count and IAP-value parameters
 * from AE_StoreEventValue.
 */
namespace Assets.Code
{
    public class AE_BuyCoinsPack : AE_StoreEventValue
    {
        public enum PackSize
        {
            A,B,C
        }

        private readonly PackSize packSize;

        public override string eventName
        {
            // PackSize.B gives "Buy_Coins_PackB".
            get { return string.Format("Buy_Coins_Pack{0}", packSize); }
        }

        public AE_BuyCoinsPack(int levelsCompleted, int iapValue, PackSize packSize) : base(levelsCompleted, iapValue)
        {
            this.packSize = packSize;
        }
    }
}
