using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>
  /// A car that is lost once it has been off its wheels (not upright) and still for
  /// lostAfterSeconds.
  /// </summary>
  public class Car : BaseCar {
    public float lostAfterSeconds = 3f;
    public float minMoveSpeed = 0.5f;

    [System.NonSerialized] public float lastWheelCollision, lastMoveTime;

    public override void init(bool controllable) {
      base.init(controllable);
      lastWheelCollision = lastMoveTime = Time.time;
    }

    protected override void fixedUpdate() {
      if (Mathf.Abs(Mathf.DeltaAngle(0, body.transform.eulerAngles.z)) < 90) lastWheelCollision = Time.time;
      if (body.velocity.magnitude > minMoveSpeed) lastMoveTime = Time.time;
      if (Time.time - lastWheelCollision > lostAfterSeconds && Time.time - lastMoveTime > lostAfterSeconds) lost = true;
    }
  }
}
