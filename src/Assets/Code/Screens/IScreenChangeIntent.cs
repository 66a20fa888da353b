namespace Assets.Code.Screens {
  /// <summary>
  /// What a screen is asked to do when it is shown.
  /// </summary>
  public interface IScreenChangeIntent {}

  public class ScreenChangeIntent : IScreenChangeIntent {
    /// <summary>
    /// Just show the screen.
    /// </summary>
    public static readonly ScreenChangeIntent none = new ScreenChangeIntent();

    ScreenChangeIntent() {}
  }
}
