using Assets.modules.code_events.Events;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.modules.code_events.Triggers
{
    /// <summary>
    /// A set of events that others run by reference.
    /// </summary>
    public class UnityEventRunnable : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent unityEvent = new UnityEvent();

        [SerializeField]
        private CodeEvent[] codeEvents = CodeEvent.empty;

        public void runEvents()
        {
            unityEvent.Invoke();
            codeEvents.invoke();
        }
    }
}
