// Stand-in for the outside library's local notifications: the instance the game creates at start (nothing is scheduled).

namespace com.beltelor.LORVARELGame.LocalNotifications {
  public class LocalNotifications {

    public static LocalNotifications createInstance() => new LocalNotifications();
  }
}
