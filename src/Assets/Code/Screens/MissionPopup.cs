using Assets.Code.Screens.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>
  /// Scene holder of the mission popup; not one of the switched screens.
  /// </summary>
  public class MissionPopup : MonoBehaviour {
    public Text text;

    /// <summary>
    /// Shows the mission's description: alone for the mission to do, else with whether it was completed.
    /// </summary>
    public void show(ScreenEventMission e, bool completed) {
      text.text = e.mode == ScreenEventMission.PopupMode.ShowMission
        ? e.data.description
        : $"{e.data.description}: {(completed ? "completed" : "not completed")}";
      gameObject.SetActive(true);
    }
  }
}
