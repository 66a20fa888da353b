/*
 * Bundles several code events under one: firing it calls invoke on the serialized event array,
 * which is marked not null and non-empty.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;


namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class EventBlock : CodeEvent {
    [SerializeField, CreateDerived, NotNull, NonEmpty] CodeEvent[] events 
      = F.emptyArray<CodeEvent>();
    public override void onEvent() => events.invoke();
  }
}
