/*
 * Sets a GameObject active or inactive when something on the Body or Wheel layer enters this
 * object's 2D trigger. If no GameObject is assigned at start, it logs this and removes itself.
 */
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.modules.code_events.Triggers
{
    public class DisableEnableGOOnTrigger : MonoBehaviour
    {
        public bool enable = false;

        public GameObject go;

        void Start()
        {
            if (go == null)
            {
                if (Log.d.isInfo()) Log.d.info("GameObject not assigned: " + name);
                // Only this component is removed, not its GameObject.
                Destroy(this);
            }
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            // Unity still sends trigger messages to disabled behaviours, so this check makes
            // disabling the component stop the toggling.
            if (!enabled) return;

            if (collision.gameObject == null) return;

            if
            (
                collision.gameObject.layer == (int) SRLayers.Body ||
                collision.gameObject.layer == (int) SRLayers.Wheel
            )
            {
                if (go != null) go.SetActive(enable);
            }
        }
    }
}
