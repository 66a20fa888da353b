using UnityEngine;

namespace Assets.Code.Daily {
  /// <summary>
  /// The daily rewards panel, cloned under the screens at start.
  /// </summary>
  public class DailyRewards : MonoBehaviour {}

  /// <summary>
  /// The player's daily reward state.
  /// </summary>
  public class DailyRewardsModel {}
}
