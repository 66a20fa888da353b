// Stand-in for the outside library's inspector-set tween callback that a FunTweenManager timeline holds.
using UnityEngine;

namespace com.beltelor.LORVARELLib.Tween.fun_tween.serialization.tween_callbacks {
  public abstract class SerializedTweenCallback : MonoBehaviour {
    public enum InvokeOn : byte { Both, Forward, Backward }

    TweenCallback _callback;
    public TweenCallback callback => _callback ?? (_callback = createCallback());

    protected abstract TweenCallback createCallback();

    protected static bool shouldInvoke(InvokeOn on, TweenCallback.Event evt) =>
      on == InvokeOn.Both || (on == InvokeOn.Forward) == evt.playingForwards;
  }
}
