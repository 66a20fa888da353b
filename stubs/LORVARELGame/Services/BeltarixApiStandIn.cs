// Stand-in for the TD ads/offerwall service: availability set by the caller, show requests recorded.
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.Services {
  public class BeltarixApiStandIn : IBeltarixApi {
    public readonly IRxRef<bool> video = RxRef.a(false);
    public bool offerwallAvailable;
    public int showOfferWallRequests;
    readonly Subject<OfferwallResult> results = new Subject<OfferwallResult>();

    public IRxVal<bool> videoAvailable => video;
    public IObservable<OfferwallResult> onOfferwallResult => results;
    public bool isOfferwallAvailable() => offerwallAvailable;
    public void showOfferWall() => showOfferWallRequests++;

    public void offerCompleted(int coins) => results.push(new OfferwallResult(new OfferwallCoins(coins)));
    public void offerFailed(string error) => results.push(new OfferwallResult(error));
  }
}
