/*
 * Sets up the settings screen: close pushes a back event, the redeem field is cleared with its
 * line hidden, and restore purchases appears only once billing support is confirmed.
 */
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class SettingsScreen : Screen {
    public UIClickForwarder restorePurchases, close;

    [SerializeField] GameObject redeemCodeLine;
    public InputField redeemField;

    public void init(Option<ITLPIAB> iabOpt) {
      // Hidden until the billing check completes, so it never shows without a click handler.
      restorePurchases.gameObject.SetActive(false);

      // On non-Android targets or with no billing object, this completes at once with none and the
      // button stays hidden.
      iabOpt
        .filter(AppUtils.targetPlatform == AppTargetPlatform.ANDROID)
        .map(_ => _.billingSupported)
        .getOrElse(Future.successful(F.none<ITLPSupportedIAB>()))
        .onComplete(supportedOpt => {
          foreach (var supportedIab in supportedOpt) {
            restorePurchases.onClick.subscribe(gameObject, _ => {
              analytics.report(new AE_UIButtonClick("Restore purchases"));
              supportedIab.restorePurchases();
            });
          }
          restorePurchases.gameObject.SetActive(supportedOpt.isSome);
        });

      close.onClick.subscribe(gameObject, _ => eventStream.push(ScreenEventBackClicked.once));

      redeemField.text = "";
      redeemCodeLine.SetActive(false);
    }
  }
}
