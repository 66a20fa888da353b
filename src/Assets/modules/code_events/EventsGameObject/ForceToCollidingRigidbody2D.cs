/*
 * When given a GameObject, pushes its Rigidbody2D with a force of random size. The force goes
 * along a fixed direction if one is set, or away from this object if not. The body's velocity is
 * cleared first, so the result does not depend on its earlier motion. Objects without a
 * Rigidbody2D are ignored.
 */
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;

namespace Assets.modules.code_events.EventsGameObject
{
    public class ForceToCollidingRigidbody2D : CodeEventGameObject
    {
        [SerializeField]
        private FRange randomForceToApply;

        [SerializeField]
        private ForceMode2D forceMode;

        [SerializeField, Help(HelpType.Info, "If set force will be applie in direction\nIf not set, force will be applied away from this object")]
        private UnityOptionVector2 forceDirection;

        public override void onEvent(GameObject go)
        {
            var rigidbody2D = go.GetComponent<Rigidbody2D>();
            if (rigidbody2D)
            {
                // The fallback direction points from this object to the other one, with the cast
                // dropping z. If both sit at the same point, the normalized direction is zero and
                // no force is applied.
                var direction = forceDirection.isSome
                    ? forceDirection.__unsafeGetValue
                    : (Vector2) (go.transform.position - transform.position);
                rigidbody2D.velocity = Vector2.zero;
                rigidbody2D.AddForce(direction.normalized * randomForceToApply.random, forceMode);
            }
        }
    }
}
