using UnityEngine;

namespace Assets.modules.legacy_block_bar
{
    /// <summary>
    /// A row of segments showing a value: the first value segments are on.
    /// </summary>
    public class BlockBar : MonoBehaviour
    {
        public BlockBarElement[] elements = new BlockBarElement[0];

        public void setValue(int value)
        {
            for (var i = 0; i < elements.Length; i++) elements[i].setOn(i < value);
        }
    }
}
