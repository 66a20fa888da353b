/*
 * Inspector-set references for a boost icon: the enabled and disabled gradient components, the
 * inner circle image, and the boost's name and BoostType.
 */
using static Assets.Code.Screens.PlayUI.DrasatorPlayUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Bindings
{
    public class BoostIconBinding : MonoBehaviour
    {
        [SerializeField]
        public Component boostEnabledGradient;
        [SerializeField]
        public Component boostDisabledGradient;
        [SerializeField]
        public string boostName;
        [SerializeField]
        public BoostType boostType;
        [SerializeField]
        public Image innerCircle;
    }
}
