/*
 * On each event, schedules its nested code events to fire once after a fixed delay, measured on
 * the chosen time scale. An empty list schedules nothing. Every call makes its own schedule, so
 * repeated events can have several pending runs at once.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Concurrent;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public sealed class CodeEventDelayed : CodeEvent
    {
        [SerializeField]
        private float delaySeconds;

        [SerializeField, NotNull, CreateDerived]
        private CodeEvent[] codeEvents = empty;

        [SerializeField]
        private TimeScale timeScale = TimeScale.Unity;

        /// <summary>
        /// Passing this component as the owner ties the scheduled run to its lifetime, while
        /// passing null lets the run happen even if this object is destroyed first.
        /// </summary>
        [SerializeField, Help(HelpType.Info, "If not set, executes events after delay even if this object gets destroyed in the meantime.")]
        private bool runOnSelf = true;

        public override void onEvent()
        {
            if (codeEvents.isSet())
                ASync.WithDelay(delaySeconds, invokeCodeEvents, runOnSelf ? this : null, timeScale);
        }

        private void invokeCodeEvents() => codeEvents.invoke();
    }
}
