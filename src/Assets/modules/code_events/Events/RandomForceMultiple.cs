/*
 * When fired, pushes each listed body with its own separately drawn random force.
 */
using JetBrains.Annotations;
using UnityEngine;


namespace Assets.modules.code_events.Events {
  class RandomForceMultiple : RandomForceBase {
    [SerializeField, NotNull] Rigidbody2D[] forceToApply;

    protected override void applyForce() {
      foreach(Rigidbody2D rb2d in forceToApply) rb2d.AddForce(randomForceToBody());
    }
  }
}
