// Stand-in for the outside library's local notifications: scheduled ones are kept in memory.
using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELGame.LocalNotifications {
  public class LocalNotifications {
    public readonly List<KeyValuePair<DateTime, string>> scheduled = new List<KeyValuePair<DateTime, string>>();

    public static LocalNotifications createInstance() => new LocalNotifications();

    public void schedule(DateTime at, string message) => scheduled.Add(new KeyValuePair<DateTime, string>(at, message));
    public void cancelAll() => scheduled.Clear();
  }
}
