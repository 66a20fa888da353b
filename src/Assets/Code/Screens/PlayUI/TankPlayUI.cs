using Assets.Code.Cars;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Play UI of the tank levels: PlayScreen hands it the car.
  /// </summary>
  public class TankPlayUI : PlayUI {
    public void init(BaseCar car) {}
  }
}
