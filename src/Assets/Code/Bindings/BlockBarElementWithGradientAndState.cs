/*
 * Recolours a block bar element's gradient from two flags: activation, set by the activate and
 * deactivate overrides, and fill state, set by setState. Each change reapplies the colours through
 * refresh.
 */
using System;
using Assets.modules.legacy_block_bar;
using com.beltelor.LORVARELLib.Components.gradient;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Bindings {
  public class BlockBarElementWithGradientAndState : BlockBarElement {
    [SerializeField] GradientSimple gradient;

    [Serializable]struct GradientInfo {
      public Color topColor, bottomColor;
    }

    [SerializeField] GradientInfo active, disabled, unfilled;

    bool filled, isActive;

    protected override void activate() {
      base.activate();
      isActive = true;
      refresh();
    }

    protected override void deactivate() {
      base.deactivate();
      isActive = false;
      refresh();
    }

    public void setState(bool b) {
      this.filled = b;
      refresh();
    }

    /// <summary>
    /// An inactive element always uses the unfilled colours, whatever filled says; an active one
    /// uses the active colours when filled and the disabled colours otherwise.
    /// </summary>
    private void refresh() {
      if (!isActive) {
        gradient.topColor = unfilled.topColor;
        gradient.bottomColor = unfilled.bottomColor;
      }
      else {
        if (filled) {
          gradient.topColor = active.topColor;
          gradient.bottomColor = active.bottomColor;
        }
        else {
          gradient.topColor = disabled.topColor;
          gradient.bottomColor = disabled.bottomColor;
        }
      }
      // Marks the Graphic's vertices dirty so the UI rebuilds its mesh with the new colours.
      gradient.GetComponent<Graphic>().SetVerticesDirty();
    }
  }
}
