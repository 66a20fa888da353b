using System;
using com.beltelor.LORVARELGame.Purchases;

namespace Assets.Code.GameType {
  /// <summary>
  /// The game's one-off store items.
  /// </summary>
  [Serializable]
  public class GameIAPs {
    public IAP noAds, fullGame;
  }
}
