/*
 * Bundles a GreedyGame agent with a new listener and a log, which falls back to Log.d, and
 * initializes the agent with that listener during construction.
 */
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Ads.GreedyGame {
  public struct GreedyGameInstance {
    public readonly IGreedyGameAgent agent;
    public readonly FKRGreedyGameAgentListener listener;
    public readonly ILog log;

    public GreedyGameInstance(IGreedyGameAgent agent, ILog log = null) {
      this.agent = agent;
      this.log = log = log ?? Log.d;
      listener = new FKRGreedyGameAgentListener(log);
      if (Log.d.isDebug()) log.debug($"Initializing {nameof(GreedyGameInstance)}");
      agent.init(listener);
    }
  }
}
