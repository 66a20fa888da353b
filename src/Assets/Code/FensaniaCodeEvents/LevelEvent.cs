/*
 * Byte-backed level events: cut-scene start and end, and first bank-robbery play or skip.
 */
namespace Assets.Code.FensaniaCodeEvents {
  public enum LevelEvent : byte {
    CutSceneStarts, CutSceneEnds, FirstBankRobberyPlay, FirstBankRobberySkip,
  }
}
