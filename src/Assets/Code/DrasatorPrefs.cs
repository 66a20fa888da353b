using System;
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code {
  /// <summary>
  /// Player counters and flags kept in prefs. Making the instance counts one session.
  /// </summary>
  public class DrasatorPrefs {
    public static readonly DrasatorPrefs instance = new DrasatorPrefs();

    readonly PrefVal<int> races = PrefVal.player.integer("races_since_installation", 0);
    readonly PrefVal<int> _sessions = PrefVal.player.integer("sessions_since_installation", 0);
    readonly PrefVal<DateTime> installDate = PrefVal.player.dateTime("installation_date", DateTime.MinValue);
    readonly PrefVal<bool> payingUser = PrefVal.player.boolean("paying_user", false);
    readonly PrefVal<bool> homeExited = PrefVal.player.boolean("first_home_exited", false);
    /// <summary>
    /// How many entries of the mission funnel were used up.
    /// </summary>
    public readonly PrefVal<int> missionFunnelMissonsCompleted = PrefVal.player.integer("mission_funnel_completed", 0);

    public DrasatorPrefs() {
      if (installDate.value == DateTime.MinValue) installDate.value = DateTime.Now;
      _sessions.value++;
    }

    public int racesSinceInstallation => races.value;
    public int sessionsSinceInstallation => _sessions.value;
    /// <summary>
    /// 1 on the day of installation.
    /// </summary>
    public int dayNumber => (DateTime.Now.Date - installDate.value.Date).Days + 1;
    public bool isPayingUser => payingUser.value;
    public bool isFirstHomeVisit => !homeExited.value;

    public void newRace() { races.value++; }
    public void userMadeAnIAP() { payingUser.value = true; }
    public void firstHomeExited() { homeExited.value = true; }
  }
}
