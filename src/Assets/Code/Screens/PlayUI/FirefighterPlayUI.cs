using Assets.Code.Cars;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Play UI with a spray button: water sprays from the car while it is held.
  /// </summary>
  public class FirefighterPlayUI : PlayUI {
    public ParticleSystem waterPrefab;

    ParticleSystem water;

    public void init(BaseCar car) {
      water = Instantiate(waterPrefab, car.body.transform);
      water.Stop();
    }

    public void spray(bool on) {
      if (on) water.Play();
      else water.Stop();
    }
  }
}
