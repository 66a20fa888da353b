using Assets.Code.Screens.Forwarded;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens {
  /// <summary>
  /// Level finished screen of the selected world; the child pushes its own button events.
  /// </summary>
  public class LevelFinishedScreenForwarder : WorldScreenForwarder<LevelFinishedScreen> {
    protected override string screenName => "Level Finished";

    protected override ISubscription initScreen() => Subscription.empty;

    public override bool recordInHistory => false;
  }
}
