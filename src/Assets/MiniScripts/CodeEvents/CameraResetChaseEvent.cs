using Assets.Code.Screens;
using Assets.modules.code_events.Events;
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents {
  /// <summary>
  /// Makes camera stop following object and go back to player position.
  /// </summary>
  [AddComponentMenu("")]
  public class CameraResetChaseEvent : CodeEvent {
    [SerializeField] float duration;
    
    /// <summary>
    /// Does nothing when no play screen is open; the return only starts if a chase is running.
    /// </summary>
    public override void onEvent() {
      foreach (var playScreen in PlayScreen.instance)
        playScreen.resetChase(duration);
    }
  }
}
