// Stand-in for the outside library's ads front: banner and rewarded video, availability set by the caller.
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public enum OperationMode { ON, OFF }

  public class LORVARELAds {
    /// OFF stops every ad: the banner is hidden and no ad is shown.
    public readonly IRxRef<OperationMode> mode = RxRef.a(OperationMode.ON);
    readonly IRxRef<Option<AdNetwork>> _bannerShowing = RxRef.a(F.none<AdNetwork>());
    public readonly IRxRef<bool> rewardedAvailable = RxRef.a(false);

    public IRxVal<Option<AdNetwork>> bannerShowing => _bannerShowing;
    public IRxVal<bool> rewardedAdAvailable => rewardedAvailable;

    public LORVARELAds() {
      mode.subscribe(NeverDisposeDisposableTracker.instance, m => {
        if (m == OperationMode.OFF) _bannerShowing.value = F.none<AdNetwork>();
      });
    }

    public void showBanner(AdNetwork network) {
      if (mode.value == OperationMode.ON) _bannerShowing.value = network.some();
    }

    public void hideBanner() {
      _bannerShowing.value = F.none<AdNetwork>();
    }
  }
}
