/*
 * Forwards each event to its nested events only while objectToCheck exists. An unassigned or
 * destroyed object fails Unity's object test, so nothing runs.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class CodeEventIfObjectAlive : CodeEvent
    {
        [SerializeField]
        private UnityEngine.Object objectToCheck;
        [SerializeField, NotNull]
        private CodeEvent[] codeEvents = empty;

        public override void onEvent()
        {
            if (objectToCheck) codeEvents.invoke();
        }
    }
}
