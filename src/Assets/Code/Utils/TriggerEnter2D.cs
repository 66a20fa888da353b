using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Forwards a message as a stream: A collider entered one of this object's triggers.
  /// </summary>
  public class TriggerEnter2D : MonoBehaviour {
    readonly Subject<Collider2D> _triggerEnter = new Subject<Collider2D>();
    public IObservable<Collider2D> triggerEnter => _triggerEnter;

    public void OnTriggerEnter2D(Collider2D other) => _triggerEnter.push(other);
  }
}
