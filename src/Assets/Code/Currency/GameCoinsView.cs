using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  /// <summary>
  /// The coin counter with its buy-coins button.
  /// </summary>
  public class GameCoinsView : MonoBehaviour {
    [SerializeField] Text amount;
    [SerializeField] UIClickForwarder buyButton;

    readonly Subject<Unit> _onBuyCoinsClicked = new Subject<Unit>();
    public IObservable<Unit> onBuyCoinsClicked => _onBuyCoinsClicked;

    /// <summary>
    /// Shows the coins as they change; the counter is visible only while `active` is true.
    /// </summary>
    public GameCoinsView init(IRxVal<int> coins, IRxVal<bool> active) {
      coins.subscribe(gameObject, c => amount.text = c.ToString());
      active.subscribe(gameObject, a => gameObject.SetActive(a));
      buyButton.onClick.subscribe(gameObject, _ => _onBuyCoinsClicked.push(F.unit));
      return this;
    }
  }
}
