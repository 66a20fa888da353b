/*
 * When fired, turns a body's motion into a single push along its current heading.
 */
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;


namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class MomentumForceToRigidbody2D : CodeEvent {
    [SerializeField, NotNull, Help(HelpType.Info
                                 , "Gives force to Target Body in direction it is going")]
    Rigidbody2D targetBody;
    [SerializeField] float force;
    [SerializeField] ForceMode2D mode = ForceMode2D.Force;

    public override void onEvent() {
      // The heading is read before the velocity is zeroed; a body at rest gives a zero vector from
      // normalized, so it gets no force.
      Vector2 goVector = targetBody.velocity.normalized;
      targetBody.velocity = Vector2.zero;
      targetBody.AddForce(goVector * force, mode);
    }
  }

}
