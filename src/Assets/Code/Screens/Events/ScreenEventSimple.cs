/*
 * Declares the events screens raise. Most carry readonly constructor-set data or are stateless
 * singletons with a private constructor and a static instance. ScreenEventSimple gives subclasses
 * a bracketed type-name ToString, and ScreenEventSimpleButtonClicked adds the
 * ScreenButtonClickEvent marker. A few events derive from ScreenEvent directly and get neither.
 */
namespace Assets.Code.Screens.Events {
  public abstract class ScreenEventSimple : ScreenEvent {
      /// <summary>
      /// GetType returns the runtime subclass, so a restart click prints
      /// [ScreenEventRestartClicked]; payload fields such as OpenShop's tab are not included.
      /// </summary>
      public override string ToString() => $"[{GetType().Name}]";

      protected ScreenEventSimple() {}
  }

  /// <summary>
  /// Only events deriving from this are ScreenButtonClickEvent; CancelRevive, Revive,
  /// OpenReviveScreen and the mission events are not.
  /// </summary>
  public abstract class ScreenEventSimpleButtonClicked : ScreenEventSimple, ScreenButtonClickEvent {}

  public class ScreenEventRestartClicked : ScreenEventSimpleButtonClicked {
    /// <summary>
    /// With the constructor private, the static instance below is the only object of this type.
    /// </summary>
    private ScreenEventRestartClicked() {}

    public static ScreenEventRestartClicked instance = new ScreenEventRestartClicked();
  }

  public class ScreenEventBuyBoxClicked : ScreenEventSimpleButtonClicked {
    private ScreenEventBuyBoxClicked() {}

    public static ScreenEventBuyBoxClicked instance = new ScreenEventBuyBoxClicked();
  }

  public class ScreenEventNeedMoreCoins : ScreenEventSimpleButtonClicked {
    private ScreenEventNeedMoreCoins() {}

    public static ScreenEventNeedMoreCoins instance = new ScreenEventNeedMoreCoins();
  }

  public class ScreenEventCancelRevive : ScreenEventSimple {
    private ScreenEventCancelRevive() {}

    public static ScreenEventCancelRevive instance = new ScreenEventCancelRevive();
  }

  public class ScreenEventRevive : ScreenEventSimple {
    public enum ReviveType { AD, COINS }

    public readonly ReviveType type;

    public ScreenEventRevive(ReviveType type) {
      this.type = type;
    }
  }

  public class ScreenEventOpenReviveScreen : ScreenEventSimple {
    public readonly int reviveCount;

    public ScreenEventOpenReviveScreen(int reviveCount) {
      this.reviveCount = reviveCount;
    }
  }

  public class ScreenEventMissionLevelSelect : ScreenEventSimple {
    public readonly Code.Endless.MissionDataWithDesc data;

    public ScreenEventMissionLevelSelect(Code.Endless.MissionDataWithDesc data) {
      this.data = data;
    }
  }

  public class ScreenEventMission : ScreenEventSimple {
    public enum PopupMode {
      ShowMission, Complete, Failed, Summary
    }

    public readonly PopupMode mode;
    public readonly Code.Endless.MissionDataWithDesc data;

    public ScreenEventMission(PopupMode mode, Code.Endless.MissionDataWithDesc data) {
      this.mode = mode;
      this.data = data;
    }
  }

  /// <summary>
  /// A button-click event that is not a singleton, because each instance carries the tab to open.
  /// </summary>
  public class ScreenEventOpenShop : ScreenEventSimpleButtonClicked {
    public enum Tab { Coins, Energy }

    public readonly Tab tab;

    public ScreenEventOpenShop(Tab tab) {
      this.tab = tab;
    }
  }

  /// <summary>
  /// Derives from ScreenEvent directly, so it has neither the bracketed ToString nor the
  /// button-click marker.
  /// </summary>
  public class ScreenEventClaimDailyReward : ScreenEvent {
    private ScreenEventClaimDailyReward() {}

    public static ScreenEventClaimDailyReward instance = new ScreenEventClaimDailyReward();
  }

  /// <summary>
  /// Like ScreenEventClaimDailyReward, a singleton outside the ScreenEventSimple hierarchy.
  /// </summary>
  public class ScreenEventBackToStartAndShowAnimation : ScreenEvent {
     private ScreenEventBackToStartAndShowAnimation() {}

     public static ScreenEventBackToStartAndShowAnimation instance = new ScreenEventBackToStartAndShowAnimation();
  }

  public class ScreenEventRefillClicked : ScreenEvent {
    public enum Mode { Free, Buy, WatchAd }

    public readonly Mode mode;
    public ScreenEventRefillClicked(Mode mode) {
      this.mode = mode;
    }

    /// <summary>
    /// Includes the payload, e.g. Mode.Buy prints ScreenEventRefillClicked[mode: Buy].
    /// </summary>
    public override string ToString() => $"{nameof(ScreenEventRefillClicked)}[{nameof(mode)}: {mode}]";
  }

  public class ScreenEventCarSelectClicked : ScreenEventSimpleButtonClicked {
    private ScreenEventCarSelectClicked() {}

    public static ScreenEventCarSelectClicked instance = new ScreenEventCarSelectClicked();
  }

  public class ScreenEventBackClicked : ScreenEventSimpleButtonClicked {
    public readonly int times;

    /// <summary>
    /// Any count can be built here; the shared once instance covers the common case of 1.
    /// </summary>
    public ScreenEventBackClicked(int times) {
      this.times = times;
    }

    /// <summary>
    /// Shared instance with times set to 1.
    /// </summary>
    public static ScreenEventBackClicked once = new ScreenEventBackClicked(1);
  }

  public class ScreenEventNextLevelClicked : ScreenEventSimpleButtonClicked {
    private ScreenEventNextLevelClicked() {}

    public static ScreenEventNextLevelClicked instance = new ScreenEventNextLevelClicked();
  }

  public class ScreenEventHomeClicked : ScreenEventSimpleButtonClicked {
    private ScreenEventHomeClicked() {}

    public static ScreenEventHomeClicked instance = new ScreenEventHomeClicked();
  }

  public class StartScreenBack : ScreenEventSimpleButtonClicked {
    private StartScreenBack() {}

    public static StartScreenBack instance = new StartScreenBack();
  }

  public class ScreenEventWorldUnlocked : ScreenEventSimpleButtonClicked {
    /// <summary>
    /// Stored as uint, so it cannot hold a negative number.
    /// </summary>
    public readonly uint worldNr;

    public ScreenEventWorldUnlocked(uint worldNr) {
      this.worldNr = worldNr;
    }
  }
}
