/*
 * Inspector references to the UI pieces of one boost entry: texts, plus-icon states, level list,
 * block bar, icon and hand positions, and canvas.
 */
using Assets.modules.legacy_block_bar;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Assets.Code.Bindings
{
    public class BoostBinding : MonoBehaviour
    {
        public Text lockedText;
        public Text boostName;
        public Text levelNumber;
        /// <summary>
        /// Keeps values that were serialized under the old name plusIco.
        /// </summary>
        [FormerlySerializedAs("plusIco")]
        public Transform plusIconInactive;
        public Transform plusIconActive;
        public Transform levelsHorizontalList;
        public Transform iconSpace;
        public Transform handPosition;
        public GameObject unlockedGO;
        public BlockBar levels;
        public Canvas canvas;
    }
}
