// Stand-in for the outside library's toggleable multipliers: a value that is the product of the active ones.
using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Data {
  public class ToggleableMultipliers {
    readonly List<ToggleableMultiplier> multipliers = new List<ToggleableMultiplier>();
    readonly Act<float> onChange;
    readonly float baseValue;
    public float value { get; private set; }

    public ToggleableMultipliers(Act<float> onChange = null, float baseValue = 1) {
      this.onChange = onChange;
      this.baseValue = baseValue;
      value = baseValue;
    }

    public ToggleableMultiplier createMultiplier(float value, bool active = false) {
      var m = new ToggleableMultiplier(this, value, active);
      multipliers.Add(m);
      if (active) refresh();
      return m;
    }

    internal void refresh() {
      var v = baseValue;
      foreach (var m in multipliers) if (m.active) v *= m.value;
      value = v;
      onChange?.Invoke(v);
    }
  }

  public class ToggleableMultiplier {
    readonly ToggleableMultipliers owner;
    bool _active;
    float _value;

    internal ToggleableMultiplier(ToggleableMultipliers owner, float value, bool active) {
      this.owner = owner; _value = value; _active = active;
    }

    public bool active { get => _active; set { if (_active == value) return; _active = value; owner.refresh(); } }
    public float value { get => _value; set { _value = value; if (_active) owner.refresh(); } }
  }
}
