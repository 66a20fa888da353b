// Stand-in for the outside library's in-app purchase item description.
using System;

namespace com.beltelor.LORVARELGame.Purchases {
  [Serializable]
  public class IAP {
    /// Standard items are consumable; the others stay owned once bought.
    public enum Type { Standard, NonConsumable }
    public enum StoreKind { GooglePlay, AppStore }

    public struct Price {
      public readonly int cents;
      public Price(int cents) { this.cents = cents; }
    }

    [Serializable]
    public class Listing {
      public string title;
    }

    public class Store {
      public readonly StoreKind storeKind;
      public readonly string googlePlayPublicKey;
      public Store(StoreKind storeKind, string googlePlayPublicKey) {
        this.storeKind = storeKind;
        this.googlePlayPublicKey = googlePlayPublicKey;
      }
    }

    public string uniqueId;
    public Type type;
    public Listing defaultLanguageListing = new Listing();
    public int googlePlayCents, appStoreCents;

    public IAP() {}

    public IAP(string uniqueId, Type type, string title, int cents) {
      this.uniqueId = uniqueId;
      this.type = type;
      defaultLanguageListing.title = title;
      googlePlayCents = appStoreCents = cents;
    }

    public Price price(StoreKind kind) => new Price(kind == StoreKind.AppStore ? appStoreCents : googlePlayCents);
  }
}
