// Stand-in for the outside library's forwarder of the engine's OnWillRenderObject message.
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.Forwarders {
  public class OnWillRenderObjectForwarder : MonoBehaviour {
    readonly Subject<Camera> _onEvent = new Subject<Camera>();
    /// Pushes the camera that is about to draw this object.
    public IObservable<Camera> onEvent => _onEvent;

    public void OnWillRenderObject() => _onEvent.push(Camera.current);
  }
}
