/*
 * Checks the game's analytics reporting, its first-race funnel, two whole races driven through the
 * engine, mission choice, world/level ids, world progress and unlocks, remote config parsing and
 * the age gate. Small builders (car, world, model, done, mission) make the fixtures. Each
 * service's recorded events are flattened by sent into (service, name, params as text) tuples, and
 * has matches them against compact pipe-separated expectations. Every test begins with
 * Engine.reset or Kit.newRun, because the engine, prefs and clock are one static world shared by
 * all tests. That shared world is also why some tests put gravity and pref values back when they
 * finish.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.Bindings;
using Assets.Code.Configuration;
using Assets.Code.Endless;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.PlayUI;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Services;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static Assets.Code.Models.AdvancedLevelResult.StarState;
using WorldLevelId = Assets.Code.Endless.PlayerMissions.WorldLevelId;

namespace Tests {
  /// <summary>
  /// Each fact builds its own analytics object, so recorded events never carry over between facts;
  /// prefs carry over only until the next reset.
  /// </summary>
  public class GameLogicTests {
    /// <summary>
    /// Shorthand for a world/level id. Both parts are unsigned, so only non-negative numbers can be
    /// passed.
    /// </summary>
    static WorldLevelId wl(uint w, uint l) => new WorldLevelId(w, l);

    /// What every analytics service stand-in got, as (service, name, params as text).
    static List<(string svc, string name, Dictionary<string, string> p)> sent(LORVARELAnalytics a) {
      // Turns one service's recorded events into tuples tagged with that service's own
      // serviceName. The services hold parameter values of different types, so each call passes a
      // converter that turns its value type into text.
      IEnumerable<(string, string, Dictionary<string, string>)> of<P>(AnalyticsServiceStandIn<P> s, Func<P, string> str) =>
        s.sent.Select(e => (s.serviceName, e.name, e.parameters.ToDictionary(kv => kv.Key, kv => str(kv.Value))));
      // The first three services already hold text. Firebase values have three cases, and each
      // case is folded to text. The concatenation order does not matter to has, but the total
      // count is compared in the table fact.
      return of(a.flurry, p => p).Concat(of(a.beltarix, p => p)).Concat(of(a.ga, p => p))
        .Concat(of(a.firebase, p => p.fold(s => s, l => l.ToString(), d => d.ToString()))).ToList();
    }

    /// "Svc|name|key=value|!absentKey": one event of that service and name holding those params.
    static bool has(List<(string svc, string name, Dictionary<string, string> p)> got, string expect) {
      // For example, "Flurry|Buy_Energy_IAP|iap_value=5" splits into service, name and one
      // required pair. An entry starting with '!' demands that the key be absent. Because of this
      // split, expected values are written without '|' or '='.
      var x = expect.Split('|');
      // One matching event is enough, and keys the expectation does not name are ignored. So an
      // expectation lists only the params it cares about.
      return got.Any(g => g.svc == x[0] && g.name == x[1] && x.Skip(2).All(kv => kv[0] == '!'
        ? !g.p.ContainsKey(kv.Substring(1))
        : g.p.TryGetValue(kv.Split('=')[0], out var v) && v == kv.Split('=')[1]));
    }

    /// <summary>
    /// Builds a car on its own new object. A negative stars value, the default, adds no unlock
    /// condition. A value of zero or more adds a CarUnlockCondition needing that many stars.
    /// </summary>
    static CarSprites car(string id, int stars = -1) {
      var c = Kit.make<CarSprites>(id);
      c.uniqueId = id;
      // The title is the id in capitals. This is how the Store_IAP row sees JEEP, the title, while
      // the Ads row sees jeep, the id.
      c.title = id.ToUpper();
      if (stars >= 0) c.gameObject.AddComponent<CarUnlockCondition>().starCount = stars;
      return c;
    }

    [Fact]
    public void Analytics_every_event_reaches_the_services_with_name_and_params() {
      // The reset gives fresh prefs. The session and race counts are read back from them into the
      // expected strings rather than written as constants.
      Engine.reset();
      var prefs = DrasatorPrefs.instance;
      // A race in world Forest, level 3, with vehicle jeep, shared by the race rows. Those three
      // values show up in their expectations as current_world, Current_Level and current_vehicle.
      var race = new RaceEventData("Forest", 3, true, "jeep");
      var mission = new Assets.Code.MissionData(true, F.some(MissionType.CollectCoins), F.some("Collect 50"));
      // A mission with no type and no name. The AE_RaceEndFlurry row uses it to check that
      // mission_type and mission_name are left out, not sent empty.
      var noMission = new Assets.Code.MissionData(false, F.none<MissionType>(), F.none<string>());
      // World 2, level 4 turns into Highest_World_Unlocked=2 and Highest_Level_Unlocked=4 in the
      // Ads and Game_Start_Session rows.
      var hi = new HighestWorldLevelUnlocked(wl(2, 4));
      // The screen's base name is set to Puzzle. It then appears as Ad_location in the Ads row and
      // as Current_Screen in Game_End_Session.
      var screen = Kit.make<PuzzleSolveScreen>().set("baseScreenName", "Puzzle");
      var jeep = CarsSkinModel.a(car("jeep"));
      // Each expectation holds one spec per event sent, separated by ';'. For example,
      // AE_FirstRace with Cleared must yield exactly two events: a TD First_Race carrying Action,
      // and a Flurry First_Race_Cleared without it. AE_LevelFinished's 59.7 fps is expected as 59.
      var rows = new (IAnalyticsEvent e, string expect)[] {
        (new AE_AdShown(120, hi, F.some(jeep), screen, false, AE_AdShown.ShownAdType.Video, AE_AdShown.ShownAdVideoType.Reward,
          AE_AdShown.ShownAdVideoAction.Completed, F.none<string>(), "fyber"),
          "TD|Ads|Currency=120|Highest_World_Unlocked=2|Highest_Level_Unlocked=4|Current_Vehicle=jeep|IAP_Done_Previous=No" +
          "|Ad_Type=Video|Video_Type=Reward|Action=Completed|!Ad_Crash|Ad_Network=fyber|Ad_location=Puzzle" +
          $"|Sessions_Since_Installation={prefs.sessionsSinceInstallation}"),
        (new AE_BuyCoinsPack(3, 99, AE_BuyCoinsPack.PackSize.B), "Flurry|Buy_Coins_PackB|levels_completed=3|iap_value=99"),
        (new AE_BuyEnergyAds(2), $"Flurry|Buy_Energy_Ads|levels_completed=2|!iap_value|race_number={prefs.racesSinceInstallation}"),
        (new AE_BuyEnergyIAP(2, 5), "Flurry|Buy_Energy_IAP|iap_value=5"),
        (new AE_BuyFailed(1, 7), "Flurry|Buy_Failed|levels_completed=1|iap_value=7"),
        (new AE_DailyReward(50, true, false), "TD|Daily_Reward|Currency=50|Watch_video_icon_shown=Yes|Watch_video_icon_click=No"),
        (new AE_DrasatorHomeScreen(prefs, AE_DrasatorHomeScreen.Action.TapBuyCoins), "TD|Home_Screen|Action=TapBuyCoins"),
        (new AE_FirstOutOfEnergyEvent("Forest", 3), "Flurry|first_out_of_energy|current_world=Forest|current_level=3"),
        (new AE_OutOfEnergyEvent("Desert", 2), "Flurry|out_of_energy|current_world=Desert|current_level=2"),
        (new AE_FirstRace(AE_FirstRace.Action.Cleared), "TD|First_Race|Action=Cleared;Flurry|First_Race_Cleared|!Action"),
        (new AE_IAPPurchase("coins_b", false), "Flurry|IAP_Purchase|item=coins_b|success=No"),
        (new AE_LeaderboardEvent(10, true, AE_LeaderboardEvent.Action.SCROLL),
          "Flurry|Tap_Leaderboard|!Action;TD|Leaderboard|Currency=10|IAP_Done_Previous=Yes|Action=SCROLL"),
        (new AE_LevelFinished("forest-3", true, 59.7f, F.some(4)),
          "Flurry|Level_Finished|level=forest-3|won=Yes|average_fps=59|attempts_to_first_win=4"),
        (new AE_RaceEnd(race, EndlessLevel.GameMode.Endless, 300, mission, F.some(2), 40, 10, 1, 2, 5, 1, 0, false, 95, 1200, true, true, false),
          "Flurry|Race end|current_world=Forest|mission_level=Yes|mission_complete=Yes|mission_type=CollectCoins|mission_name=Collect 50|level_won=Yes;" +
          "TD|Race_End|Race_Type=Endless|Currency=300|Currency_Earned=40|Currency_Spent=10|" +
          "ContinueByCoins_Used=1|Out_Of_Energy=No|Total_Time_Taken=95|Total_Distance_Covered=1200|Mission_Name=Collect 50"),
        (new AE_RaceEndFlurry(race, noMission, false), "Flurry|Race end|mission_complete=No|!mission_type|!mission_name|level_won=No"),
        (new AE_RaceEndTap(race, AE_RaceEndTap.ButtonTap.RESTART, false), "Flurry|Raceend_Retry_Tap|mission_complete=No|current_vehicle=jeep"),
        (new AE_RaceEndTap(race, AE_RaceEndTap.ButtonTap.REWARD, true), "Flurry|Raceend_Reward_Tap|!mission_complete"),
        (new AE_RaceStart(race, AE_RaceStart.AttemptType.RETRY, EndlessLevel.GameMode.Normal, 70, DrasatorPlayUI.BoostType.ROCKET, "Yes", "Play"),
          "Flurry|Race Start|attempt_type=Retry;TD|Race_Start|Currency=70|Race_Type=Normal|Current_Level=3" +
          "|Boost_Type=ROCKET|Boost_Upgrade=Yes|Attempt_Type=RETRY|Race_Start_Page=Play"),
        (new AE_ReviveByAd(race, mission), "Flurry|Revive_By_Video|mission_name=Collect 50"),
        (new AE_ReviveByCoins(race, mission), "Flurry|Revive_By_Coins|current_level=3"),
        (new AE_StoreIAP(80, F.some(jeep), true, AE_StoreIAP.IAPType.Energy, AE_StoreIAP.IAPAction.PurchaseFailed, F.some(5), F.none<string>(), hi),
          "TD|Store_IAP|Currency=80|current_car=JEEP|IAP_Done_Previous=Yes|IAP_type=Energy|IAP_action=PurchaseFailed|Value=5|!Price"),
        (new AE_TapEnergyCoins(AE_TapEnergyCoins.ButtonType.Coins, "shop"), "Flurry|Tap_Buy_Coins|location=shop"),
        (new AE_UIButtonClick("play"), "Flurry|UI_Button_Click|button=play|!screen"),
        (new AE_LinkClicked("more-games"), "Flurry|Link_Clicked|url=more-games"),
        (new AE_UnlockVehicle(race, "van"), "Flurry|Unlock_Vehicle|vehicle_name=van|current_world=Forest"),
        (new AE_UpgradeBoost(race, DrasatorPlayUI.BoostType.JUMP, 3), "Flurry|Upgrade_Boost|boost_type=JUMP|boost_value=3"),
        (new AE_WorldUnlockConfirmation("Desert", AE_WorldUnlockConfirmation.Method.Coins, true, 500),
          "Flurry|World_Unlock_Confirmation|world=Desert|method=Coins|confirmed=Yes|price=500"),
        (new AE_WorldCompleted("3"), $"Flurry|World_3_Completed|session_number={prefs.sessionsSinceInstallation}"),
        (new AE_GameStartSession(NetworkReachability.NotReachable, hi, 25),
          "TD|Game_Start_Session|User_Type=Offline|Currency=25|Highest_Level_Unlocked=4"),
        (new AE_GameEndSession(NetworkReachability.ReachableViaLocalAreaNetwork, 25, new Duration(1500), screen, true),
          "TD|Game_End_Session|Session_Time=1500|User_Type=Online|Current_Screen=Puzzle|Shown_Ad_In_Current_Screen=True"),
        (new AE_DrasatorPauseGame(9), "TD|Game_Pause|Currency=9"),
        (new AE_VootTV(AE_VootTV.Action.FinishLoading), "TD|Voot_TV|Action=finish_loading"),
      };
      // A new analytics object per row, so the count below covers only this row's event.
      foreach (var (e, expect) in rows) {
        var a = new LORVARELAnalytics();
        a.report(e);
        var got = sent(a);
        // Lists everything that was sent, for the failure messages.
        var dump = string.Join("; ", got.Select(g => $"{g.svc} {g.name}({string.Join(",", g.p)})"));
        // The count must equal the number of specs. An event that also goes to a service the row
        // does not list fails here, not silently.
        Assert.True(got.Count == expect.Split(';').Length, $"{e}: {dump}");
        foreach (var x in expect.Split(';')) Assert.True(has(got, x), $"{x} not in {dump}");
      }
      // Every event class of the game is in the table.
      Assert.Empty(typeof(AE_DrasatorEvent).Assembly.GetTypes()
        .Where(t => t.Namespace == "Assets.Code" && t.Name.StartsWith("AE_") && !t.IsAbstract && typeof(IAnalyticsEvent).IsAssignableFrom(t))
        .Except(rows.Select(r => r.e.GetType())));
    }

    /// <summary>
    /// Each first-race step is sent at most once overall. Unless the race check is turned off, it
    /// is sent only while the race count is 1.
    /// </summary>
    [Fact]
    public void FirstRace_step_sent_once_and_only_in_race_1_unless_told() {
      Engine.reset();
      // The race count pref is saved here and put back at the end, because prefs outlive this
      // fact.
      var races = DrasatorPrefs.instance.get<PrefVal<int>>("races");
      var before = races.value;
      // Reflection reaches the private static pref holding the steps already reported. It is
      // emptied so steps from earlier facts do not block the ones below.
      var reported = (PrefVal<ImmutableHashSet<AE_FirstRace.Action>>) typeof(AE_FirstRaceExts)
        .GetField("reportedActions", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
      reported.value = ImmutableHashSet<AE_FirstRace.Action>.Empty;
      var a = new LORVARELAnalytics();
      // With the race count at 2, this FirstRewardTap is dropped.
      races.value = 2;
      a.report(AE_FirstRace.Action.FirstRewardTap);
      // With the count at 1 the first report goes out. The repeat on the next line is dropped as
      // already reported.
      races.value = 1;
      a.report(AE_FirstRace.Action.FirstRewardTap);
      a.report(AE_FirstRace.Action.FirstRewardTap);
      // With checkRaceCount off, AppAbandoned goes out even on race 2, but still only once.
      races.value = 2;
      a.report(AE_FirstRace.Action.AppAbandoned, checkRaceCount: false);
      a.report(AE_FirstRace.Action.AppAbandoned, checkRaceCount: false);
      races.value = before;
      // Flurry gets the step in the event name. The service recorded as beltarix gets it as an
      // Action param instead.
      Assert.Equal(new[] { "First_Race_FirstRewardTap", "First_Race_AppAbandoned" }, a.flurry.names);
      Assert.Equal(new[] { "FirstRewardTap", "AppAbandoned" }, a.beltarix.sent.Select(e => e.parameters["Action"]));
      // The sent steps are kept in prefs.
      Assert.Equal(2, PrefVal.player.hashSet("AE_FirstRaceExts_reportedActions", SerializedRW.byte_).value.Count);
    }

    /// <summary>
    /// Plays a race from the start screen through a won level, checking the events sent along the
    /// way and the world unlock.
    /// </summary>
    [Fact]
    public void Race_from_the_start_reports_boost_upgrade_start_end_world_completed_and_next_tap() {
      Kit.newRun();
      // Coins are set before the game is built so it reads them. The race later starts with
      // Currency=0 after the boost upgrade confirmed below.
      PlayerPrefs.SetInt("coins", 100);
      PlayerPrefs.SetInt("completed|Desert", 1);
      var game = StartScene.build();
      // With one level in the first world, winning level 1 completes that world. That sends
      // World_1_Completed and shows "World 2 unlocked!".
      game.gameData.worlds[0].numberOfLevels = 1;
      new RaceScene(30, game);
      // Lets start-up run for a few frames before any clicks.
      Engine.frames(10);
      var s = game.screens;
      Engine.click(s.start.start.gameObject);
      Engine.click(s.worldSelect.GetComponentsInChildren<WorldButton>()[0].gameObject);
      // Taps the plus on the car select boost row, then confirms in the dialog that opens. The
      // upgrade's analytics are sent on confirm.
      Engine.click(s.carSelect.get<BoostBinding>("boostRow").plusIconActive.gameObject);
      Engine.click(game.dialogsParent.GetComponentInChildren<DialogBinding>().get<GameObject>("button1"));
      // The upgrade is made on car select, before any level is chosen, and the event carries
      // current_level=0.
      Assert.True(has(sent(game.analytics), "Flurry|Upgrade_Boost|boost_type=BOOST|boost_value=1|current_world=Meadow|current_level=0"));

      Engine.click(s.carSelect.next.gameObject);
      Engine.click(s.levelSelect.currentScreen.levelSelectPanel.levelButtons[0]);
      Engine.frame();
      // One coin trigger on the track. Picking it up gives Currency_Earned=1, so the end currency
      // goes from 0 to 1.
      RaceScene.trigger(RaceScene.at("Coin", 10)).tag = "coin";
      // Holds the go control so the car drives on its own until the level ends.
      s.play.GetComponentInChildren<DrasatorPlayUI>().goHeld = true;
      RaceScene.runUntil(() => s.levelFinished.gameObject.activeSelf);
      var fin = s.levelFinished.currentScreen;
      var got = sent(game.analytics);
      Assert.True(has(got, "TD|Race_Start|Attempt_Type=NEW|Race_Start_Page=Level Select|Currency=0|Race_Type=Normal|Current_World=Meadow" +
        "|Current_Level=1|Current_Vehicle=car1|Boost_Type=NONE|Boost_Upgrade=1"));
      // The expected time is read back from the finished screen's text with its trailing 's'
      // removed. This keeps the check off any fixed physics timing.
      Assert.True(has(got, $"TD|Race_End|Currency=1|Currency_Earned=1|Total_Time_Taken={fin.timeText.text.TrimEnd('s')}" +
        "|ContinueByVideo_Used=0|Out_Of_Energy=No"));
      Assert.True(has(got, "Flurry|Race end|level_won=Yes"));
      Assert.True(has(got, "Flurry|World_1_Completed"));
      Assert.Equal(("Level completed!", "World 2 unlocked!"), (fin.title.text, fin.worldUnlockedText.text));
      // The second world's model really is unlocked, not just announced in the text.
      Assert.True(game.models.wModels[1].isUnlocked.value);
      Engine.runFor(1.1f);
      Engine.click(fin.nextButton);
      Assert.True(has(sent(game.analytics), "Flurry|Raceend_Next_Tap"));
      Kit.noExceptions();
    }

    /// <summary>
    /// Plays a race that is lost after a revive by ad, then restarted and lost again. It checks the
    /// pause, revive, end, retry and home events.
    /// </summary>
    [Fact]
    public void Race_from_the_start_reports_pause_video_revive_lost_end_and_restart() {
      Kit.newRun();
      // Mission choice starts again from the first funnel mission. Its name, Collect 20 coins, is
      // what the Revive_By_Video row expects.
      DrasatorPrefs.instance.missionFunnelMissonsCompleted.value = 0;
      var game = StartScene.build();
      new RaceScene(30, game);
      Engine.frames(10);
      // With the race count at 0 after start-up, the race played next counts as the first. This
      // lets the First_Race step below be sent.
      DrasatorPrefs.instance.get<PrefVal<int>>("races").value = 0;
      RaceScene.playFirstLevel(game);
      game.screens.play.levelEvents.push(Assets.Code.FensaniaCodeEvents.LevelEvent.CutSceneEnds);
      Assert.Contains("First_Race_CutSceneEnds", game.analytics.flurry.names);
      // Two back presses: the first pauses, the second resumes. Only one Game_Pause may be sent.
      Kit.back();
      Kit.back();
      Assert.Single(game.analytics.beltarix.sent, e => e.name == "Game_Pause");

      var s = game.screens;
      // Gravity is turned on so the car loses and the revive screen comes up. It is set back to
      // zero after the second loss, because physics settings are static across facts.
      Physics2D.gravity = new Vector2(0, -9.81f);
      RaceScene.runUntil(() => s.revive.gameObject.activeSelf);
      Engine.click(s.revive.reviveByAd.gameObject);
      // After the revive by ad the race goes on until the car loses again. Cancelling the offer
      // this time ends the race as lost.
      RaceScene.runUntil(() => s.revive.gameObject.activeSelf);
      Engine.click(s.revive.cancel.gameObject);
      Physics2D.gravity = Vector2.zero;
      var got = sent(game.analytics);
      Assert.True(has(got, "Flurry|Revive_By_Video|current_world=Meadow|mission_name=Collect 20 coins"));
      // One revive by video and none by coins are counted in the race end.
      Assert.True(has(got, "TD|Race_End|ContinueByVideo_Used=1|ContinueByCoins_Used=0"));
      Assert.True(has(got, "Flurry|Race end|level_won=No"));
      var fin = s.levelFinished.currentScreen;
      Assert.Equal("Level failed", fin.title.text);

      // A restart from the finished screen is a RETRY, with the finished screen as its start page.
      Engine.click(fin.restartButton);
      Engine.frame();
      got = sent(game.analytics);
      Assert.True(has(got, "Flurry|Raceend_Retry_Tap|mission_complete=No"));
      Assert.True(has(got, "TD|Race_Start|Attempt_Type=RETRY|Race_Start_Page=Level Finished"));

      // Lost again and given up: home on the finished screen goes back to car select.
      s.play.lose();
      // The second loss brings the revive offer up again. It is turned down, so the finished
      // screen opens again.
      Engine.click(s.revive.cancel.gameObject);
      Engine.click(fin.homeButton);
      Assert.True(s.carSelect.gameObject.activeSelf);
      Assert.True(has(sent(game.analytics), "Flurry|Raceend_Home_Tap"));
      Kit.noExceptions();
    }

    /// <summary>
    /// A mission record for the funnel or the pool. A missing level means no mission level, and a
    /// missing minimum means world 1, level 1.
    /// </summary>
    static MissionDataEditor mission(string desc, MissionType type, WorldLevelId? level = null, WorldLevelId? min = null, bool on = true) =>
      new MissionDataEditor {
        description = desc, type = type, hasMissionLevel = level.HasValue, missionLevel = level ?? default, minLevel = min ?? wl(1, 1),
        isEnabled = on
      };

    /// <summary>
    /// The funnel missions come first, in order. After that, missions are picked from the pool,
    /// never twice running of the same type. The current mission stays the same until it is reset.
    /// </summary>
    [Fact]
    public void Missions_funnel_first_then_random_avoiding_last_type_kept_until_reset() {
      Engine.reset();
      DrasatorPrefs.instance.missionFunnelMissonsCompleted.value = 0;
      var worlds = new List<WorldModel>();
      // Builds PlayerMissions with its funnel and pool set by field name. A new object is made in
      // the same way to show that the current mission is kept in prefs.
      PlayerMissions make() {
        var m = new PlayerMissions()
          .set("missionFunnel", new[] {
            mission("Win", MissionType.CompleteHighestLevel),
            mission("Late", MissionType.CollectCoins, min: wl(3, 1)),
            mission("Spot", MissionType.FindObject, wl(2, 6)),
          })
          .set("missions", new[] {
            mission("Coins", MissionType.CollectCoins),
            mission("Find", MissionType.FindObject, wl(1, 7)),
            mission("Later", MissionType.DontUsePowerup, min: wl(5, 1)),
            mission("Off", MissionType.CompleteLevelInXSeconds, on: false),
          });
        // World names by number: world 1 is Forest and world 2 is Desert. Descriptions add the
        // world name, as in "Spot Desert Endless Level" for world 2.
        m.init(new[] { "Forest", "Desert" });
        return m;
      }
      var pm = make();
      string next(uint w, uint l) => pm.currentMission(wl(w, l), worlds).get.description;

      Assert.Equal("Win Forest Level 1", next(1, 1));
      // Moving to another level, or building a new PlayerMissions, keeps the same mission until it
      // is reset.
      Assert.Equal("Win Forest Level 1", next(1, 2));
      Assert.Equal("Win Forest Level 1", make().currentMission(wl(1, 2), worlds).get.description);
      // "Late" needs world 3, which is above world 1, level 2, so it is passed over and "Spot"
      // comes up. The funnel count reaches 3, counting the mission that was passed over.
      pm.resetMission();
      Assert.Equal("Spot Desert Endless Level", next(1, 2));
      Assert.Equal(3, DrasatorPrefs.instance.missionFunnelMissonsCompleted.value);
      var picks = new List<string>();
      // The pool: "Later" needs world 5 and "Off" is disabled, leaving Coins and Find. The last
      // mission was a FindObject, so Coins comes first and then the two alternate.
      for (var i = 0; i < 4; i++) {
        pm.resetMission();
        picks.Add(next(2, 1));
      }
      Assert.Equal(new[] { "Coins", "Find Forest Puzzle Level", "Coins", "Find Forest Puzzle Level" }, picks);
    }

    [Fact]
    public void WorldLevelId_round_trips_bytes_and_network_and_orders_world_first() {
      Engine.reset();
      var id = wl(2, 5);
      // Round trip through bytes. A three-byte input fails to deserialize instead of throwing.
      Assert.Equal(id, WorldLevelId.deserialize(id.serialize()).getOrThrow);
      Assert.False(WorldLevelId.deserialize(new byte[3]).isSuccess);
      var w = new NetworkWriter();
      // Reflection reaches the private network serialize and deserialize, which go through a
      // NetworkWriter and a NetworkReader built over it.
      typeof(WorldLevelId).GetMethod("serialize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(id, new object[] { w });
      Assert.Equal(id, typeof(WorldLevelId).GetMethod("deserialize", BindingFlags.NonPublic | BindingFlags.Static)
        .Invoke(null, new object[] { new NetworkReader(w) }));
      // Ids sort by world first, then by level: (1,9) comes before (2,1).
      Assert.Equal(new[] { wl(1, 2), wl(1, 9), wl(2, 1), wl(2, 5) }, new[] { wl(2, 5), wl(1, 9), wl(2, 1), wl(1, 2) }.OrderBy(x => x));
      // Here the second argument 2 gives level 3.
      Assert.Equal(wl(1, 3), WorldLevelId.convertNrToWorldLevelId(1, 2));
    }

    /// <summary>
    /// A three-level world whose levels all share one achievement set. Star 1 needs 2 stars and
    /// star 2 needs a time within 30.
    /// </summary>
    static WorldBinding world(string prefix, bool advanced, params CarSprites[] cars) {
      var b = Kit.make<WorldBinding>(prefix);
      b.prefix = prefix;
      b.numberOfLevels = 3;
      b.advancedMode = advanced;
      b.cars = cars;
      var a = new WorldBinding.LevelAchievements {
        achievement1 = new WorldBinding.Achievement { type = WorldBinding.AchievementType.STAR, goal = 2 },
        achievement2 = new WorldBinding.Achievement { type = WorldBinding.AchievementType.TIME, goal = 30 } };
      b.levelAchievements = new[] { a, a, a };
      return b;
    }

    static WorldModel model(WorldBinding b, LORVARELAnalytics a, params CarsSkinModel[] cars) =>
      new WorldModel(F.none<IAPStateProvider>(), b, cars.ToImmutableArray(), a, 1);

    /// <summary>
    /// A level result with the given win flag, time, stars and perfect flag. Its fps of 59.9 is
    /// reported as average_fps=59.
    /// </summary>
    static LevelCompletedData done(bool won, float time, int stars = 0, bool perfect = false) =>
      new LevelCompletedData(won, 0, stars, 0, 0, 0, 0, time, 59.9f, F.some(new LevelCompletedAdvancedData(0, 0, perfect)), 0,
        F.none<FinishPlace>(), EndlessLevel.GameMode.Normal);

    [Fact]
    public void WorldProgress_levelCompleted_counts_best_time_stars_and_unlocks_cars() {
      Engine.reset();
      var analytics = new LORVARELAnalytics();
      // This car unlocks at 3 stars in this world.
      var starCar = car("star", 3);
      var forest = world("forest", true, car("first"), starCar);
      var wm = model(forest, analytics, CarsSkinModel.a(car("old")));
      Assert.Equal(new[] { "first", "old", "star" }, wm.getSortedCarsSkinModels().Select(c => c.uniqueId));
      Assert.False(wm.isCarUnlocked(starCar));
      // At first only the first level can be played.
      Assert.True(wm.canPlayLevel(new LevelId(0)) && !wm.canPlayLevel(new LevelId(1)));
      wm.levelStarted(new LevelId(0));
      // Two starts before the first win are reported as attempts_to_first_win=2.
      wm.levelStarted(new LevelId(0));

      // Winning in 25 s with 2 stars gives the finish, star 1 (goal 2) and star 2 (25 is within
      // 30), for 3 stars. That unlocks the 3-star car and the next level.
      var r = wm.levelCompleted(new LevelNumber(1), done(true, 25, stars: 2)).get;
      Assert.Equal((GOT_NOW, GOT_NOW, GOT_NOW, NOT_GOT, true), (r.finished, r.star1, r.star2, r.star3, r.newBestTime));
      Assert.Equal((1, 25f, 3), (wm.levelsCompleted.value, wm.bestTime(new LevelId(0)), wm.totalStars.value));
      Assert.True(wm.isCarUnlocked(starCar) && wm.canPlayLevel(new LevelId(1)));

      // A perfect win in 40 s adds only star 3, for 4 stars. The best time stays at 25 and is not
      // new. Stars already earned show as GOT_BEFORE.
      r = wm.levelCompleted(new LevelNumber(1), done(true, 40, perfect: true)).get;
      Assert.Equal((GOT_NOW, GOT_BEFORE, GOT_BEFORE, GOT_NOW, false), (r.finished, r.star1, r.star2, r.star3, r.newBestTime));
      Assert.Equal((25f, 4), (wm.bestTime(new LevelId(0)), wm.totalStars.value));

      // A loss returns none and adds no progress. A level never won has a best time of -1.
      Assert.True(wm.levelCompleted(new LevelNumber(2), done(false, 10)).isNone);
      Assert.Equal((1, -1f), (wm.levelsCompleted.value, wm.bestTime(new LevelId(1))));

      var got = sent(analytics);
      // One Level_Finished event per levelCompleted call. Only the first win carries
      // attempts_to_first_win.
      Assert.Equal(3, got.Count);
      foreach (var x in new[] { "level=forest-1|won=Yes|average_fps=59|attempts_to_first_win=2", "level=forest-1|won=Yes|!attempts_to_first_win",
                 "level=forest-2|won=No|!attempts_to_first_win" })
        Assert.True(has(got, "Flurry|Level_Finished|" + x), x);

      // Progress is kept in prefs; a plain world gives one star a level.
      var again = model(forest, analytics);
      // A new model over the same world reads back the saved completions, best time and stars.
      Assert.Equal((1, 25f, 4), (again.levelsCompleted.value, again.bestTime(new LevelId(0)), again.totalStars.value));
      // A world that is not advanced gives one star per won level.
      var desert = model(world("desert", false), analytics);
      desert.levelCompleted(new LevelNumber(1), done(true, 50));
      Assert.Equal(1, desert.totalStars.value);
      Assert.Equal(2, WorldModel.countLevelsCompleted(ImmutableArray.Create(wm, desert)));
    }

    /// <summary>
    /// Unlocks may be temporary (in memory), permanent (kept in prefs), or timed, either for
    /// seconds or until a date.
    /// </summary>
    [Fact]
    public void WorldProgress_unlocks_temporary_permanent_and_timed() {
      Engine.reset();
      Engine.runFor(1);
      var b = world("desert", false);
      var wm = model(b, new LORVARELAnalytics());
      Assert.False(wm.isUnlocked.value || wm.isUnlockedTimed);
      // The temporary unlock shows only on this model. A new model over the same world stays
      // locked.
      wm.unlockTemporary();
      Assert.True(wm.isUnlocked.value);
      Assert.False(model(b, null).isUnlocked.value);
      model(b, null).unlockPermanently();
      Assert.True(model(b, null).isUnlocked.value);

      // The later, shorter unlock does not cut the 10 s one short: it still holds at 5 s and has
      // ended by 11 s.
      wm.unlockTimed(10);
      wm.unlockTimed(2);
      Engine.runFor(5);
      Assert.True(wm.isUnlockedTimed);
      Engine.runFor(6);
      Assert.False(wm.isUnlockedTimed);

      // Unlocking until a later date and then an earlier one keeps the later one. After 10 s all
      // models, including a new one, still see the world unlocked.
      wm.unlockTimed(DateTime.Now.AddSeconds(100));
      var later = model(b, null);
      later.unlockTimed(DateTime.Now.AddSeconds(1));
      Engine.runFor(10);
      Assert.True(wm.isUnlockedTimed && later.isUnlockedTimed && model(b, null).isUnlockedTimed);
    }

    /// <summary>
    /// The config is written with single quotes inside a verbatim string. parse turns them into
    /// double quotes before reading.
    /// </summary>
    const string cfgDoc = @"{
      'rate-us': {'delay-time': 90.5},
      'general-settings': {'always-refresh-banner': true, 'show-banner-screens': ['Start', 'WorldSelect'],
        'show-offerwall-screens': {'Start': {'banned-ad-networks': {'fyber': 'game-handled', 'beltarix': 'sdk-handled', 'greedygame': 'both'}}},
        'start-screen': {'more-games-enabled': false, 'rate-us-enabled': true}},
      'init': {'lorvarel-config-at-nth-level-load': 2, 'lorvarel-ads-at-nth-level-load': 3},
      'native-ads-enabled': true, 'greedy-game-offerwall-more-expensive-than-banner': true, 'target-fps': 45,
      'analytics': {'experiment-name': 'exp', 'required-ab-test-capabilities': ['fps', 'new-car-unlock-mode']}}";

    /// <summary>
    /// Every single quote becomes a double quote, including any that would sit inside a value.
    /// </summary>
    static Either<ConfigLookupError, GameConfigCommon> parse(string doc) => Config.parse(doc.Replace('\'', '"'), GameConfigCommon.parser);

    [Fact]
    public void RemoteConfig_parses_every_section_and_offerwall_bans() {
      Engine.reset();
      var c = parse(cfgDoc).fold(e => throw new Exception(e.ToString()), x => x);
      // The delay of 90.5 seconds is read as 90500 ms.
      Assert.Equal(90500, c.rateUs.delay.millis);
      Assert.Equal(new[] { ScreensEnum.Start, ScreensEnum.WorldSelect }, c.general.showBannerScreens);
      Assert.Equal((true, false, true), (c.general.alwaysRefreshBanner, c.general.startScreenMoreGamesEnabled, c.general.startScreenRateUsEnabled));
      Assert.Equal((2u, 3u), (c.init.lorvarelConfigAtNthLevelLoad, c.init.lorvarelAdsAtNthLevelLoad));
      Assert.Equal((true, true, 45), (c.nativeAdsEnabled, c.greedyGameConfig.moreExpensiveThanBanner.value, c.targetFPS));
      Assert.Equal(F.some("exp"), c.analytics.experimentName);

      // Start-screen offerwall bans: fyber is banned when game-handled, beltarix when sdk-handled,
      // and greedygame in both cases. So of the six pairs only Fyber with sdk and Beltarix with
      // game are shown.
      var start = c.general.showOfferwallScreens[ScreensEnum.Start];
      var game = Either<GameHandledOfferwallFns, SdkHandledOfferwallFns>.Left(new GameHandledOfferwallFns());
      var sdk = Either<GameHandledOfferwallFns, SdkHandledOfferwallFns>.Right(new SdkHandledOfferwallFns());
      bool show(AdNetwork n, Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns) => start.shouldShowOfferwall(new LorvarelOfferwall(n, fns));
      Assert.Equal(new[] { false, true, true, false, false, false },
        new[] { show(AdNetwork.Fyber, game), show(AdNetwork.Fyber, sdk), show(AdNetwork.Beltarix, game),
          show(AdNetwork.Beltarix, sdk), show(AdNetwork.GreedyGame, game), show(AdNetwork.GreedyGame, sdk) });
    }

    [Fact]
    public void RemoteConfig_errors_and_dropped_experiments() {
      Engine.reset();
      ConfigLookupError.Kind error(string doc) => parse(doc).leftValue.get.kind;
      Option<string> experiment(string doc) => parse(doc).rightValue.get.analytics.experimentName;
      // A renamed key is KEY_NOT_FOUND. An unknown screen name, or "Both" written with a capital,
      // is WRONG_TYPE.
      Assert.Equal(ConfigLookupError.Kind.KEY_NOT_FOUND, error(cfgDoc.Replace("'delay-time'", "'delay'")));
      Assert.Equal(ConfigLookupError.Kind.WRONG_TYPE, error(cfgDoc.Replace("'WorldSelect'", "'Nowhere'")));
      Assert.Equal(ConfigLookupError.Kind.WRONG_TYPE, error(cfgDoc.Replace("'both'", "'Both'")));
      // An unknown required capability, or an empty experiment name, drops the experiment without
      // failing the parse. An empty capability list keeps it.
      Assert.Equal(F.none<string>(), experiment(cfgDoc.Replace("'fps', ", "'fps', 'vr', ")));
      Assert.Equal(F.none<string>(), experiment(cfgDoc.Replace("'exp'", "''")));
      Assert.Equal(F.some("exp"), experiment(cfgDoc.Replace("'fps', 'new-car-unlock-mode'", "")));
      // Capability names are matched exactly: "FPS" in capitals does not parse.
      Assert.Equal(new[] { F.some(ABTestCapability.FPS), F.some(ABTestCapability.NewCarUnlockMode), F.none<ABTestCapability>() },
        new[] { "fps", "new-car-unlock-mode", "FPS" }.Select(ABTestCapability_.parse));
    }

    [Fact]
    public void AgeGate_age_from_birth_date_and_parental_gate_for_GA_Firebase_Flurry() {
      Engine.reset();
      var today = DateTime.Now.Date;
      // Age counts whole years: one day short of the tenth birthday gives 9. A birth date in the
      // future gives 0.
      Assert.Equal(20, new AgeGateData(today.AddYears(-20), Gender.Female).age.years);
      Assert.Equal(9, new AgeGateData(today.AddYears(-10).AddDays(1), Gender.Male).age.years);
      Assert.Equal(0, new AgeGateData(today.AddYears(1), Gender.Other).age.years);

      var a = new LORVARELAnalytics();
      a.report(new AE_ParentalGate(true));
      a.report(new AE_ParentalGate(false));
      var got = sent(a);
      // Each parental gate result goes to three services, so two reports give 6 events. GA gets an
      // action of Success or Failed, while Firebase and Flurry get passed as True or False.
      Assert.Equal(6, got.Count);
      foreach (var x in new[] { "GA|parental_gate|action=Success", "GA|parental_gate|action=Failed", "Firebase|parental_gate|passed=True",
                 "Firebase|parental_gate|passed=False", "Flurry|parental_gate|passed=True", "Flurry|parental_gate|passed=False" })
        Assert.True(has(got, x), x);
    }
  }
}
