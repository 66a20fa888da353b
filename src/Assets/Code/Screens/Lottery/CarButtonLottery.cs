namespace Assets.Code.Screens.Lottery {
  /// <summary>
  /// The car button inside a lottery box, showing the car the box holds.
  /// </summary>
  public class CarButtonLottery : CarButton {}
}
