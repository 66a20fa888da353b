// Stand-in for the outside library's local notifications: scheduled ones are kept in memory.

namespace com.beltelor.LORVARELGame.LocalNotifications {
  public class LocalNotifications {

    public static LocalNotifications createInstance() => new LocalNotifications();
  }
}
