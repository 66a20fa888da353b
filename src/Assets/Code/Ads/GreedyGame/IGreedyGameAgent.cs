/*
 * The agent's surface: init with a listener, request float or native unit textures by id, and show
 * an engagement window.
 */
using GreedyGame.Runtime;

namespace Assets.Code.Ads.GreedyGame {
  public interface IGreedyGameAgent {
    void init(IAgentListener listener);
    void getFloatUnitTexture(
      string unit_id, GreedyGameAgent.AdunitListener listener
    );
    void getNativeUnitTexture(
      string unit_id, GreedyGameAgent.AdunitListener listener
    );
    void showEngagementWindow(string unit_id);
  }
}
