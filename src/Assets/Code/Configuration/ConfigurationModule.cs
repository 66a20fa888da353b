/*
 * Holds configuration values for showing banners and offerwalls, plus unlock settings in a
 * separate struct. ShowOfferwallScreenOpts maps ad networks to a ban mode. Its shouldShowOfferwall
 * looks up an offerwall's network and asks BanModeExts.matches whether that mode bans the way the
 * offerwall is handled, where Left means game-handled and Right means SDK-handled.
 * GeneralGameSettings keeps offerwall options per screen together with banner screens and
 * start-screen flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using Assets.Code.Screens.enums;
using System.Collections.Immutable;

namespace Assets.Code.Configuration {
    public struct ShowOfferwallScreenOpts : IEquatable<ShowOfferwallScreenOpts> {
      public enum BanMode {
        GameHandled, SDKHandled, Both
      }

      public readonly Dictionary<AdNetwork, BanMode> bannedAdNetworks;

      public ShowOfferwallScreenOpts(Dictionary<AdNetwork, BanMode> bannedAdNetworks) {
        this.bannedAdNetworks = bannedAdNetworks;
      }

      /// <summary>
      /// Compares the two dictionaries' entries pair by pair, in enumeration order, with
      /// SequenceEqual.
      /// </summary>
      public bool Equals(ShowOfferwallScreenOpts other) => bannedAdNetworks.SequenceEqual(other.bannedAdNetworks);
      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is ShowOfferwallScreenOpts && Equals((ShowOfferwallScreenOpts) obj);
      }
      public override int GetHashCode() => (bannedAdNetworks != null ? bannedAdNetworks.GetHashCode() : 0) * 397;
      public static bool operator ==(ShowOfferwallScreenOpts left, ShowOfferwallScreenOpts right) => left.Equals(right);
      public static bool operator !=(ShowOfferwallScreenOpts left, ShowOfferwallScreenOpts right) => !left.Equals(right);

      public override string ToString() =>
        $"{nameof(ShowOfferwallScreenOpts)}[" +
        $"{nameof(bannedAdNetworks)}: {bannedAdNetworks.mkStringEnum(", ")}" +
        "]";

      /// <summary>
      /// Shows the offerwall when its network has no entry, or when the entry's mode does not match
      /// how the offerwall is handled. For example, a network banned as GameHandled still shows an
      /// SDK-handled (Right) offerwall.
      /// </summary>
      public bool shouldShowOfferwall(LorvarelOfferwall ow) {
        var banModeO = bannedAdNetworks.get(ow.network);
        return banModeO.isNone || !banModeO.get.matches(ow.fns);

      }
    }

    public static class BanModeExts {
      /// <summary>
      /// Both bans either kind of offerwall, GameHandled bans only Left values, and SDKHandled bans
      /// only Right values.
      /// </summary>
      public static bool matches(
        this ShowOfferwallScreenOpts.BanMode mode,
        Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> e
      ) => mode == ShowOfferwallScreenOpts.BanMode.Both
        || mode == ShowOfferwallScreenOpts.BanMode.GameHandled && e.isLeft
        || mode == ShowOfferwallScreenOpts.BanMode.SDKHandled && e.isRight;
    }

    public struct GeneralGameSettings {
      public readonly bool alwaysRefreshBanner;
      public readonly bool startScreenMoreGamesEnabled, startScreenRateUsEnabled;
      public readonly ImmutableArray<ScreensEnum> showBannerScreens;
      /// <summary>
      /// Offerwall options keyed by screen; each screen's ban rules live in its
      /// ShowOfferwallScreenOpts.
      /// </summary>
      public readonly Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens;

      public GeneralGameSettings(
        bool alwaysRefreshBanner,
        ImmutableArray<ScreensEnum> showBannerScreens,
        Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens,
        bool startScreenMoreGamesEnabled, bool startScreenRateUsEnabled
      ) {
        this.alwaysRefreshBanner = alwaysRefreshBanner;
        this.showBannerScreens = showBannerScreens;
        this.showOfferwallScreens = showOfferwallScreens;
        this.startScreenMoreGamesEnabled = startScreenMoreGamesEnabled;
        this.startScreenRateUsEnabled = startScreenRateUsEnabled;
      }

      /// <summary>
      /// Text for logging; the separator after the last field is kept before the closing bracket.
      /// </summary>
      public override string ToString() =>
        $"{nameof(GeneralGameSettings)}[" +
        $"{nameof(alwaysRefreshBanner)}: {alwaysRefreshBanner}, " +
        $"{nameof(showBannerScreens)}: {showBannerScreens.mkStringEnum(", ")}, " +
        $"{nameof(showOfferwallScreens)}: {showOfferwallScreens.mkStringEnum(", ")}, " +
        $"{nameof(startScreenMoreGamesEnabled)}: {startScreenMoreGamesEnabled}, " +
        $"{nameof(startScreenRateUsEnabled)}: {startScreenRateUsEnabled}, " +
        "]";
    }

    public struct GeneralGameSettingsKids {
      public readonly float worldUnlockDuration;
      public readonly bool dayUnlocks;
      public GeneralGameSettingsKids(
        float worldUnlockDuration,
        bool dayUnlocks
      ) {
        this.worldUnlockDuration = worldUnlockDuration;
        this.dayUnlocks = dayUnlocks;
      }
      public override string ToString() =>
        $"{nameof(GeneralGameSettingsKids)}[" +
        $"{nameof(worldUnlockDuration)}: {worldUnlockDuration}, " +
        $"{nameof(dayUnlocks)}: {dayUnlocks}, " +
        "]";
    }
}
