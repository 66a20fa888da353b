using UnityEngine;

namespace Assets.Code {
  public static class NetworkReachabilityExts {
    /// <summary>
    /// The user type analytics reports: "Offline" without internet, else "Online".
    /// </summary>
    public static string asUserType(this NetworkReachability r) =>
      r == NetworkReachability.NotReachable ? "Offline" : "Online";
  }
}
