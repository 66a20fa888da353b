using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.Components.Interfaces;

namespace Assets.MiniScripts {
  /// <summary> Change constantSpeed on runtime to change return to origin speed. </summary>
  class ConstantSpeedRigidBody2D : MonoBehaviour, IMB_FixedUpdate {
    [SerializeField, NotNull]
    Rigidbody2D body = default;
    [SerializeField]
    float constantSpeed = default;

    /// <summary>
    /// Keeps whatever direction collisions and forces gave, and only resets the magnitude. A body
    /// at rest stays at rest, because normalizing a zero vector gives zero.
    /// </summary>
    public void FixedUpdate() {
      body.velocity = getBodyDirection() * constantSpeed;
    }

    public void changeConstantSpeed(float speed) => constantSpeed = speed;
    
    Vector2 getBodyDirection() => body.velocity.normalized;
  }
}
