using Assets.Code.Endless;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code {
  /// <summary>
  /// The mission of a race as the race events report it: whether it was done, and its type and
  /// name when the race had one.
  /// </summary>
  public struct MissionData {
    public readonly bool complete;
    public readonly Option<MissionType> type;
    public readonly Option<string> description;

    public MissionData(bool complete, Option<MissionType> type, Option<string> description) {
      this.complete = complete;
      this.type = type;
      this.description = description;
    }
  }
}
