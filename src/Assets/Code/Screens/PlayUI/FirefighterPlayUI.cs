using Assets.Code.Cars;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Play UI of the firefighter levels: PlayScreen hands it the car.
  /// </summary>
  public class FirefighterPlayUI : PlayUI {
    public void init(BaseCar car) {}
  }
}
