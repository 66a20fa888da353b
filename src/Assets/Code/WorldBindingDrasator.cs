using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A world with the picture its world select button shows, scaled and moved within the icon.
  /// </summary>
  public class WorldBindingDrasator : WorldBinding {
    public GameObject worldImage;
    public float worldImageScale = 1;
    public Vector3 worldImageOffset;
  }
}
