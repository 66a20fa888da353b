using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// The player's coins. savedCoins is what the player owns (kept in the store it is given);
  /// viewCoins is what the counters show, which may lag behind while a coin animation plays.
  /// </summary>
  public class GameCoinsModel {
    readonly IRxRef<int> saved;
    readonly IRxRef<int> view;

    public GameCoinsModel(IRxRef<int> saved) {
      this.saved = saved;
      view = RxRef.a(saved.value);
    }

    public int savedCoins {
      get { return saved.value; }
      set { saved.value = value; }
    }

    public int viewCoins {
      get { return view.value; }
      set { view.value = value; }
    }

    /// <summary>
    /// Changes what is owned and what is shown at once.
    /// </summary>
    public int coins {
      get { return savedCoins; }
      set { savedCoins = value; viewCoins = value; }
    }

    /// <summary>
    /// The shown count.
    /// </summary>
    public IRxVal<int> rx => view;
  }
}
