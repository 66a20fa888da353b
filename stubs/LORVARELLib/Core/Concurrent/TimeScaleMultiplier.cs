// Stand-in for the outside library's TimeScaleMultiplier: active multipliers make up Time.timeScale.
using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
  public class TimeScaleMultiplier {
    public static readonly ToggleableMultipliers all = new ToggleableMultipliers(v => Time.timeScale = v);

    readonly ToggleableMultiplier multiplier;
    TimeScaleMultiplier(float value, bool active) { multiplier = all.createMultiplier(value, active); }

    public static TimeScaleMultiplier a(float multiplier = 0.1f, bool active = false) => new TimeScaleMultiplier(multiplier, active);

    public bool active { get => multiplier.active; set => multiplier.active = value; }
  }
}
