/*
 * Holds the disabled and enabled images of a boost level marker, with an empty/inactive/active
 * state enum.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Bindings
{
    public class BoostLevelBinding : MonoBehaviour
    {
        [SerializeField]
        private Image disable;
        [SerializeField]
        private Image enabled;

        public enum state
        {
            empty,
            inactive,
            active
        }
    }
}
