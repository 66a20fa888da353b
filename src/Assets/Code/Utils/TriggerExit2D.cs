using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Forwards a message as a stream: A collider left one of this object's triggers.
  /// </summary>
  public class TriggerExit2D : MonoBehaviour {
    readonly Subject<Collider2D> _triggerExit = new Subject<Collider2D>();
    public IObservable<Collider2D> triggerExit => _triggerExit;

    public void OnTriggerExit2D(Collider2D other) => _triggerExit.push(other);
  }
}
