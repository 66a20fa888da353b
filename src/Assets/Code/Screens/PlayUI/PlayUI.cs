using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// The race's controls: goHeld, backHeld and tilt hold what the player presses. Back pauses and
  /// resumes the race.
  /// </summary>
  public class PlayUI : MonoBehaviour {
    [NonSerialized] public bool goHeld, backHeld;
    [NonSerialized] public float tilt;

    public readonly RxRef<PauseState> pauseState = new RxRef<PauseState>(PauseState.PLAYING);
    readonly TimeScaleMultiplier pauseTime = TimeScaleMultiplier.a(0, false);

    /// <summary>
    /// The play time once the level is completed; the controls give nothing after that.
    /// </summary>
    public Option<float> completedTime { get; private set; } = F.none<float>();

    public virtual PlayScreen.CarInput fixedUpdateControls() =>
      completedTime.isSome || pauseState.value == PauseState.PAUSED
        ? new PlayScreen.CarInput(false, false, 0)
        : new PlayScreen.CarInput(goHeld, backHeld, tilt);

    public virtual void completedLevel(float playTime) => completedTime = playTime.some();

    public virtual bool handleBack() {
      pauseState.value = pauseState.value == PauseState.PLAYING ? PauseState.PAUSED : PauseState.PLAYING;
      pauseTime.active = pauseState.value == PauseState.PAUSED;
      return true;
    }

    public void OnDestroy() => onDestroyed();

    protected virtual void onDestroyed() => pauseTime.active = false;
  }
}
