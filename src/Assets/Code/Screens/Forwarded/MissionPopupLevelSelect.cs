using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>
  /// The current mission's popup on the level select screen.
  /// </summary>
  public class MissionPopupLevelSelect : MonoBehaviour {}
}
