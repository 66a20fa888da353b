using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Play UI whose controls move up by moveUpBy while the GUI must make room (e.g. for a banner).
  /// </summary>
  public class StandardPlayUI : PlayUI {
    public Transform controls;
    public float moveUpBy = 100f;

    public void init(WorldBinding world, IRxVal<bool> moveGUIUp) {
      var basePos = controls.localPosition;
      moveGUIUp.subscribe(gameObject, up => controls.localPosition = basePos + Vector3.up * (up ? moveUpBy : 0));
    }
  }
}
