/*
 * Builds the string parameters for this game's Flurry events. Every dictionary starts as a fresh
 * copy of the app version entry. The extension methods chain on it to append values read from
 * DrasatorPrefs.instance: race, day and session counters, dates, lifetime data, or the highest
 * world and level. A subclass that keeps the default flurryParams sends the version plus the three
 * counters. A subclass that overrides it usually starts from createParams, which gives the version
 * only, and adds its own keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A Flurry event of this game. Its params start from the minimal ones and the race-day-session
  /// counters unless a subclass says otherwise.
  /// </summary>
  public abstract class AE_DrasatorEvent : IFlurryEvent {
    public abstract string eventName { get; }
    public virtual IDictionary<string, string> flurryParams() => createFlurryParams();

    /// <summary>
    /// Shared by every event that sends only these, so it must never be changed.
    /// </summary>
    public static readonly IDictionary<string, string> minimalFlurryParams_doNotMutate =
      ImmutableDictionary<string, string>.Empty.Add("app_version", Application.version);

    public static IDictionary<string, string> createEmptyParams() => new Dictionary<string, string>();
    /// <summary>
    /// Copies the shared immutable entry into a new mutable Dictionary, so callers can add keys
    /// without touching minimalFlurryParams_doNotMutate.
    /// </summary>
    public static IDictionary<string, string> createParams() => new Dictionary<string, string>(minimalFlurryParams_doNotMutate);
    public static IDictionary<string, string> createFlurryParams() => createParams().addRaceDaySessionParams();

    public override string ToString() => $"{GetType().Name}[{eventName}]";
  }

  public static class AE_DrasatorEventExts {
    /// <summary>
    /// The values are the prefs counters as plain integer text, for example race_number "12".
    /// </summary>
    public static IDictionary<string, string> addRaceDaySessionParams(this IDictionary<string, string> p) {
      var prefs = DrasatorPrefs.instance;
      return p
        .addAnd("race_number", prefs.racesSinceInstallation.ToString())
        .addAnd("day_number", prefs.dayNumber.ToString())
        .addAnd("session_number", prefs.sessionsSinceInstallation.ToString());
    }

    public static IDictionary<string, string> addDate(this IDictionary<string, string> p, DateTime date) =>
      p.addAnd("Date", date.ToString("yyyy-MM-dd"));

    public static IDictionary<string, string> addCurrentDateTime(this IDictionary<string, string> p) {
      // DateTime.Now is read once for both Date and Time, so the two values come from the same
      // instant and cannot fall on either side of midnight.
      var now = DateTime.Now;
      return p.addDate(now).addAnd("Time", now.ToString("HH:mm:ss"));
    }

    public static IDictionary<string, string> addLifeTimeData(this IDictionary<string, string> p) {
      var prefs = DrasatorPrefs.instance;
      return p
        .addRacesSinceInstallation()
        .addAnd("Sessions_Since_Installation", prefs.sessionsSinceInstallation.ToString())
        .addAnd("Days_Since_Installation", (prefs.dayNumber - 1).ToString())
        .addAnd("Paying_User", prefs.isPayingUser ? "Yes" : "No");
    }

    public static IDictionary<string, string> addRacesSinceInstallation(this IDictionary<string, string> p) =>
      p.addAnd("Races_Since_Installation", DrasatorPrefs.instance.racesSinceInstallation.ToString());

    public static IDictionary<string, string> addHighestWorldLevelUnlocked(
      this IDictionary<string, string> p, HighestWorldLevelUnlocked highest
    ) => p
      .addAnd("Highest_World_Unlocked", highest.value.worldNr.ToString())
      .addAnd("Highest_Level_Unlocked", highest.value.levelNr.ToString());
  }
}
