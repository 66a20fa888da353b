// Stand-in for the outside library's TD ("beltarix") events and its ads/offerwall API.
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.beltarix {
  public interface IBeltarixTDEvent : INamedAnalyticsEvent {
    IDictionary<string, string> beltarixParams { get; }
  }

  public interface IBeltarixTDEvents : IAnalyticsEvent {
    ImmutableList<IBeltarixTDEvent> beltarixTdEvents { get; }
  }

  public class BeltarixTDEvent : IBeltarixTDEvent {
    public string eventName { get; }
    public IDictionary<string, string> beltarixParams { get; }

    public BeltarixTDEvent(string eventName, IDictionary<string, string> beltarixParams) {
      this.eventName = eventName;
      this.beltarixParams = beltarixParams;
    }
  }

  public struct OfferwallCoins {
    public readonly int amount;
    public OfferwallCoins(int amount) { this.amount = amount; }
  }

  /// Left: the error text; right: the coins the offer paid.
  public struct OfferwallResult {
    public readonly Either<string, OfferwallCoins> value;
    public OfferwallResult(Either<string, OfferwallCoins> value) { this.value = value; }
  }

  public interface IBeltarixApi {
    IRxVal<bool> videoAvailable { get; }
    IObservable<OfferwallResult> onOfferwallResult { get; }
    bool isOfferwallAvailable();
    void showOfferWall();
  }
}
