// Stand-in for the outside library's ad networks, offerwall descriptions and config names.
using System;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public enum AdNetwork { Beltarix, Fyber, GreedyGame }

  public static class AdNetwork_ {
    /// Config names are the enum names in any letter case, e.g. "fyber".
    public static readonly Config.Parser<AdNetwork> cfgParser = Config.stringParser.flatMap(
      (path, s) => Enum.TryParse(s, true, out AdNetwork n) ? n.some() : Option<AdNetwork>.None
    );
  }

  /// The game shows the offerwall itself.
  public class GameHandledOfferwallFns {
  }

  /// The network's SDK shows the offerwall; the game only allows or forbids it.
  public class SdkHandledOfferwallFns {
  }

  public class LorvarelOfferwall {
    public readonly AdNetwork network;
    public readonly Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns;
    public LorvarelOfferwall(AdNetwork network, Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns) {
      this.network = network;
      this.fns = fns;
    }
  }

  /// Where the offerwall button may be placed on screen.
  [Serializable]
  public class OfferwallButtonPositions {
  }
}
