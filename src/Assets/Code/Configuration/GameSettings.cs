using System;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  /// <summary>
  /// How long to wait before asking the player to rate the game.
  /// </summary>
  public struct RateUsData {
    public readonly Duration delay;
    public RateUsData(Duration delay) { this.delay = delay; }
    public override string ToString() => $"{nameof(RateUsData)}[{nameof(delay)}: {delay}]";
  }

  /// <summary>
  /// On which level load (counted from 1) the remote config and the ads are fetched.
  /// </summary>
  public struct InitGameSettings {
    public readonly uint lorvarelConfigAtNthLevelLoad, lorvarelAdsAtNthLevelLoad;

    public InitGameSettings(uint lorvarelConfigAtNthLevelLoad, uint lorvarelAdsAtNthLevelLoad) {
      this.lorvarelConfigAtNthLevelLoad = lorvarelConfigAtNthLevelLoad;
      this.lorvarelAdsAtNthLevelLoad = lorvarelAdsAtNthLevelLoad;
    }

    public override string ToString() =>
      $"{nameof(InitGameSettings)}[{nameof(lorvarelConfigAtNthLevelLoad)}: {lorvarelConfigAtNthLevelLoad}, " +
      $"{nameof(lorvarelAdsAtNthLevelLoad)}: {lorvarelAdsAtNthLevelLoad}]";
  }

  /// <summary>
  /// The A/B experiment this player is in, when there is one the game can run.
  /// </summary>
  public struct AnalyticsData {
    public readonly Option<string> experimentName;
    public AnalyticsData(Option<string> experimentName) { this.experimentName = experimentName; }
    public override string ToString() => $"{nameof(AnalyticsData)}[{nameof(experimentName)}: {experimentName}]";
  }

  /// <summary>
  /// Whether a GreedyGame offerwall pays more than a banner, read from a config boolean.
  /// </summary>
  public struct OfferwallMoreExpensiveThanBanner : IEquatable<OfferwallMoreExpensiveThanBanner> {
    public readonly bool value;
    public OfferwallMoreExpensiveThanBanner(bool value) { this.value = value; }

    public static readonly Config.Parser<OfferwallMoreExpensiveThanBanner> parser =
      Config.boolParser.map(b => new OfferwallMoreExpensiveThanBanner(b));

    public bool Equals(OfferwallMoreExpensiveThanBanner other) => value == other.value;
    public override bool Equals(object obj) => obj is OfferwallMoreExpensiveThanBanner o && Equals(o);
    public override int GetHashCode() => value.GetHashCode();
    public static bool operator ==(OfferwallMoreExpensiveThanBanner a, OfferwallMoreExpensiveThanBanner b) => a.Equals(b);
    public static bool operator !=(OfferwallMoreExpensiveThanBanner a, OfferwallMoreExpensiveThanBanner b) => !a.Equals(b);
    public override string ToString() => $"{nameof(OfferwallMoreExpensiveThanBanner)}({value})";
  }
}
