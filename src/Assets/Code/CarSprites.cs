using Assets.Code.Models;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// The sprites prefab of one car, with the world car types it can drive in.
  /// </summary>
  public partial class CarSprites : MonoBehaviour {
    public string uniqueId;
    public string title;
    public WorldCarType[] types = { WorldCarType.Car };
  }
}
