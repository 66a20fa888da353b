namespace Assets.Code.Screens.Events {
  /// <summary>
  /// Something a screen pushes to the screen controller's event stream.
  /// </summary>
  public abstract class ScreenEvent {}

  /// <summary>
  /// Marks events raised by a button press.
  /// </summary>
  public interface ScreenButtonClickEvent {}
}
