using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Forwards a message as a stream: This component's object was disabled.
  /// </summary>
  public class OnDisableObs : MonoBehaviour {
    readonly Subject<Unit> _onDisable = new Subject<Unit>();
    public IObservable<Unit> onDisable => _onDisable;

    public void OnDisable() => _onDisable.push(F.unit);
  }
}
