using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>
  /// On a car's sprites: the riders' seats and how they sit while driving.
  /// </summary>
  public class DrasatorCarSpritesBinding : MonoBehaviour {
    public enum DriveAnimation {
      CAR, MOTORCYCLE
    }

    public DriveAnimation driveAnimation;
    public Transform fensaniaPosition, patluPosition;
  }
}
