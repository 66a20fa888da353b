using Assets.modules.code_events.Events;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.modules.code_events.Triggers
{
    /// <summary>
    /// Runs its events for a collider on one of its layers; subclasses choose the trigger message.
    /// </summary>
    public abstract class UnityEventOnTriggerLayerBase : MonoBehaviour
    {
        [SerializeField]
        private LayerMask layers;

        [SerializeField]
        private UnityEvent unityEvent = new UnityEvent();

        [SerializeField]
        private CodeEvent[] codeEvents = CodeEvent.empty;

        protected void triggerEvent(Collider2D collision)
        {
            if ((layers.value & (1 << collision.gameObject.layer)) == 0) return;
            unityEvent.Invoke();
            codeEvents.invoke();
        }
    }
}
