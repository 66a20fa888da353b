/*
 * On each event, destroys the assigned GameObject if it still exists.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class CodeEventDestroyGO : CodeEvent
    {
        [SerializeField, NotNull]
        private GameObject objectToDestroy;

        public override void onEvent()
        {
            // Unity's object test is false for an unassigned or already destroyed object, so such
            // a target is skipped.
            if (objectToDestroy) Destroy(objectToDestroy);
        }
    }
}
