using System.Collections.Generic;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// A car as the player owns it: its sprites prefab and whether it is unlocked in this session.
  /// </summary>
  public class CarsSkinModel {
    public readonly CarSprites prefab;
    readonly IRxRef<bool> _isUnlocked = RxRef.a(false);
    public IRxVal<bool> isUnlocked => _isUnlocked;

    CarsSkinModel(CarSprites prefab) { this.prefab = prefab; }

    public static CarsSkinModel a(CarSprites prefab) => new CarsSkinModel(prefab);
    public static CarsSkinModel create(CarSprites prefab) => a(prefab);

    public IEnumerable<WorldCarType> types => prefab.types;
    public string uniqueId => prefab.uniqueId;
    public string title => prefab.title;

    public void unlockTemporary() { _isUnlocked.value = true; }

    public override string ToString() => $"{nameof(CarsSkinModel)}({uniqueId})";
  }
}
