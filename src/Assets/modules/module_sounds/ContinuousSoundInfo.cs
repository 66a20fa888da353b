using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// A looping sound, such as wheels on a surface.
  /// </summary>
  [CreateAssetMenu(menuName = "Continuous Sound Info")]
  public class ContinuousSoundInfo : ScriptableObject {
    public AudioClip clip;
    public float volume = 1f;

    /// <summary>
    /// The curve read at the distance from the main camera over maxDistance; 1 without a camera.
    /// </summary>
    public static float calculateVolume(Vector3 position, AnimationCurve curve, float maxDistance) {
      var camera = Camera.main;
      if (!camera) return 1f;
      var distance = Vector2.Distance(camera.transform.position, position);
      return curve.Evaluate(distance / maxDistance);
    }
  }
}
