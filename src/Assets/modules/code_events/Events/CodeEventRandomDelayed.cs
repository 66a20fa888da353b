/*
 * On each event, schedules its nested code events after a delay drawn at random from a configured
 * range. It uses the chosen time scale and can bind the run to this object's lifetime. A new delay
 * is drawn for every call.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Concurrent;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public sealed class CodeEventRandomDelayed : CodeEvent
    {
        [SerializeField]
        private float delaySecondsFrom;
        [SerializeField]
        private float delaySecondsTo;

        [SerializeField, NotNull, CreateDerived]
        private CodeEvent[] codeEvents = empty;

        [SerializeField]
        private TimeScale timeScale = TimeScale.Unity;

        /// <summary>
        /// Passing this component as the owner ties the scheduled run to its lifetime, while
        /// passing null lets it fire even after this object is destroyed.
        /// </summary>
        [SerializeField, Help(HelpType.Info, "If not set, executes events after delay even if this object gets destroyed in the meantime.")]
        private bool runOnSelf = true;

        public override void onEvent()
        {
            // Unity's float Random.Range includes both ends. For example, bounds of 0.5 and 2 give
            // a delay anywhere from 0.5 to 2 seconds.
            if (codeEvents.isSet())
                ASync.WithDelay(UnityEngine.Random.Range(delaySecondsFrom, delaySecondsTo), invokeCodeEvents, runOnSelf ? this : null, timeScale);
        }

        private void invokeCodeEvents() => codeEvents.invoke();
    }
}
