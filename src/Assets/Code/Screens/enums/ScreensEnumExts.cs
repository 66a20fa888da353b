using System;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Screens.enums {
  public static class ScreensEnumExts {
    /// <summary>
    /// The screen of that exact name, e.g. "WorldSelect"; None for any other string.
    /// </summary>
    public static Option<ScreensEnum> parseScreensEnum(this string s) =>
      Enum.IsDefined(typeof(ScreensEnum), s) ? F.some((ScreensEnum) Enum.Parse(typeof(ScreensEnum), s)) : F.none<ScreensEnum>();
  }
}
