using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// The fuel rules: what a death costs, how long a full refill takes and whether fuel can run out.
  /// </summary>
  public class AdvancedSettings {
    public readonly int fuelDecreaseOnDeath, maxFuel;
    public readonly Duration fuelRestoreTime;
    public readonly bool fuelCanRunOut;

    public AdvancedSettings(int fuelDecreaseOnDeath, Duration fuelRestoreTime, bool fuelCanRunOut, int maxFuel = 100) {
      this.fuelDecreaseOnDeath = fuelDecreaseOnDeath;
      this.fuelRestoreTime = fuelRestoreTime;
      this.fuelCanRunOut = fuelCanRunOut;
      this.maxFuel = maxFuel;
    }
  }

  /// <summary>
  /// The player's fuel, kept in prefs. With infinite fuel, or fuel that cannot run out, it reads full.
  /// </summary>
  public class AdvancedGameModel {
    public readonly AdvancedSettings settings;
    public readonly PrefVal<int> storedFuel;
    public readonly IRxVal<int> maxFuel, currentFuel;

    public AdvancedGameModel(AdvancedSettings settings, IRxVal<bool> infiniteFuel) {
      this.settings = settings;
      maxFuel = RxVal.cached(settings.maxFuel);
      storedFuel = PrefVal.player.integer("fuel", settings.maxFuel);
      currentFuel = infiniteFuel.zip(
        storedFuel, (infinite, fuel) => infinite || !settings.fuelCanRunOut ? settings.maxFuel : fuel
      );
    }
  }
}
