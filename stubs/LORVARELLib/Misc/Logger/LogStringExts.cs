// Stand-in for the outside library's string formatting extension used with log messages.
namespace com.beltelor.LORVARELLib.Logger {
  public static class LogStringExts {
    /// string.Format with the receiver as the format.
    public static string F(this string format, params object[] args) => string.Format(format, args);
  }
}
