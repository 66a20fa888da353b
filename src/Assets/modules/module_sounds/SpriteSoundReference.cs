using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// The sprite whose hit sound an object without a sprite renderer makes.
  /// </summary>
  public class SpriteSoundReference : MonoBehaviour {
    public Sprite sprite;
  }
}
