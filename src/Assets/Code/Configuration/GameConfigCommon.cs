/*
 * Defines the shared game configuration value and the parsers that build it from a config tree.
 * The top-level parser reads each key and hands sub-trees to nested parsers for rate-us timing,
 * general settings, init counts, analytics and the offerwall price flag. General settings in turn
 * parse screen names and per-screen offerwall options, whose banned ad networks map to ban modes.
 * ABTestCapability_ recognises the capability names that analytics parsing checks.
 */
using System.Linq;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Functional;
using Assets.Code.Screens.enums;
using System.Collections.Immutable;

namespace Assets.Code.Configuration {
  public struct GameConfigCommon {
    /// <summary>
    /// Wraps a single parsed flag, and equality and the hash code depend only on that field, so two
    /// instances compare equal exactly when their flags do.
    /// </summary>
    public struct GreedyGameConfig {
      public readonly OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner;

      public bool Equals(GreedyGameConfig other) {
        return moreExpensiveThanBanner == other.moreExpensiveThanBanner;
      }

      public override bool Equals(object obj) {
        if (obj == null) return false;
        return obj is GreedyGameConfig && Equals((GreedyGameConfig)obj);
      }

      public override int GetHashCode() {
        return moreExpensiveThanBanner.GetHashCode();
      }

      public GreedyGameConfig(OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner) {
        this.moreExpensiveThanBanner = moreExpensiveThanBanner;
      }
    }

    public const int version = 1;
    public readonly RateUsData rateUs;
    public readonly GeneralGameSettings general;
    public readonly InitGameSettings init;
    public readonly bool nativeAdsEnabled;
    public readonly GreedyGameConfig greedyGameConfig;
    public readonly int targetFPS;
    public readonly AnalyticsData analytics;

    public GameConfigCommon(
      RateUsData rateUs, GeneralGameSettings general, InitGameSettings init, bool nativeAdsEnabled, GreedyGameConfig greedyGameConfig, int targetFPS,
      AnalyticsData analytics
    ) {
      this.rateUs = rateUs;
      this.general = general;
      this.init = init;
      this.nativeAdsEnabled = nativeAdsEnabled;
      this.greedyGameConfig = greedyGameConfig;
      this.targetFPS = targetFPS;
      this.analytics = analytics;
    }

    public override string ToString() {
      return nameof(GameConfigCommon) +
       $"[{nameof(rateUs)}: {rateUs}, " +
       $"{nameof(general)}: {general}, " +
       $"{nameof(init)}: {init}, " +
       $"{nameof(nativeAdsEnabled)}: {nativeAdsEnabled}, " +
       $"{nameof(greedyGameConfig)}: {greedyGameConfig}, " +
       $"{nameof(targetFPS)}: {targetFPS}, " +
       $"{nameof(analytics)}: {analytics}" +
       "]";
    }

    /// <summary>
    /// Turns a config string into a screen value through parseScreensEnum. It parses the banner
    /// screen list elements and the keys of the offerwall screen map.
    /// </summary>
    public static readonly Config.Parser<ScreensEnum> screensParser = Config.stringParser.flatMap(
      (path, s) => s.parseScreensEnum()
    );

    /// <summary>
    /// Reads delay-time as a float number of seconds, so 2.5 becomes a 2.5-second Duration.
    /// </summary>
    public static readonly Config.Parser<RateUsData> rateUsParser = Config.configParser.flatMapTry((path, cfg) => {
      return new RateUsData(Duration.fromSeconds(cfg.getFloat("delay-time")));
    });

    public static readonly Config.Parser<AnalyticsData> analyticsParser = Config.configParser.flatMapTry((path, cfg) => {
      return new AnalyticsData(
        cfg.getString("experiment-name").nonEmptyOpt().filter(_ => {
          var requiredAbTestCapabilities = cfg.getList("required-ab-test-capabilities", Config.stringParser);
          // All stops at the first unknown entry, so only that entry is logged.
          return requiredAbTestCapabilities.All(s => {
              var ret = ABTestCapability_.parse(s);
              if (ret.isNone && Log.d.isDebug()) Log.d.debug($"Unknown A/B test capability: '{s}', skipping.");
              return ret.isSome;
            }
          );
        })
      );
    });

    public static readonly Config.Parser<InitGameSettings> initGameSettingsParser = Config.configParser.flatMapTry((path, cfg) => {
      return new InitGameSettings(
        cfg.getUInt("lorvarel-config-at-nth-level-load"),
        cfg.getUInt("lorvarel-ads-at-nth-level-load")
      );
    });

    /// <summary>
    /// Static fields initialise in textual order, so generalGameSettingsParser and the parsers
    /// below it are still null when this field is set. This works only because they are read inside
    /// lambdas at parse time, and moving such a reference out of a lambda would capture null.
    /// </summary>
    public static readonly Config.Parser<GameConfigCommon> parser = Config.configParser.flatMapTry((path, cfg) => {
    return new GameConfigCommon(
      cfg.get("rate-us", rateUsParser),
      cfg.get("general-settings", generalGameSettingsParser),
      cfg.get("init", initGameSettingsParser),
      cfg.getBool("native-ads-enabled"),
      new GreedyGameConfig(
        cfg.get("greedy-game-offerwall-more-expensive-than-banner", OfferwallMoreExpensiveThanBanner.parser)
      ),
      cfg.getInt("target-fps"),
      cfg.get("analytics", analyticsParser)
    );
    });

    public static readonly Config.Parser<GeneralGameSettings> generalGameSettingsParser = Config.configParser.flatMapTry((path, cfg) => new GeneralGameSettings(
      cfg.getBool("always-refresh-banner"),
      cfg.getList("show-banner-screens", screensParser).ToImmutableArray(),
      cfg.getDict("show-offerwall-screens", screensParser, showOfferwallScreenParser),
      cfg.getBool("start-screen.more-games-enabled"),
      cfg.getBool("start-screen.rate-us-enabled")
    ));

    public static readonly Config.Parser<ShowOfferwallScreenOpts> showOfferwallScreenParser = Config.configParser.flatMapTry((path, cfg) => {
      return new ShowOfferwallScreenOpts(
        bannedAdNetworks: cfg.getDict("banned-ad-networks", AdNetwork_.cfgParser, banModeParser)
      );
    });
    /// <summary>
    /// Accepts only the three exact lowercase strings, and any other text, including a change of
    /// case, yields None.
    /// </summary>
    public static readonly Config.Parser<ShowOfferwallScreenOpts.BanMode> banModeParser = Config.stringParser.flatMap(
      (path, s) => {
        if (s == "game-handled") return ShowOfferwallScreenOpts.BanMode.GameHandled.some();
        if (s == "sdk-handled") return ShowOfferwallScreenOpts.BanMode.SDKHandled.some();
        if (s == "both") return ShowOfferwallScreenOpts.BanMode.Both.some();
        return Option<ShowOfferwallScreenOpts.BanMode>.None;
      }
    );
  }

  public static class ABTestCapability_ {
    /// <summary>
    /// Matches exact capability names, and unrecognised names yield None, which analyticsParser
    /// treats as a reason to drop the experiment name.
    /// </summary>
    public static Option<ABTestCapability> parse(string s) {
      switch (s) {
        case "fps": return ABTestCapability.FPS.some();
        case "new-car-unlock-mode": return ABTestCapability.NewCarUnlockMode.some();
        default: return Option<ABTestCapability>.None;
      }}
  }
}
