/*
 * Defines analytics events, each of which builds a string-to-string parameter map and carries an
 * event name. The IBeltarixTDEvent classes compute their map once in the constructor by starting
 * from AE_DrasatorEvent.createParams() and chaining add helpers. The race event classes instead
 * override flurryParams and call base first, so each level of the hierarchy appends its keys after
 * its parent's keys.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Screens;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.Code {
    public class AE_WorldCompleted: AE_DrasatorEvent {
    private readonly String worldNumber;
    /// <summary>
    /// The name is built on every read from the stored world number, so "3" gives
    /// "World_3_Completed".
    /// </summary>
    public override string eventName {
      get { return  String.Format("World_{0}_Completed", worldNumber); }
    }

    public AE_WorldCompleted(string worldNumber) {
      this.worldNumber = worldNumber;
    }

    /// <summary>
    /// Does not call base.flurryParams; it passes a fresh map from createParams to
    /// addRaceDaySessionParams.
    /// </summary>
    public override IDictionary<string, string> flurryParams() {
      return AE_DrasatorEventExts.addRaceDaySessionParams(AE_DrasatorEvent.createParams());
    }
  }

    public class AE_GameStartSession: IBeltarixTDEvent {
    public IDictionary<string, string> beltarixParams { get; }
    public string eventName { get; } = "Game_Start_Session";

    public AE_GameStartSession(
      NetworkReachability network,
      HighestWorldLevelUnlocked highestUnlocked,
      int coins
    ) {
      // The map is set only here, so the coins and unlock values are captured when the event is
      // constructed and later changes are not reflected.
      beltarixParams =
        AE_DrasatorEvent.createParams()
        .addCurrentDateTime().addLifeTimeData().addHighestWorldLevelUnlocked(highestUnlocked)
        .addAnd("Currency", coins.ToString())
        .addAnd("User_Type", network.asUserType());
    }
  }

    public class AE_GameEndSession: IBeltarixTDEvent {
    public IDictionary<string, string> beltarixParams { get; }
    public string eventName { get; } = "Game_End_Session";

    public AE_GameEndSession(
      NetworkReachability network,
      int coins,
      Duration sessionDuration,
      Screen currentScreen,
      bool hasShownAdInCurrentScreen
    ) {
      beltarixParams =
      AE_DrasatorEvent.createParams()
        .addCurrentDateTime().addLifeTimeData()
        .addAnd("Currency", coins.ToString())
        .addAnd("Session_Time", sessionDuration.millis.ToString())
        .addAnd("User_Type", network.asUserType())
        .addAnd("Current_Screen", currentScreen.analyticsScreenName)
        .addAnd("Shown_Ad_In_Current_Screen", hasShownAdInCurrentScreen.ToString());
    }
  }


    
    public class AE_DrasatorPauseGame: IBeltarixTDEvent {
    public IDictionary<string, string> beltarixParams { get; }
    public string eventName { get; } = "Game_Pause";

    public AE_DrasatorPauseGame(int currency) {
      beltarixParams =
        AE_DrasatorEvent.createParams()
        .addCurrentDateTime().addLifeTimeData()
        .addAnd("Currency", currency.ToString());
    }
  }

    
    /// <summary>
    /// Holds the race context that AE_RaceEvent stores and turns into flurry parameters; all fields
    /// are readonly and set only by the constructor.
    /// </summary>
    public struct RaceEventData {
    public readonly String world;
    public readonly int level;
    public readonly bool isMissionLevel;
      public readonly String currentVehicle;

    public RaceEventData(String world, int level, bool isMissionLevel, string currentVehicle) {
      this.world = world;
      this.level = level;
      this.isMissionLevel = isMissionLevel;
      this.currentVehicle = currentVehicle;
    }
  }


    
    public abstract class AE_RaceEvent: AE_DrasatorEvent {
    readonly RaceEventData raceEventData;

    protected AE_RaceEvent(RaceEventData raceEventData) {
      this.raceEventData = raceEventData;
    }

    /// <summary>
    /// The parent's keys come first, then the race keys; for example, level 4 with isMissionLevel
    /// true adds current_level "4" and mission_level "Yes".
    /// </summary>
    public override IDictionary<string, string> flurryParams() =>
      base.flurryParams()
      .addAnd("current_world", raceEventData.world)
      .addAnd("current_level", raceEventData.level.ToString())
      .addAnd("mission_level", raceEventData.isMissionLevel? "Yes" : "No")
      .addAnd("current_vehicle", raceEventData.currentVehicle);
  }


    
    public abstract class AE_RaceMissionEvent: AE_RaceEvent {
    readonly MissionData missionData;

    protected AE_RaceMissionEvent(RaceEventData raceEventData, MissionData missionData) : base(raceEventData) {
      this.missionData = missionData;
    }

    /// <summary>
    /// Appends the mission keys after every race key. The optional mission type is converted with
    /// map and its ToString before it reaches addOptAnd.
    /// </summary>
    public override IDictionary<string, string> flurryParams() =>
      base.flurryParams()
      .addAnd("mission_complete", missionData.complete? "Yes" : "No")
      .addOptAnd("mission_type", missionData.type.map(missionType => missionType.ToString()))
      .addOptAnd("mission_name", missionData.description);
  }

    public class AE_VootTV: IBeltarixTDEvent {
    public IDictionary<string, string> beltarixParams { get; }

    public enum Action {
      IconVisible,
      Tap,
      StartLoading,
      FinishLoading,
      FailLoading,
      Close
    }

    /// <summary>
    /// Turns each action into a lowercase snake_case label. A value outside the switch, such as an
    /// integer cast to Action, logs an ArgumentException and returns "N/A" instead of throwing, so
    /// the event is still built.
    /// </summary>
    string actionToStr(Action act) {
      switch (act) {
        case Action.IconVisible: return "icon_visible";
        case Action.Tap: return "tap";
        case Action.StartLoading: return "start_loading";
        case Action.FinishLoading: return "finish_loading";
        case Action.FailLoading: return "fail_loading";
        case Action.Close: return "close";
      }
      Log.d.error(new ArgumentException(act.ToString(), "act"));
      return "N/A";
    }

    public string eventName { get; } = "Voot_TV";

    /// <summary>
    /// The chosen action is stored under the "Action" key after the date and lifetime parameters.
    /// </summary>
    public AE_VootTV(Action action) {
      beltarixParams =
        AE_DrasatorEvent.createParams()
        .addCurrentDateTime().addLifeTimeData()
        .addAnd("Action", actionToStr(action));
    }
  }
}
