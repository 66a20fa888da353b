using System.Collections.Generic;
using System.Linq;
using Assets.Code.Bindings;
using Assets.Code.Models;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayUI;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// Car select of the selected world, with the BOOST upgrade offer under it; an upgrade bought is reported.
  /// </summary>
  public class CarSelectScreenForwarder : WorldScreenForwarder<ForwardedScreen> {
    [SerializeField] BoostBinding boostRow;
    /// <summary>
    /// Goes on to level select.
    /// </summary>
    public UIClickForwarder next;

    protected override string screenName => "Car Select";

    protected override ISubscription initScreen() => Subscription.empty;

    /// <summary>
    /// The upgrade shows while `offerUpgrade` holds; otherwise the row says which world unlocks
    /// it. A click on the plus icon asks before spending the coins.
    /// </summary>
    public void initBoosts(
      Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels, DialogFactory dialogFactory,
      GameCoinsModel coins, IEnumerable<string> worldNames, IRxVal<bool> offerUpgrade
    ) {
      var boost = boostModels[DrasatorPlayUI.BoostType.BOOST];
      boostRow.boostName.text = DrasatorPlayUI.BoostType.BOOST.ToString();
      boostRow.lockedText.text = $"Finish a level in {worldNames.ElementAt(1)} to upgrade";
      boost.level.subscribe(gameObject, level => boostRow.levelNumber.text = level.ToString());
      offerUpgrade.subscribe(gameObject, offer => {
        boostRow.unlockedGO.SetActive(offer);
        boostRow.lockedText.gameObject.SetActive(!offer);
        boostRow.plusIconActive.gameObject.SetActive(offer);
        boostRow.plusIconInactive.gameObject.SetActive(!offer);
      });
      boostRow.plusIconActive.gameObject.uiClick().subscribe(gameObject, _ => {
        var price = boost.priceForNextUpgrade();
        ModalDialog.run(
          $"Upgrade {boostRow.boostName.text} for {price} coins?",
          new These<ModalDialog.ButtonData, ModalDialog.ButtonData>(
            new ModalDialog.ButtonData("Yes", ModalDialog.ButtonColor.GREEN, new ModalDialog.BA_Code(() => {
              coins.coins -= price;
              boost.upgrade();
              analytics.report(new AE_UpgradeBoost(selectedWorld.value.raceEventData(0, false), boost.type, boost.level.value));
            })),
            new ModalDialog.ButtonData("No", ModalDialog.ButtonColor.ORANGE)
          ),
          dialogFactory.pool, ModalDialog.BA_NoOp.instance
        );
      });
    }
  }
}
