/*
 * Forwards each event to its nested events when the listed objects pass a liveness check. In All
 * mode every object must still exist, and in Any mode at least one must.
 */
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class CodeEventIfObjectsAlive : CodeEvent
    {
        private enum Mode : byte { All, Any }

        [SerializeField]
        private UnityEngine.Object[] objectsToCheck;
        [SerializeField]
        private Mode mode = Mode.All;
        [SerializeField, NotNull]
        private CodeEvent[] codeEvents = empty;

        public override void onEvent()
        {
            // The events check comes first, so an empty event list skips the liveness check
            // entirely.
            if (codeEvents.isSet() && check()) codeEvents.invoke();
        }

        /// <summary>
        /// With an empty objectsToCheck array, All mode passes and Any mode fails.
        /// </summary>
        private bool check() => mode == Mode.All ? objectsToCheck.All(o => o) : objectsToCheck.Any(o => o);
    }
}
