using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code {
  /// <summary>
  /// App-wide analytics moments. The start component pushes appAbandoned when the app is paused or
  /// quit.
  /// </summary>
  public static class DrasatorAnalytics {
    static readonly Subject<Unit> _onAppAbandoned = new Subject<Unit>();
    public static IObservable<Unit> onAppAbandoned => _onAppAbandoned;

    public static void appAbandoned() { _onAppAbandoned.push(F.unit); }
  }
}
