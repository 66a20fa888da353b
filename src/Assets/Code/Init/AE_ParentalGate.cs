/*
 * Records the result of a parental gate check as a single analytics event, output three ways: a GA
 * event labelled Success or Failed, and Firebase and Flurry parameter maps that each store the
 * flag under the key "passed".
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  // parental_gate
  public class AE_ParentalGate :
    IConvertableToGAEvent, IConvertableToGA, INamedAnalyticsEvent,
    IAnalyticsEvent, IFirebaseEvent, IFlurryEvent {
    public readonly bool passed;

    public string eventName { get { return "parental_gate"; } }
    
    public AE_ParentalGate(bool passed) { this.passed = passed; }

    public GAEvent toGA() {
      return new GAEvent(
        eventName,
        passed ? "Success" : "Failed"
      );
    }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      // bool.ToString gives "True" or "False", so the Firebase and Flurry values differ in wording
      // from the GA label.
      return FirebaseEvent.createEmptyParams()
      .addAnd("passed", passed.ToString().firebaseParam());
    }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams()
      .addAnd("passed", passed.ToString());
    }
  }
}
