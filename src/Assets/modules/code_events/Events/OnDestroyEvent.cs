using AdvancedInspector;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;


//VERY usefull code event, sometimes you have to trigger events on destroy.
namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  class OnDestroyEvent : CodeEvent, IMB_OnDestroy {
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] codeEvents = CodeEvent.empty;
    /// <summary>
    /// Fires when the component is destroyed, including on scene unload; the null check guards an
    /// array that serialization left unset.
    /// </summary>
    public void OnDestroy() {
      codeEvents?.invoke();
    }
    /// <summary>
    /// Intentionally empty, because this block reacts to destruction rather than to triggers.
    /// </summary>
    public override void onEvent() {
    }
  }
}
