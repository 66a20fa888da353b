/*
 * On each event, sets the enabled state of the assigned Behaviour to the Enabled value.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class EnableDisableBehaviour : CodeEvent
    {
        public Behaviour Behaviour;
        public bool Enabled;

        public override void onEvent() => Behaviour.enabled = Enabled;
    }
}
