namespace Assets.Code.Screens {
  /// <summary>
  /// Shown while a level loads; back never returns to it.
  /// </summary>
  public class LoadingScreen : Screen {
    public override bool recordInHistory => false;
    public override bool handleBack() => true;
  }
}
