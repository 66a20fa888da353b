/*
 * Ignores the first skipEvents calls, then forwards every later call to its nested events.
 */
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;


namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    class CodeEventSkipXEvents : CodeEvent
    {
        [SerializeField, NotNull, CreateDerived]
        private CodeEvent[] codeEvents = empty;

        [SerializeField]
        private int skipEvents = 1;

        private int count;

        public override void onEvent()
        {
            // The count never resets. For example, with skipEvents 1 the first call is dropped and
            // every call from the second onward fires. A value of zero or less forwards every
            // call.
            if (count < skipEvents) count++;
            else codeEvents.invoke();
        }
    }
}
