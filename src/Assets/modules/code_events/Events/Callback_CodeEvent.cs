/*
 * Adapts a list of code events to the tween callback system, so a tween can fire them at a chosen
 * point. createCallback builds a TweenCallback that checks each incoming tween event against
 * _invokeOn with shouldInvoke, and runs every entry of _onEvent in order only when that check
 * passes.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using com.beltelor.LORVARELLib.Tween.fun_tween.serialization.tween_callbacks;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    public class Callback_CodeEvent : SerializedTweenCallback
    {
        /// <summary>
        /// Events to run. The default is the shared zero-length array, so an unconfigured callback
        /// does nothing instead of throwing.
        /// </summary>
        [SerializeField, NotNull, CreateDerived]
        private CodeEvent[] _onEvent = CodeEvent.empty;

        [SerializeField]
        private SerializedTweenCallback.InvokeOn _invokeOn;

        protected override TweenCallback createCallback() =>
            new TweenCallback(evt =>
            {
                if (shouldInvoke(_invokeOn, evt))
                    _onEvent.invoke();
            });

        /// <summary>
        /// Short label made from the invoke point, for example "Code Event @ " followed by the
        /// chosen _invokeOn value.
        /// </summary>
        public override string ToString() => $"Code Event @ {_invokeOn}";
    }
}
