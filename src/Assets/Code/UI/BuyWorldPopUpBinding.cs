/*
 * Gives a buy-world pop-up's texts, image transform and close-button forwarder to whatever code
 * fills it in. It has no logic of its own.
 */
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.UI
{
    public class BuyWorldPopUpBinding : MonoBehaviour
    {
        [SerializeField]
        public Text worldName;
        [SerializeField]
        public Text description;
        [SerializeField]
        public Text price;
        [SerializeField]
        public Transform worldImage;
        [SerializeField]
        public UIClickForwarder closeButton;
    }
}
