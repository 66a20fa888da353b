namespace Assets.Code.Screens {
  /// <summary>
  /// Shows the puzzle picture the collected parts make up.
  /// </summary>
  public class PuzzleSolveScreen : Screen {}
}
