/*
 * Serializable clip settings: volume, fade-in and fade-out durations, and a random-start looping
 * flag.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  [System.Serializable]
  public struct AudioWithFade {
    public AudioClip clip;
    public float volume;
    public float fadeInDuration;
    public float fadeOutDuration;
    public bool startAtRandomAndLoop;
  }
}
