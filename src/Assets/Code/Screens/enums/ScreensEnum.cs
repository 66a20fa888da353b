/*
 * One value per screen, from Start (0) to Currency (13), in declaration order.
 */
namespace Assets.Code.Screens.enums {
  public enum ScreensEnum {
    Start,
    CarSelect,
    LevelSelect,
    WorldSelect,
    WorldUnlock,
    CarUnlock,
    NoAds,
    Play,
    LevelFinished,
    Loading,
    ParentalGate,
    Settings,
    Lottery,
    Currency,
  }
}
