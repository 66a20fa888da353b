using System;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayUI;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// One full screen of the menu flow. The ScreenController shows one at a time: enable on the way
  /// in, disable on the way out.
  /// </summary>
  public abstract class Screen : MonoBehaviour {
    [NonSerialized] protected IRxVal<WorldModel> selectedWorld;
    [NonSerialized] protected Subject<ScreenEvent> eventStream;
    [NonSerialized] protected LORVARELAnalytics analytics;
    [NonSerialized] protected IRxRef<DrasatorPlayUI.BoostType> boostType;
    [NonSerialized] protected DialogFactory dialogFactory;
    /// <summary>
    /// Runs on every child screen a forwarder creates, so the screens part can wire it.
    /// </summary>
    [NonSerialized] protected Act<ForwardedScreen> screenAction;
    [NonSerialized] protected string baseScreenName, nameSuffix;

    public string analyticsScreenName =>
      string.IsNullOrEmpty(nameSuffix) ? baseScreenName : $"{baseScreenName}_{nameSuffix}";

    /// <summary>
    /// Whether the shared menu background shows behind this screen.
    /// </summary>
    public virtual bool useBackground => true;
    /// <summary>
    /// Whether back returns to this screen after leaving it.
    /// </summary>
    public virtual bool recordInHistory => true;

    /// <summary>
    /// Hands the screen what every screen shares, then runs its own init.
    /// </summary>
    public void bind(
      ScreenController sc, IRxVal<WorldModel> selectedWorld, LORVARELAnalytics analytics,
      IRxRef<DrasatorPlayUI.BoostType> boostType, DialogFactory dialogFactory, Act<ForwardedScreen> screenAction
    ) {
      eventStream = sc.eventStream;
      this.selectedWorld = selectedWorld;
      this.analytics = analytics;
      this.boostType = boostType;
      this.dialogFactory = dialogFactory;
      this.screenAction = screenAction;
      baseScreenName = GetType().Name;
      init();
    }

    protected virtual void init() {}

    public virtual void enable(IScreenChangeIntent intent) {
      gameObject.SetActive(true);
    }

    public virtual void disable() {
      gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaves this screen for newScreen. Returns whether back may return here.
    /// </summary>
    public virtual bool disable(Screen newScreen) {
      disable();
      return recordInHistory;
    }

    /// <summary>
    /// Returns true when the screen consumed the back press itself.
    /// </summary>
    public virtual bool handleBack() => false;

    public virtual void tick() {}
  }
}
