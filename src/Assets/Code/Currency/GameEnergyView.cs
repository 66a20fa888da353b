using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  /// <summary>
  /// The energy (fuel) counter with its buy-energy button.
  /// </summary>
  public class GameEnergyView : MonoBehaviour {
    [SerializeField] Text amount;
    [SerializeField] UIClickForwarder buyButton;

    IRxVal<int> current, max;
    readonly Subject<bool> _onBuyEnergyClicked = new Subject<bool>();
    /// <summary>
    /// Pushes on every click whether the shop should open: only while energy is not full.
    /// </summary>
    public IObservable<bool> onBuyEnergyClicked => _onBuyEnergyClicked;

    public GameEnergyView init(IRxVal<int> current, IRxVal<int> max) {
      this.current = current;
      this.max = max;
      current.subscribe(gameObject, _ => refresh());
      max.subscribe(gameObject, _ => refresh());
      buyButton.onClick.subscribe(gameObject, _ => _onBuyEnergyClicked.push(this.current.value < this.max.value));
      return this;
    }

    void refresh() {
      amount.text = $"{current.value}/{max.value}";
    }
  }
}
