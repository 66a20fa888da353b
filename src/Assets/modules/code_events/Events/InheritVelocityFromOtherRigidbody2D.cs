/*
 * When fired, adds the first body's current velocity to the second body's velocity, so the target
 * also keeps its own motion.
 */
using JetBrains.Annotations;
using UnityEngine;


namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  class InheritVelocityFromOtherRigidbody2D : CodeEvent {
    [SerializeField, NotNull] Rigidbody2D bodyToInheritFrom;
    [SerializeField, NotNull] Rigidbody2D bodyToInheritFor;
    public override void onEvent() 
    { bodyToInheritFor.velocity += bodyToInheritFrom.velocity; }
  }
}
