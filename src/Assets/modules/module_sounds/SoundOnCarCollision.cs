using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// The sound a car hitting this body makes, instead of the one for its sprite.
  /// </summary>
  public class SoundOnCarCollision : MonoBehaviour {
    public SoundInfo sound;
  }
}
