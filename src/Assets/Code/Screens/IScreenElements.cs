/*
 * Screen element hooks: init from a WorldModel, initAdvanced from an AdvancedGameModel, and a
 * parameterless tick().
 */
using Assets.Code.Models;

namespace Assets.Code.Screens {
  public interface IScreenElement {
    void init(WorldModel world);
  }

  public interface IAdvancedScreenElement {
    void initAdvanced(AdvancedGameModel model);
  }

  public interface IScreenElementTick {
    void tick();
  }
}
