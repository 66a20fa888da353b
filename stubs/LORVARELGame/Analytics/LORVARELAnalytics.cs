// Stand-in for the outside library's analytics front: hands each event to the Flurry, TD, Firebase and GA stand-ins.
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELGame.Services;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Analytics {
  public class LORVARELAnalytics {
    public readonly AnalyticsServiceStandIn<string> flurry = new AnalyticsServiceStandIn<string>("Flurry");
    public readonly AnalyticsServiceStandIn<string> beltarix = new AnalyticsServiceStandIn<string>("TD");
    public readonly AnalyticsServiceStandIn<OneOf<string, long, double>> firebase =
      new AnalyticsServiceStandIn<OneOf<string, long, double>>("Firebase");
    /// GA hits: the category is recorded as the name, the action under "action".
    public readonly AnalyticsServiceStandIn<string> ga = new AnalyticsServiceStandIn<string>("GA");

    public void report(IAnalyticsEvent e) {
      if (e is IFlurryEvent f) flurry.record(f.eventName, f.flurryParams());
      if (e is IFlurryEvents fs) foreach (var fe in fs.flurryEvents) flurry.record(fe.eventName, fe.flurryParams());
      if (e is IBeltarixTDEvent b) beltarix.record(b.eventName, b.beltarixParams);
      if (e is IBeltarixTDEvents bs) foreach (var be in bs.beltarixTdEvents) beltarix.record(be.eventName, be.beltarixParams);
      if (e is IFirebaseEvent fb) firebase.record(fb.eventName, fb.firebaseParams());
      if (e is IConvertableToGA g) {
        var hit = g.toGA();
        ga.record(hit.category, new System.Collections.Generic.Dictionary<string, string> { ["action"] = hit.action });
      }
    }
  }
}
