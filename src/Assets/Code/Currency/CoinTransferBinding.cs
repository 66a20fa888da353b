using UnityEngine;

namespace Assets.Code.Currency {
  /// <summary>
  /// Scene holder of a daily reward's coin transfer animation.
  /// </summary>
  public class CoinTransferBinding : MonoBehaviour {}
}
