using System;
using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// Plays a sound from a place in the level, at the volume volumeFromPosition gives for it.
  /// </summary>
  public class SoundEffectPlayer : MonoBehaviour {
    /// <summary>
    /// Full volume everywhere unless a race puts its own function here.
    /// </summary>
    public static Func<Vector3, float> volumeFromPosition = _ => 1f;

    public SoundInfo sound;

    public void play() => sound.play(volumeFromPosition(transform.position));
  }
}
