/*
 * When fired, plays or stops the assigned particle system according to ShouldStart.
 */
using UnityEngine;


namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class ParticleSystemStartStop : CodeEvent {
    public ParticleSystem ParticleSystem = null;
    public bool ShouldStart = false;

    public override void onEvent() {
      if(ShouldStart)
        ParticleSystem.Play();
      else
        ParticleSystem.Stop();
    }
  }
}
