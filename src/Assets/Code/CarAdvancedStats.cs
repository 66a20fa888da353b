/*
 * Holds per-car tuning values and a button sprite as Inspector-editable fields.
 */
using UnityEngine;

namespace Assets.Code {
  public class CarAdvancedStats : MonoBehaviour {

    public Sprite buttonImage;

    public float wheelsFriction = 4;
    public float acceleration = 80;
    public float maxSpeed = 80;
    public float tilt = 250;
  }
}
