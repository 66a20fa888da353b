/*
 * Each refresh prepares the screen for one level result. The button subscriptions are made once in
 * init and call whichever onExit the latest refresh stored. A subclass shows the time and coins
 * through refreshTimers and reveals the buttons through showInterstitialAndButtons.
 */
using System;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.PlayUI;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>
  /// Shows how a level ended. Its buttons stay hidden until showInterstitialAndButtons; next
  /// (only after a win), restart and home push their events and call onExit(next, restart).
  /// </summary>
  public class LevelFinishedScreen : ForwardedScreen {
    public Text title, timeText, coinsText, worldUnlockedText;
    public GameObject buttons, nextButton, restartButton, homeButton;

    /// <summary>
    /// A no-op by default, so a click before any refresh still pushes its event instead of failing
    /// on a null delegate.
    /// </summary>
    Action<bool, bool> onExit = (next, restart) => { };

    /// <summary>
    /// Virtual so a subclass can push a different event from the home button.
    /// </summary>
    protected virtual ScreenEvent onHomeClicked => ScreenEventHomeClicked.instance;

    public override void init(
      WorldModel world, Subject<ScreenEvent> eventStream, LORVARELAnalytics analytics,
      IRxRef<DrasatorPlayUI.BoostType> boostType, DialogFactory dialogFactory
    ) {
      base.init(world, eventStream, analytics, boostType, dialogFactory);
      nextButton.uiClick().subscribe(gameObject, _ => exit(ScreenEventNextLevelClicked.instance, true, false));
      restartButton.uiClick().subscribe(gameObject, _ => exit(ScreenEventRestartClicked.instance, false, true));
      homeButton.uiClick().subscribe(gameObject, _ => exit(onHomeClicked, false, false));
    }

    void exit(ScreenEvent evt, bool next, bool restart) {
      onExit(next, restart);
      eventStream.push(evt);
    }

    public virtual void refresh(
      LevelId levelId,
      LevelCompletedData data,
      Option<AdvancedLevelResult> advancedResult,
      Option<Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl,
      Option<uint> nextWorldUnlocked,
      Action<bool, bool> onExit
    ) {
      // Replaced on every refresh, so a click always calls back the caller of the latest refresh.
      this.onExit = onExit;
      title.text = data.won ? "Level completed!" : "Level failed";
      nextButton.SetActive(data.won);
      // Hidden on every refresh, so a reused screen never shows the last result's buttons early.
      buttons.SetActive(false);
      worldUnlockedText.gameObject.SetActive(nextWorldUnlocked.isSome);
      foreach (var worldNr in nextWorldUnlocked) worldUnlockedText.text = $"World {worldNr} unlocked!";
    }

    protected void refreshTimers(LevelCompletedData data, int coins) {
      // The time is rounded down to whole seconds: 12.7 shows as "12s".
      timeText.text = $"{Mathf.FloorToInt(data.time)}s";
      coinsText.text = coins.ToString();
    }

    protected void showInterstitialAndButtons() => buttons.SetActive(true);
  }
}
