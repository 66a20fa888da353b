/*
 * Serializable pairing of an AudioClip with its volume, editable in Unity's inspector.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  [System.Serializable]
  public struct Audio {
    public AudioClip clip;
    public float volume;
  }
}
