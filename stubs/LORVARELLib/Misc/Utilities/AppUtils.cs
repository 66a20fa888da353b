// Stand-in for the outside library's application helpers: the platform the app was built for.
using UnityEngine;

namespace com.beltelor.LORVARELLib.Utilities {
  public enum AppTargetPlatform : byte { ANDROID, IOS, STANDALONE, OTHER }

  public static class AppUtils {
    public static AppTargetPlatform targetPlatform { get {
      switch (Application.platform) {
        case RuntimePlatform.Android: return AppTargetPlatform.ANDROID;
        case RuntimePlatform.IPhonePlayer: return AppTargetPlatform.IOS;
        case RuntimePlatform.WindowsPlayer: case RuntimePlatform.OSXPlayer: case RuntimePlatform.LinuxPlayer: return AppTargetPlatform.STANDALONE;
        default: return AppTargetPlatform.OTHER;
      }
    } }
  }
}
