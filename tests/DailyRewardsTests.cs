/*
 * Drives the daily rewards panel through the complete start scene by clicking its claim button and
 * a doubling side, then checks the highlighted and checked days, the coin counter and the
 * Daily_Reward analytics. A new start either clears everything or, as the app's next launch, keeps
 * PlayerPrefs. Moving the model's last claim back a day stands in for the next day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Init;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests {
  public class DailyRewardsTests {
    /// <summary>The game started on the example's scene; with `keepPrefs`, as the app's next start, its prefs kept.</summary>
    static (GameStart game, DailyRewards panel) start(bool keepPrefs = false) {
      // The private static values dictionary of PlayerPrefs is copied before Kit.newRun. With
      // keepPrefs, its entries are then written back after the run is reset.
      var prefs = (Dictionary<string, object>) typeof(PlayerPrefs).GetField("values", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
      var kept = prefs.ToList();
      Kit.newRun();
      if (keepPrefs) foreach (var p in kept) prefs[p.Key] = p.Value;
      var game = StartScene.build();
      Engine.frames(10);
      // Passing true also finds the panel while it is inactive, as it is on a start where it does
      // not open.
      return (game, game.screens.GetComponentInChildren<DailyRewards>(true));
    }

    /// <summary>The next start, the last claim kept as yesterday.</summary>
    static (GameStart game, DailyRewards panel) nextDay(DailyRewards panel) {
      // Setting the last claim to a day ago before restarting makes the new start treat the next
      // entry as due.
      panel.get<DailyRewardsModel>("model").lastClaim.value = DateTime.Now.AddDays(-1);
      return start(keepPrefs: true);
    }

    static void claim(DailyRewards panel, DailyRewardDoubleUpSide side) {
      Engine.click(panel.claim.gameObject);
      Engine.click(side.get<UIClickForwarder>("button").gameObject);
    }

    internal static string coins(GameStart game) => game.additionalButtonsPanel.GetComponentInChildren<GameCoinsView>().get<Text>("amount").text;

    static IReadOnlyDictionary<string, string> reported(GameStart game) =>
      game.analytics.beltarix.sent.Last(e => e.name == "Daily_Reward").parameters;

    static bool[] shown(IEnumerable<GameObject> gos) => gos.Select(go => go.activeSelf).ToArray();

    [Fact]
    public void DailyRewards_open_on_the_first_start_and_the_left_side_collects_day_1() {
      var (game, panel) = start();
      Assert.True(panel.gameObject.activeInHierarchy);
      Assert.Equal(new[] { true, false, false }, shown(panel.days.Select(d => d.activeBackground)));
      Assert.Equal(new[] { "Day 1", "Day 2", "Day 3" }, panel.days.Select(d => d.dayTextPassive.text));
      Assert.Equal(new[] { "50", "100", "200" }, panel.days.Select(d => d.dayAmount.text));
      Assert.Equal(("50", "No"), (reported(game)["Currency"], reported(game)["Watch_video_icon_shown"]));

      Engine.click(panel.claim.gameObject);
      Assert.Equal(new[] { true, false }, shown(new[] { panel.left.gameObject, panel.right.gameObject }));
      Engine.click(panel.left.get<UIClickForwarder>("button").gameObject);
      Assert.Equal("50", coins(game));
      Assert.False(panel.gameObject.activeSelf);
      Assert.Equal(2, game.analytics.beltarix.names.Count(n => n == "Daily_Reward"));
    }

    [Fact]
    public void DailyRewards_not_again_the_same_day_next_day_the_next_entry_doubled_by_video_and_day_1_after_the_last() {
      var (game, panel) = start();
      claim(panel, panel.left);
      (game, panel) = start(keepPrefs: true);
      Assert.False(panel.gameObject.activeSelf);
      Assert.DoesNotContain("Daily_Reward", game.analytics.beltarix.names);

      (game, panel) = nextDay(panel);
      Assert.Equal(new[] { false, true, false }, shown(panel.days.Select(d => d.activeBackground)));
      Assert.Equal(new[] { true, false, false }, shown(panel.days.Select(d => d.checkmark)));
      game.ads.rewardedAvailable.value = true;
      claim(panel, panel.right);
      // Day 1 gave 50 coins, and day 2's 100 is doubled by the video to 200, so the counter shows
      // 250.
      Assert.Equal("250", coins(game));
      Assert.Equal(("200", "Yes", "Yes"),
        (reported(game)["Currency"], reported(game)["Watch_video_icon_shown"], reported(game)["Watch_video_icon_click"]));

      // Day 3 in the same session, back on the start screen: its claim adds the coins once.
      panel.get<DailyRewardsModel>("model").lastClaim.value = DateTime.Now.AddDays(-1);
      Engine.click(game.screens.start.start.gameObject);
      Kit.back();
      claim(panel, panel.left);
      // Day 3 adds 200, taking the counter to 450.
      Assert.Equal("450", coins(game));
      (game, panel) = nextDay(panel);
      // After the last day, the next day starts over at day 1, with no day checked.
      Assert.Equal(new[] { true, false, false }, shown(panel.days.Select(d => d.activeBackground)));
      Assert.Equal(new[] { false, false, false }, shown(panel.days.Select(d => d.checkmark)));
    }
  }
}
