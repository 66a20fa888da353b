/*
 * Gives code access to a screen's whole-game purchase button as a click forwarder.
 */
using com.beltelor.LORVARELLib.Components;

namespace Assets.Code.Screens.Unlock {
  public interface IHasBuyWholeGameButton {
    UIClickForwarder buyAllContent { get; }
  }
}
