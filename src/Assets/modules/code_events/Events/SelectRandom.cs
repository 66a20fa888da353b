/*
 * Forwards each onEvent to one entry of events, picked at random from a serialized random source.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class SelectRandom : CodeEvent {
    [SerializeField]
    RngOption random = default;

    [SerializeField, CreateDerived, NonEmpty, NotNull]
    CodeEvent[] events = F.emptyArray<CodeEvent>();

    public override void onEvent() {
      // The generator state is passed by ref, so its advanced value is written back into the
      // option for the next pick.
      events[random.rng.nextIntInRange(
        new Range(0, events.Length - 1),
        ref random.__rng
      )].onEvent();
    }
  }
}
