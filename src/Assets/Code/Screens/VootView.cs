using com.beltelor.LORVARELGame.Analytics;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// The Voot TV button of the start screen: opens the Voot page and reports the link.
  /// </summary>
  public static class VootView {
    public const string URL = "https://www.voot.com";

    public static void show(LORVARELAnalytics analytics) {
      Application.OpenURL(URL);
      analytics.report(new AE_LinkClicked(URL));
    }
  }
}
