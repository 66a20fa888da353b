/*
 * On each event, detaches target from its parent. Optionally, it destroys the target's GameObject
 * when this component is destroyed.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class CodeEventSetNullParent : CodeEvent, IMB_OnDestroy
    {
        [SerializeField]
        private Transform target;

        [SerializeField]
        private bool destroyTargetWhenThisGetsDestroyed;

        /// <summary>
        /// Setting the parent to null keeps the target's world position.
        /// </summary>
        public override void onEvent() => target.parent = null;

        public void OnDestroy()
        {
            // The target test skips targets that were already destroyed.
            if (destroyTargetWhenThisGetsDestroyed && target) Destroy(target.gameObject);
        }
    }
}
