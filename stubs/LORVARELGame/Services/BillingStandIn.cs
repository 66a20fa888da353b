// Stand-in for the billing store: every purchase is unpaid unless the caller marks the item paid.
using System.Collections.Generic;
using System.Globalization;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Services {
  public class BillingStandIn : ITLPIAB, ITLPSupportedIAB {
    readonly Dictionary<string, IAPState> states = new Dictionary<string, IAPState>();
    readonly HashSet<string> paid = new HashSet<string>();
    public int restoreRequests;

    public IAP.Store store { get; }
    public Future<Option<ITLPSupportedIAB>> billingSupported { get; }

    public BillingStandIn(TLPIAB.InitData initData, bool supported = true) {
      store = initData.ios != null
        ? new IAP.Store(IAP.StoreKind.AppStore, null)
        : new IAP.Store(IAP.StoreKind.GooglePlay, initData.android.googlePlayPublicKey);
      billingSupported = Future.successful(supported ? F.some<ITLPSupportedIAB>(this) : F.none<ITLPSupportedIAB>());
    }

    /// Pays for the item: its next purchase succeeds. A consumed (Standard) item needs paying again.
    public void markPaid(IAP iap) => paid.Add(iap.uniqueId);

    public IAPState getState(IAP iap) {
      if (!states.TryGetValue(iap.uniqueId, out var state)) {
        var cents = iap.price(store.storeKind).cents;
        state = new IAPState(iap, Future.successful(
          new StorePrice((cents / 100m).ToString("C", CultureInfo.GetCultureInfo("en-US")))));
        states[iap.uniqueId] = state;
      }
      return state;
    }

    public Future<Option<LORVARELPurchase>> purchase(IAP iap) {
      if (!paid.Contains(iap.uniqueId)) return Future.successful(F.none<LORVARELPurchase>());
      var p = new LORVARELPurchase(iap, () => consume(iap));
      report(iap, p.some());
      return Future.successful(p.some());
    }

    /// As a store does, the owned state reaches the listener after the purchase is answered: on the next frame.
    void report(IAP iap, Option<LORVARELPurchase> owned) => ASync.NextFrame(() => getState(iap).purchased.value = owned);

    Future<Option<string>> consume(IAP iap) {
      paid.Remove(iap.uniqueId);
      report(iap, F.none<LORVARELPurchase>());
      return Future.successful(F.none<string>());
    }

    /// Owned items (paid, not Standard) show as purchased again.
    public void restorePurchases() {
      restoreRequests++;
      foreach (var state in states.Values)
        if (state.iap.type != IAP.Type.Standard && paid.Contains(state.iap.uniqueId))
          state.purchased.value = new LORVARELPurchase(state.iap, () => consume(state.iap)).some();
    }
  }
}
