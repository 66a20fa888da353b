/*
 * Fires the outOfCameraView events when this object's renderers stop being drawn by one camera,
 * and the inCameraView events when they start. Start hooks the will-render callback of every child
 * renderer, including inactive ones, into onWillRenderObject, which marks the current frame as
 * seen. Update then shifts a three-frame history and compares its two older flags to detect a
 * change. The subscriptions live in the tracker, which OnDestroy disposes.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components.Forwarders;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Events {
  public class EventInOutOfCameraView : MonoBehaviour, IMB_Start, IMB_Update, IMB_OnDestroy {
    [SerializeField, CanBeNull, Help(HelpType.Info, "Optional. If not set uses main camera.")]
    Camera camera;

    readonly IDisposableTracker tracker = new DisposableTracker();

    [SerializeField, NotNull, FormerlySerializedAs("onOutOfCamera"), CreateDerived]
    CodeEvent[] outOfCameraView = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] inCameraView = CodeEvent.empty;

    [Inspect, ReadOnly, Group("Debug")] bool seenInSecondToLastFrame;
    [Inspect, ReadOnly, Group("Debug")] bool seenLastFrame;
    [Inspect, ReadOnly, Group("Debug")] bool seenThisFrame;

    public void Start() {
      using (var componentsD = Smooth.Pools.ListPool<Renderer>.Instance.BorrowDisposable()) {
        var components = componentsD.value;
        GetComponentsInChildren(true, components);
        
        foreach (var component in components) 
          component.gameObject
            .EnsureComponent<OnWillRenderObjectForwarder>()
            .onEvent.subscribe(tracker, onWillRenderObject);
        // With no renderers nothing could ever mark a frame as seen, so the component removes
        // itself.
        if (components.isEmpty()) {
          Log.d.error($"Can't find any renderers on {this} for {nameof(EventInOutOfCameraView)}!");
          Destroy(this);
        }
      }
    }

    public void OnDestroy() => tracker.Dispose();

    public void Update() {
      if (!camera) camera = Camera.main;
      // Only a change between the two older flags fires an event, so the event comes on a later
      // Update than the render that caused it.
      if (seenInSecondToLastFrame && !seenLastFrame) outOfCameraView.invoke();
      else if (!seenInSecondToLastFrame && seenLastFrame) inCameraView.invoke();

      seenInSecondToLastFrame = seenLastFrame;
      seenLastFrame = seenThisFrame;
      seenThisFrame = false;
    }

    void onWillRenderObject(Camera camera) {
      // Renders by any other camera are ignored.
      if (camera != this.camera) return;
      seenThisFrame = true;
    }
  }
}
