// Stand-in for the outside library's analytics event interfaces, simple Flurry events and Firebase event params.
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Analytics {
  public interface IAnalyticsEvent {}

  public interface INamedAnalyticsEvent : IAnalyticsEvent {
    string eventName { get; }
  }

  public interface IFlurryEvent : INamedAnalyticsEvent {
    IDictionary<string, string> flurryParams();
  }

  public interface IFlurryEvents : IAnalyticsEvent {
    ImmutableList<IFlurryEvent> flurryEvents { get; }
  }

  public interface IFirebaseEvent : INamedAnalyticsEvent {
    IDictionary<string, OneOf<string, long, double>> firebaseParams();
  }

  public interface IConvertableToGA : IAnalyticsEvent {
    GAEvent toGA();
  }

  public interface IConvertableToGAEvent : IConvertableToGA {}

  public class FlurryEvent : IFlurryEvent {
    public string eventName { get; }
    readonly IDictionary<string, string> parameters;

    public FlurryEvent(string eventName, IDictionary<string, string> parameters) {
      this.eventName = eventName;
      this.parameters = parameters;
    }

    public IDictionary<string, string> flurryParams() => parameters;
    public static IDictionary<string, string> createEmptyParams() => new Dictionary<string, string>();
  }

  public static class FirebaseEvent {
    public static IDictionary<string, OneOf<string, long, double>> createEmptyParams() =>
      new Dictionary<string, OneOf<string, long, double>>();
  }
}
