// Stand-in for the outside library's global game-side switches.
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame {
  public static class LORVARELGame {
    public static readonly IRxRef<bool> adNetworkLogging = RxRef.a(false);
  }
}
