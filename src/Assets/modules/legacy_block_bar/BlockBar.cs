using UnityEngine;

namespace Assets.modules.legacy_block_bar
{
    /// <summary>
    /// A row of BlockBarElement segments showing a value.
    /// </summary>
    public class BlockBar : MonoBehaviour
    {
    }
}
