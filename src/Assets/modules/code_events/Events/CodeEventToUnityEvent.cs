/*
 * On each event, invokes a serialized UnityEvent, so listeners set in the inspector run as part of
 * a code event chain.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public sealed class CodeEventToUnityEvent : CodeEvent
    {
        [SerializeField]
        private UnityEvent unityEvent;

        public override void onEvent()
        {
            if (unityEvent != null) unityEvent.Invoke();
        }
    }
}
