namespace Assets.Code.Screens {
  /// <summary>
  /// Asks for an adult before a purchase; opens on top of the race, which waits paused.
  /// </summary>
  public class ParentalGateScreen : Screen {
    public override bool recordInHistory => false;
  }
}
