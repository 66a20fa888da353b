using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// Scene holder of the rate-us prompt handed to the start screen.
  /// </summary>
  public class RateUs : MonoBehaviour {}
}
