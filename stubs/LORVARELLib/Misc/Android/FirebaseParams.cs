// Stand-in for the outside library's Firebase analytics binding helpers: event parameter values.
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics {
  public static class FirebaseParamExts {
    public static OneOf<string, long, double> firebaseParam(this string s) => new OneOf<string, long, double>(s);
  }
}
