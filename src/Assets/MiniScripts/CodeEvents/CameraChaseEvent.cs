using Assets.Code.Screens;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents {
  /// <summary>
  /// Makes camera follow object until reset is called or until screen is closed.
  /// </summary>
  [AddComponentMenu("")]
  public class CameraChaseEvent : CodeEvent {
    /// <summary>
    /// Read every frame while chasing; only its x and y are followed, z comes from zoom.
    /// </summary>
    [SerializeField, NotNull] Transform transformToChase;
    /// <summary>
    /// How much time it takes to reposition camera to next chase location.
    /// </summary>
    [SerializeField] float duration;
    /// <summary>
    /// To which z we zoom when chasing.
    /// </summary>
    [SerializeField] float zoom = -40;

    public override void onEvent() {
      // PlayScreen.instance is iterated as a sequence, so when no play screen is open nothing
      // happens and the event is a no-op.
      foreach (var playScreen in PlayScreen.instance)
        playScreen.setChase(transformToChase, duration, zoom);
    }
  }
}
