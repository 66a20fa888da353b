using System;
using System.Collections.Generic;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Daily {
  /// <summary>
  /// The daily rewards panel, cloned under the screens at start. It opens on the day to claim;
  /// claim shows the double-up choice, and either side adds its coins, records the claim and
  /// closes the panel.
  /// </summary>
  public class DailyRewards : MonoBehaviour {
    public List<DailyRewardBinding> days = new List<DailyRewardBinding>();
    /// <summary>
    /// Each day's coins, in the order of the days.
    /// </summary>
    public List<int> coins = new List<int>();
    public UIClickForwarder claim;
    public DailyRewardDoubleUpSide left, right;

    DailyRewardsModel model;
    IRxVal<bool> rewardedAdAvailable;
    GameCoinsModel gameCoins;
    LORVARELAnalytics analytics;

    /// <summary>
    /// Hides the panel until it opens. The right side is offered only while a rewarded video is
    /// available; the ads have no video to play here, so its click counts as the watched video.
    /// </summary>
    public void init(
      DailyRewardsModel model, IRxVal<bool> rewardedAdAvailable, GameCoinsModel gameCoins,
      LORVARELAnalytics analytics, Subject<ScreenEvent> eventStream
    ) {
      this.model = model;
      this.rewardedAdAvailable = rewardedAdAvailable;
      this.gameCoins = gameCoins;
      this.analytics = analytics;
      gameObject.SetActive(false);
      claim.onClick.subscribe(gameObject, _ => {
        eventStream.push(ScreenEventClaimDailyReward.instance);
        var text = coins[model.day.value].ToString();
        claim.gameObject.SetActive(false);
        new DailyRewardDoubleUpSide.Init(left, () => collect(false), 0, text, false);
        left.gameObject.SetActive(true);
        right.gameObject.SetActive(rewardedAdAvailable.value);
        if (rewardedAdAvailable.value) new DailyRewardDoubleUpSide.Init(right, () => collect(true), 0, text, true);
      });
    }

    /// <summary>
    /// Opens on the day to claim unless today's reward was claimed: earlier days checked, today's
    /// entry active.
    /// </summary>
    public void open() {
      if (model.claimedToday) return;
      var today = model.day.value;
      for (var i = 0; i < days.Count; i++) {
        days[i].checkmark.SetActive(i < today);
        days[i].activeBackground.SetActive(i == today);
        days[i].passiveBackground.SetActive(i != today);
        days[i].dayTextActive.text = days[i].dayTextPassive.text = "Day " + (i + 1);
        days[i].dayAmount.text = coins[i].ToString();
      }
      claim.gameObject.SetActive(true);
      left.gameObject.SetActive(false);
      right.gameObject.SetActive(false);
      gameObject.SetActive(true);
      analytics.report(new AE_DailyReward(coins[today], rewardedAdAvailable.value, false));
    }

    /// <summary>
    /// A side's click subscription lasts with the panel, so every claim adds one: only the first
    /// click while the panel is open collects.
    /// </summary>
    void collect(bool video) {
      if (!gameObject.activeSelf) return;
      var amount = coins[model.day.value] * (video ? 2 : 1);
      gameCoins.coins += amount;
      analytics.report(new AE_DailyReward(amount, right.gameObject.activeSelf, video));
      model.claimed(days.Count);
      gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// The player's daily reward state, kept in prefs: the day to claim next (0-based) and the time of
  /// the last claim.
  /// </summary>
  public class DailyRewardsModel {
    public readonly PrefVal<int> day = PrefVal.player.integer("daily-reward-day", 0);
    public readonly PrefVal<DateTime> lastClaim = PrefVal.player.dateTime("daily-reward-last-claim", DateTime.MinValue);

    public bool claimedToday => lastClaim.value.Date == DateTime.Today;

    /// <summary>
    /// Records today's claim; after the last of the days the first comes again.
    /// </summary>
    public void claimed(int days) {
      day.value = (day.value + 1) % days;
      lastClaim.value = DateTime.Now;
    }
  }
}
