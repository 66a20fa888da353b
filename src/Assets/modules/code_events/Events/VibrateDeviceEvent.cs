/*
 * When fired, vibrates the device through Unity's Handheld API.
 */
using UnityEngine;


namespace Assets.modules.code_events.Events {
  
  [AddComponentMenu("")]
  class VibrateDeviceEvent : CodeEvent {
    public override void onEvent() {
      Handheld.Vibrate();
    }
  }
}
