using System;
using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// The volume of a sound from a place in the level, as volumeFromPosition gives it.
  /// </summary>
  public class SoundEffectPlayer : MonoBehaviour {
    /// <summary>
    /// Full volume everywhere unless a race puts its own function here.
    /// </summary>
    public static Func<Vector3, float> volumeFromPosition = _ => 1f;
  }
}
