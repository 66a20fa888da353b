using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens {
  /// <summary>
  /// Level select of the selected world. levelStart outlives the per-world child screens, so it
  /// is subscribed once. A level the world cannot play yet is not started.
  /// </summary>
  public class LevelSelectScreenForwarder : WorldScreenForwarder<LevelSelectScreen> {
    readonly Subject<LevelId> _levelStart = new Subject<LevelId>();
    public Observable<LevelId> levelStart => _levelStart;

    protected override string screenName => "Level Select";

    protected override ISubscription initScreen() =>
      currentScreen.levelStart.subscribe(level => { if (selectedWorld.value.canPlayLevel(level)) _levelStart.push(level); });
  }
}
