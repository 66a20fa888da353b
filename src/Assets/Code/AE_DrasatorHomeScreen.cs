using System.Collections.Generic;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code {
  /// <summary>
  /// What the player did on the home screen, and whether it is still the first visit.
  /// </summary>
  public class AE_DrasatorHomeScreen : IBeltarixTDEvent {
    public enum Action { Opened, TapBuyCoins, AppAbandoned }

    public string eventName { get; } = "Home_Screen";
    public IDictionary<string, string> beltarixParams { get; }

    public AE_DrasatorHomeScreen(DrasatorPrefs prefs, Action action) {
      beltarixParams = AE_DrasatorEvent.createParams()
        .addCurrentDateTime().addLifeTimeData()
        .addAnd("First_Visit", prefs.isFirstHomeVisit ? "Yes" : "No")
        .addAnd("Action", action.ToString());
    }
  }
}
