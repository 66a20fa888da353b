/*
 * Wires the start screen: offerwall rewards and button, an optional logo texture swap, a hidden
 * video button, and a drop-in animation of the banner and play button. While enabled it reports an
 * opened event and subscribes to app-abandoned events, then cancels that subscription on disable.
 * Offerwall button visibility is re-checked on every enable. Back is always consumed and turned
 * into an event for listeners to handle.
 */
using Assets.Code.Models;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.UI;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;

using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class StartScreen : Screen {
    [NotNull] public UIClickForwarder start;
    [SerializeField, NotNull] GameObject
      playButton, banner, vootTv;

    [SerializeField, NotNull] Image logo;
    [SerializeField, NotNull] Image ggLogo;

    [SerializeField, NotNull] UIClickForwarder offerwallButton;
    Option<IBeltarixApi> beltarixApiOpt;
    /// <summary>
    /// Starts empty so disable can unsubscribe even if enable never ran.
    /// </summary>
    ISubscription abandonedSubscription = Subscription.empty;

    /// <summary>
    /// Kept by init so resetAnimations can replay the same tweens.
    /// </summary>
    System.Action animate;

    public void init(
      Option<RateUs> rateUs,
      Future<LORVARELConfig> lorvarelConfig,
      Option<LogoUIBinding> logoUiPrefab,
      Sprite playIcon,
      Future<Texture2D> mainLogoTextureReplacement,
      Option<IBeltarixApi> beltarixApiOpt,
      GameCoinsModel coinsModel
    ) {
      this.beltarixApiOpt = beltarixApiOpt;
      foreach (var beltarixApi in beltarixApiOpt) {
        beltarixApi.onOfferwallResult.subscribe(gameObject, result => {
          // An error or a positive payout gets one dialog; a zero payout gets none.
          var message = result.value.fold(
            err => F.some($"Fyber error:\n{err}"),
            coins => (coins.amount > 0).opt(
              $"Congratulations!\nYou received {coins.amount} coins for completing offer.")
          );
          foreach (var msg in message)
            dialogFactory.createShortInfo(msg, "Close", ModalDialog.ButtonColor.ORANGE, 300f);

          // Only a successful result adds coins; an error adds nothing.
          foreach (var coins in result.value.rightValue)
            coinsModel.coins += coins.amount;
        });

        offerwallButton.onClick.subscribe(gameObject, _ => {
          // A tap does nothing if no offer is available at that moment.
          if (beltarixApi.isOfferwallAvailable()) beltarixApi.showOfferWall();
        });
      }

      ggLogo.gameObject.SetActive(false);
      // The default logo stays until the replacement texture arrives; then it is hidden and ggLogo
      // shows the new texture.
      mainLogoTextureReplacement.onComplete(texture => {
        logo.enabled = false;
        ggLogo.gameObject.SetActive(true);
        ggLogo.replaceSpriteTexture(texture);
      });

      vootTv.SetActive(false);
      vootTv.uiClick().subscribe(gameObject, _ => {
        VootView.show(analytics);
      });

      // Deferred one frame; From() makes each object start at local Y -1000 and bounce up to its
      // placed position over 1 s, the banner after 0.2 s and the play button after 0.5 s.
      animate = () => ASync.NextFrame(() => {
        banner.transform.DOLocalMoveY(-1000, 1).From().SetDelay(.2f).SetEase(Ease.OutBounce);
        playButton.transform.DOLocalMoveY(-1000, 1).From().SetDelay(.5f).SetEase(Ease.OutBounce);
      });
      animate();
    }

    static void openUrl(string url, LORVARELAnalytics analytics) {
      Application.OpenURL(url);
      analytics.report(new AE_LinkClicked(url));
    }

    public void resetAnimations() {
      animate();
    }

    public override void enable(IScreenChangeIntent intent) {
      base.enable(intent);
      analytics.report(new AE_DrasatorHomeScreen(DrasatorPrefs.instance, AE_DrasatorHomeScreen.Action.Opened));
      abandonedSubscription = DrasatorAnalytics.onAppAbandoned.subscribe(gameObject, _ =>
        analytics.report(new AE_DrasatorHomeScreen(DrasatorPrefs.instance, AE_DrasatorHomeScreen.Action.AppAbandoned))
      );
      // Hidden when there is no API or no offer is available at this moment.
      offerwallButton.gameObject.SetActive(beltarixApiOpt.map(a => a.isOfferwallAvailable()).getOrElse(false));
    }

    public override void disable() {
      base.disable();
      // Records in prefs that the first home visit has ended.
      DrasatorPrefs.instance.firstHomeExited();
      abandonedSubscription.unsubscribe();
    }

    public override bool handleBack() {
      eventStream.push(StartScreenBack.instance);
      // Returning true tells the caller that back was handled here.
      return true;
    }
  }
}
