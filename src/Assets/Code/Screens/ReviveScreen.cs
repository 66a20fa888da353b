using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Components;

namespace Assets.Code.Screens {
  /// <summary>
  /// Offered when the car is lost: revive by ad, or give up.
  /// </summary>
  public class ReviveScreen : Screen {
    public UIClickForwarder reviveByAd, cancel;

    public override bool recordInHistory => false;

    protected override void init() {
      reviveByAd.onClick.subscribe(gameObject, _ => eventStream.push(new ScreenEventRevive(ScreenEventRevive.ReviveType.AD)));
      cancel.onClick.subscribe(gameObject, _ => eventStream.push(ScreenEventCancelRevive.instance));
    }

    /// <summary>
    /// Back gives up the revive.
    /// </summary>
    public override bool handleBack() {
      eventStream.push(ScreenEventCancelRevive.instance);
      return true;
    }
  }
}
