using System;
using com.beltelor.LORVARELLib.Concurrent;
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
  /// Below full it refills a whole tank in fuelRestoreTime, counted from refillFrom, so time with
  /// the game closed counts too.
  /// </summary>
  public class AdvancedGameModel {
    public readonly AdvancedSettings settings;
    public readonly PrefVal<int> storedFuel;
    public readonly PrefVal<DateTime> refillFrom;
    public readonly IRxVal<int> maxFuel, currentFuel;
    readonly IRxVal<bool> infiniteFuel;

    public AdvancedGameModel(AdvancedSettings settings, IRxVal<bool> infiniteFuel) {
      this.settings = settings;
      this.infiniteFuel = infiniteFuel;
      maxFuel = RxVal.cached(settings.maxFuel);
      storedFuel = PrefVal.player.integer("fuel", settings.maxFuel);
      refillFrom = PrefVal.player.dateTime("fuel_refill_from", DateTime.Now);
      currentFuel = infiniteFuel.zip(
        storedFuel, (infinite, fuel) => infinite || !settings.fuelCanRunOut ? settings.maxFuel : fuel
      );
      ASync.EveryXSeconds(1, () => { refill(); return true; }, scale: TimeScale.Unscaled);
    }

    /// <summary>
    /// Adds the whole units refilled since refillFrom; the time left over counts towards the next.
    /// </summary>
    public void refill() {
      var secondsPerUnit = settings.fuelRestoreTime.seconds / settings.maxFuel;
      var units = Math.Min(
        (int) ((DateTime.Now - refillFrom.value).TotalSeconds / secondsPerUnit), settings.maxFuel - storedFuel.value
      );
      if (units <= 0) return;
      refillFrom.value = refillFrom.value.AddSeconds(units * secondsPerUnit);
      storedFuel.value += units;
    }

    /// <summary>
    /// A death costs fuelDecreaseOnDeath, not below 0, while fuel can run out and infinite fuel is off.
    /// </summary>
    public void died() {
      if (infiniteFuel.value || !settings.fuelCanRunOut) return;
      refill();
      if (storedFuel.value == settings.maxFuel) refillFrom.value = DateTime.Now;
      storedFuel.value = Math.Max(0, storedFuel.value - settings.fuelDecreaseOnDeath);
    }

    public void fill() => storedFuel.value = settings.maxFuel;
  }
}
