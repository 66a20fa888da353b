// Stand-in for the outside library's billing interfaces: support check, item states, purchases.
using System;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.tlpiab {
  public interface IAPStateProvider {
    IAPState getState(IAP iap);
  }

  public interface ITLPSupportedIAB : IAPStateProvider {
    IAP.Store store { get; }
    /// Completes with the purchase, or none when it was not paid.
    Future<Option<LORVARELPurchase>> purchase(IAP iap);
    void restorePurchases();
  }

  public interface ITLPIAB : IAPStateProvider {
    /// Completes with the working billing, or none when billing is not supported.
    Future<Option<ITLPSupportedIAB>> billingSupported { get; }
  }

  public static class TLPIAB {
    public class IOSInitData {
      public static readonly IOSInitData instance = new IOSInitData();
    }

    public class AndroidInitData {
      public readonly string googlePlayPublicKey;
      public AndroidInitData(string googlePlayPublicKey) { this.googlePlayPublicKey = googlePlayPublicKey; }
    }

    /// One of the two is set.
    public class InitData {
      public readonly IOSInitData ios;
      public readonly AndroidInitData android;
      public InitData(IOSInitData ios) { this.ios = ios; }
      public InitData(AndroidInitData android) { this.android = android; }
    }
  }

  public struct StorePrice {
    public readonly string displayPrice;
    public StorePrice(string displayPrice) { this.displayPrice = displayPrice; }
  }

  public class LORVARELPurchase {
    public readonly IAP iap;
    readonly Fn<Future<Option<string>>> _consume;
    public LORVARELPurchase(IAP iap, Fn<Future<Option<string>>> consume) {
      this.iap = iap;
      _consume = consume;
    }
    /// Completes with the error, or none when consumed.
    public Future<Option<string>> consume() => _consume();
    public override string ToString() => $"LORVARELPurchase[{iap.uniqueId}]";
  }

  public class IAPState {
    public readonly IAP iap;
    public readonly IRxRef<Option<LORVARELPurchase>> purchased = RxRef.a(F.none<LORVARELPurchase>());
    public readonly Future<StorePrice> storePrice;
    public IRxVal<Option<LORVARELPurchase>> isPurchased => purchased;

    public IAPState(IAP iap, Future<StorePrice> storePrice) {
      this.iap = iap;
      this.storePrice = storePrice;
    }
  }

  public static class IAPStateExts {
    public static IRxVal<bool> isPurchasedBool(this IAPState state) => state.isPurchased.map(p => p.isSome);
  }
}
