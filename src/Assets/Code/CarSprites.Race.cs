using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// The race parts of a car's looks: its engine sound, its shadow and its transparency, which
  /// every sprite of the car follows.
  /// </summary>
  public partial class CarSprites {
    public CarAudio customAudio;
    public SpriteRenderer carShadow;

    public readonly RxRef<float> alpha = new RxRef<float>(1f);

    public void Awake() {
      alpha.subscribe(gameObject, a => {
        foreach (var sr in GetComponentsInChildren<SpriteRenderer>(true)) {
          var c = sr.color;
          c.a = a;
          sr.color = c;
        }
      });
    }
  }
}
