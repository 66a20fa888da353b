using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A button showing a car: setCar puts a copy of the car's sprites in the holder, on the UI
  /// layer.
  /// </summary>
  public class CarButton : MonoBehaviour {
    [SerializeField] Transform carHolder;
    GameObject car;

    public void setCar(CarSprites prefab) {
      if (car) Destroy(car);
      car = Instantiate(prefab).gameObject;
      car.transform.SetParent(carHolder, false);
      car.setLayerRecursively((int) SRLayers.UI);
    }
  }
}
