using Assets.Code.Cars;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Play UI with a fire button: a shell leaves the car forwards at shellSpeed plus the car's speed.
  /// </summary>
  public class TankPlayUI : PlayUI {
    public Rigidbody2D shellPrefab;
    public Vector2 muzzleOffset = new Vector2(2, 1);
    public float shellSpeed = 30f;

    BaseCar car;

    public void init(BaseCar car) => this.car = car;

    public void fire() {
      var shell = Instantiate(shellPrefab, car.body.position + muzzleOffset, Quaternion.identity);
      shell.velocity = car.body.velocity + Vector2.right * shellSpeed;
    }
  }
}
