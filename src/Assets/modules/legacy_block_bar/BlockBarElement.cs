using UnityEngine;

namespace Assets.modules.legacy_block_bar
{
    /// <summary>
    /// One segment of a BlockBar; the bar turns it on or off.
    /// </summary>
    public class BlockBarElement : MonoBehaviour
    {
        public bool isOn { get; private set; }

        public void setOn(bool on)
        {
            isOn = on;
            if (on) activate();
            else deactivate();
        }

        protected virtual void activate() { }

        protected virtual void deactivate() { }
    }
}
