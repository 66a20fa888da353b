/*
 * On each event, moves target to a fixed position relative to its parent, in the target's local
 * space.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class CodeEventSetLocalPosition : CodeEvent
    {
        [SerializeField]
        private Transform target;

        [SerializeField]
        private Vector3 localPosition;

        public override void onEvent()
        {
            target.localPosition = localPosition;
        }
    }
}
