using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// Put on a car's sprites: the car unlocks once its world has this many stars.
  /// </summary>
  public class CarUnlockCondition : MonoBehaviour {
    public int starCount;
  }
}
