using UnityEngine;

namespace Assets.modules.legacy_block_bar
{
    /// <summary>
    /// One segment of a BlockBar, turned on or off by setOn.
    /// </summary>
    public class BlockBarElement : MonoBehaviour
    {
        public void setOn(bool on)
        {
            if (on) activate();
            else deactivate();
        }

        protected virtual void activate() { }

        protected virtual void deactivate() { }
    }
}
