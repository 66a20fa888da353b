/*
 * Receives the ad agent's lifecycle callbacks and turns availability into a Future<bool>:
 * onAvailable completes it with true and onUnavailable completes it with false. onFound,
 * onProgress and onActionPerformed only log. Setup messages log at debug level. Action messages
 * also need the game-wide ad-network logging flag. Missing permissions are logged as warnings.
 */
using GreedyGame.Runtime;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELGame;

namespace Assets.Code.Ads.GreedyGame {
  public class FKRGreedyGameAgentListener : IAgentListener {
    const string TAG = "FKRGreedyGameAgentListener";

    private readonly ILog logger;

    /// <summary>
    /// Write side of `available`, kept private so that only the two availability callbacks can
    /// complete it.
    /// </summary>
    readonly Promise<bool> availableP;
    public readonly Future<bool> available;

    public FKRGreedyGameAgentListener(ILog logger) {
      this.logger = logger;
      // Future.async returns the read side and hands out the promise through `out`, so both are
      // set here before any callback can arrive.
      available = Future<bool>.async(out availableP);
    }

    public void onAvailable() {
      if (shouldLogInit) log("onAvailable");
      availableP.complete(true);
    }

    public void onUnavailable() {
      if (shouldLogInit) log("onUnavailable");
      availableP.complete(false);
    }

    public void onFound() {
      if (shouldLogInit) log("onFound");
    }

    public void onProgress(int progress) {
      if (shouldLogInit) log($"onProgress: {progress}");
    }

    public void onPermissionsUnavailable(string[] permissions) {
      // Guarded only by the warn level, so this is logged even when debug logging is off.
      if (logger.isWarn()) logger.warn($"{TAG}: onPermissionsUnavailable: " + permissions.mkStringEnum());
    }

    public void onActionPerformed(string float_unit, string action) {
      if (shouldLogRuntime) log($"onActionPerformed: float_unit: {float_unit}, action: {action}");
    }

    bool shouldLogInit => logger.isDebug();
    bool shouldLogRuntime => LORVARELGame.adNetworkLogging.value && logger.isDebug();

    void log(object o) => logger.debug($"{TAG}: {o}");
  }
}
