using Assets.Code.Screens.PlayUI;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// One boost: usable once its world is unlocked, upgraded with coins, with its tutorial shown
  /// once. Level and tutorial are kept in prefs.
  /// </summary>
  public class DrasatorBoostModel {
    public const int PRICE_PER_LEVEL = 100;

    public readonly DrasatorPlayUI.BoostType type;
    public readonly IRxVal<bool> unlocked;
    public readonly IRxRef<int> level;
    public readonly IRxRef<bool> tutorialShown;

    public DrasatorBoostModel(DrasatorPlayUI.BoostType type, IRxVal<bool> unlocked) {
      this.type = type;
      this.unlocked = unlocked;
      level = PrefVal.player.integer("boost-level|" + type, 0);
      tutorialShown = PrefVal.player.boolean("boost-tutorial|" + type, false);
    }

    /// <summary>
    /// 100 coins for level 1, 200 for level 2, and so on.
    /// </summary>
    public int priceForNextUpgrade() => PRICE_PER_LEVEL * (level.value + 1);

    public void upgrade() { level.value++; }

    public override string ToString() => $"{nameof(DrasatorBoostModel)}({type}, {nameof(level)}: {level.value})";
  }
}
