/*
 * Carries the car selection carousel settings as one immutable value: items per page, spacing and
 * item scale for the selected, adjacent and remaining pages, whether the carousel wraps, and
 * optional new-car unlocking settings. The constructor fills every field, and ToString prints them
 * all by name.
 */
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  public struct CarSelectCfg {
    public readonly uint itemsPerPage;
    public readonly int spaceBetweenSelectedAndAdjacentPages;
    public readonly int spaceBetweenOtherPages;
    public readonly float selectedPageItemsScale;
    public readonly float adjacentToSelectedPageItemsScale;
    public readonly float otherPagesItemsScale;
    public readonly bool wrapCarouselAround;
    /// <summary>
    /// None leaves the new-car unlocking settings absent, and Some carries their configuration.
    /// </summary>
    public readonly Option<NewCarUnlockingModelCfg> newCarUnlockingModelEnabled;

    /// <summary>
    /// Parameters arrive in a different order from the field declarations, and the three floats and
    /// the two ints share types. A positional caller that swaps two of them still compiles, so
    /// named arguments keep them straight.
    /// </summary>
    public CarSelectCfg(bool wrapCarouselAround, float selectedPageItemsScale, float adjacentToSelectedPageItemsScale, 
      float otherPagesItemsScale, int spaceBetweenSelectedAndAdjacentPages, int spaceBetweenOtherPages, 
      uint itemsPerPage,
      Option<NewCarUnlockingModelCfg> newCarUnlockingModelEnabled
    ) {
      this.wrapCarouselAround = wrapCarouselAround;
      this.adjacentToSelectedPageItemsScale = adjacentToSelectedPageItemsScale;
      this.selectedPageItemsScale = selectedPageItemsScale;
      this.spaceBetweenSelectedAndAdjacentPages = spaceBetweenSelectedAndAdjacentPages;
      this.itemsPerPage = itemsPerPage;
      this.spaceBetweenOtherPages = spaceBetweenOtherPages;
      this.otherPagesItemsScale = otherPagesItemsScale;
      this.newCarUnlockingModelEnabled = newCarUnlockingModelEnabled;
    }

    public override string ToString() {
      return nameof(CarSelectCfg) +
        $"[{nameof(itemsPerPage)}: {itemsPerPage}, " +
        $"{nameof(spaceBetweenSelectedAndAdjacentPages)}: {spaceBetweenSelectedAndAdjacentPages}, " +
        $"{nameof(spaceBetweenOtherPages)}: {spaceBetweenOtherPages}, " +
        $"{nameof(selectedPageItemsScale)}: {selectedPageItemsScale}, " +
        $"{nameof(adjacentToSelectedPageItemsScale)}: {adjacentToSelectedPageItemsScale}, " +
        $"{nameof(otherPagesItemsScale)}: {otherPagesItemsScale}, " +
        $"{nameof(wrapCarouselAround)}: {wrapCarouselAround}, " +
        $"{nameof(newCarUnlockingModelEnabled)}: {newCarUnlockingModelEnabled}, " +
      "]";
    }
  }
}
