/*
 * Two-value state. PLAYING is 0, so default(PauseState) is PLAYING.
 */
namespace Assets.Code.Screens.PlayUI {
  public enum PauseState {
    PLAYING,
    PAUSED,
  }
}
