using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// Scene holder of the "more games" bubble; not one of the switched screens.
  /// </summary>
  public class FloatingBubble : MonoBehaviour {}
}
