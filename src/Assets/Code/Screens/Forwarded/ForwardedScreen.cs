using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.PlayUI;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>
  /// A world's own version of a screen, hosted by a ScreenForwarder, which hands it what screens
  /// share and forwards enable, disable and back to it.
  /// </summary>
  public class ForwardedScreen : MonoBehaviour {
    protected Subject<ScreenEvent> eventStream;

    public virtual void init(
      WorldModel world, Subject<ScreenEvent> eventStream, LORVARELAnalytics analytics,
      IRxRef<DrasatorPlayUI.BoostType> boostType, DialogFactory dialogFactory
    ) {
      this.eventStream = eventStream;
    }

    public virtual void enable() => gameObject.SetActive(true);

    public virtual void disable() => gameObject.SetActive(false);

    /// <summary>
    /// True when the screen consumed the back press.
    /// </summary>
    public virtual bool handleBack() => false;
  }
}
