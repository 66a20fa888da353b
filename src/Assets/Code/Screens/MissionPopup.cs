using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// Scene holder of the mission popup; not one of the switched screens.
  /// </summary>
  public class MissionPopup : MonoBehaviour {}
}
