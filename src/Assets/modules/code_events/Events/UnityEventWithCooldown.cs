/*
 * When fired, invokes a UnityEvent, but ignores calls that come within cooldownSeconds of the last
 * accepted one, measured on the chosen time scale.
 */
using com.beltelor.LORVARELLib.Concurrent;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;


namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class UnityEventWithCooldown : CodeEvent {
    [SerializeField, NotNull] UnityEvent evt;
    [SerializeField] float cooldownSeconds = 1.5f;
    [SerializeField] TimeScale timeScale = TimeScale.Unity;
    /// <summary>
    /// Starts at 0, so the first call is accepted only after the clock has reached cooldownSeconds.
    /// </summary>
    float _savedTime = 0;

    public override void onEvent() {
      if(timeScale.now() >= _savedTime + cooldownSeconds) {
        this._savedTime = timeScale.now();
        evt.Invoke();
      }
    }
  }
}
