/*
 * Nudges the player to tap an event. forceEvent slows time through a timescale multiplier and
 * notifies onEventForced subscribers. After waitForPlayerToRespondFirst seconds it shows an
 * animated hand if no tap has come. clickEvent hides the hand, latches clicked and restores time,
 * and once clicked, forceEvent does nothing. Disabling also restores time.
 */
namespace Assets.Code.Cars {
  using com.beltelor.LORVARELLib.Components.Interfaces;
  using com.beltelor.LORVARELLib.Concurrent;
  using com.beltelor.LORVARELLib.Functional;
  using com.beltelor.LORVARELLib.Reactive;
  using UnityEngine;

  public class DrasatorEventForcer : MonoBehaviour, IMB_Awake, IMB_OnDisable {
    [SerializeField] private float waitForPlayerToRespondFirst = 1.5f;

    [SerializeField]
    private GameObject animatedHand;

    public IObservable<Unit> onEventForced => _onEventForced;
    private readonly Subject<Unit> _onEventForced = new Subject<Unit>();

    private readonly TimeScaleMultiplier timescale = TimeScaleMultiplier.a();

    /// <summary>
    /// Never reset, so one tap turns this forcer off for good.
    /// </summary>
    private bool clicked;

    public void Awake() {
      animatedHand.gameObject.SetActive(false);
    }

    public void clickEvent() {
      animatedHand.gameObject.SetActive(false);
      clicked = true;
      timescale.active = false;
    }

    public void forceEvent() {
      if (clicked) return;

      ASync.WithDelay(waitForPlayerToRespondFirst, () => {
        if (!clicked) animatedHand.gameObject.SetActive(true);
      }, this);

      timescale.active = true;
      _onEventForced.push(F.unit);
    }

    public void OnDisable() { timescale.active = false; }
  }
}
