/*
 * Builds one button per world from a template button. Taps on unlocked worlds go out through
 * worldClick, while taps on locked worlds show an info dialog. Buttons are refreshed from the
 * world models at init and on each enable, and initMission sets per-world mission labels.
 * centerAtWorld scrolls the list to fixed positions. buttons[i] always matches worlds[i], and the
 * numbers shown on the buttons are i + 1.
 */
using Assets.Code.Endless;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using System.Collections.Generic;
using System.Collections.Immutable;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class WorldSelectScreen : Screen {
    [SerializeField] GameObject grid;
    [SerializeField] WorldButton button;
    [SerializeField] ScrollRect scrollRect;

    /// <summary>
    /// Subscribers only receive worlds that were unlocked at tap time.
    /// </summary>
    readonly Subject<WorldModel> _worldClick = new Subject<WorldModel>();
    ImmutableArray<WorldModel> worlds;
    readonly List<WorldButton> buttons = new List<WorldButton>();

    public Observable<WorldModel> worldClick => _worldClick;

    public void init(ImmutableArray<WorldModel> worlds, DialogFactory dialogFactory) {
      this.worlds = worlds;
      this.dialogFactory = dialogFactory;

      for (var i = 0; i < worlds.Length; i++) {
        // Copies of the template are activated below; the template itself stays in the scene and
        // is hidden after the loop.
        var newB = Instantiate(button);
        // Only Drasator world bindings with an image get an icon; other buttons keep the
        // template's icon.
        var drasatorBinding = worlds[i].binding as WorldBindingDrasator;
        if (drasatorBinding != null && drasatorBinding.worldImage != null) {
          var img = Instantiate(drasatorBinding.worldImage);
          newB.worldIcon.localScale = Vector3.one * drasatorBinding.worldImageScale;
          newB.worldIcon.localPosition = drasatorBinding.worldImageOffset;
          img.transform.SetParent(newB.worldIcon, false);
          // The UI layer and the Foreground sorting layer make the world image draw within the
          // button.
          img.setLayerRecursively((int) SRLayers.UI);

          var renderers = img.GetComponentsInChildren<SpriteRenderer>();
          foreach (var spriteRenderer in renderers) {
            spriteRenderer.sortingLayerName = "Foreground";
          }
        }
        newB.transform.SetParent(grid.transform, false);
        newB.gameObject.SetActive(true);
        // A per-iteration copy so each handler keeps its own index; the third button always
        // reports 2.
        var number = i;
        newB.onClick.subscribe(gameObject, _ => {
          worldClicked(number);
        });
        newB.setIndex(i + 1);
        buttons.Add(newB);
      }

      button.gameObject.SetActive(false);

      refresh();
    }

    public void initMission(
      Option<MissionDataWithDesc> missionOpt,
      PlayerMissions.WorldLevelId highestLevel
    ) {
      // All labels are cleared first, so with no mission, or one neither tied to a level nor of
      // the highest-level type, none show.
      foreach (var button in buttons)
        button.setMissionLabelActive(false);
      foreach (var data in missionOpt) {
        if (data.data.missionLevel.isSome || data.data.type == MissionType.CompleteHighestLevel) {
          for (var i = 0; i < buttons.Count; i++) {
            var btn = buttons[i];
            // Worlds are passed one-based: buttons[0] asks about world 1.
            var missionForWorld = data.isMissionForWorld((uint) (i + 1), highestLevel);
            btn.setMissionLabelActive(missionForWorld);
          }
        }
      }
    }

    /// <summary>
    /// Unity calls this on activation; if it runs before init, buttons is empty and nothing
    /// happens.
    /// </summary>
    internal void OnEnable() {
      refresh();
    }

    public override bool handleBack() {
      return base.handleBack();
    }

    void worldClicked(int number) {
      var world = worlds[number];
      // Reads the unlocked flag at tap time; a locked world's message names the title of the world
      // before it.
      if (world.isUnlocked.value)
        _worldClick.push(worlds[number]);
      else
        dialogFactory.createShortInfo($"To unlock this world finish {worlds[number - 1].binding.iapData.defaultLanguageListing.title}", "Close", ModalDialog.ButtonColor.ORANGE);
    }

    public void centerAtWorld(uint worldNr) {
      // Worlds 0 to 2 keep the scroll at the left edge, 3 and 4 map to fixed fractions (4 gives
      // 0.65), and anything higher scrolls fully right.
      switch (worldNr) {
        case 0:
        case 1:
        case 2:
          scrollRect.horizontalNormalizedPosition = 0f;
          break;
        case 3:
          scrollRect.horizontalNormalizedPosition = .25f;
          break;
        case 4:
          scrollRect.horizontalNormalizedPosition = .65f;
          break;
        default:
          scrollRect.horizontalNormalizedPosition = 1f;
          break;
      }
    }

    /// <summary>
    /// Re-applies each world model to its button, relying on init having built one button per
    /// world.
    /// </summary>
    public void refresh() {
      for (var i = 0; i < buttons.Count; i++) {
        buttons[i].gameObject.SetActive(true);
        buttons[i].setWorld(worlds[i]);
      }
    }

    /// <summary>
    /// Objects that disableNoAds switches off; nothing here switches them back on.
    /// </summary>
    [SerializeField] GameObject[] noAdsObjectsToDisable;

    public void disableNoAds() {
      foreach (var obj in noAdsObjectsToDisable) {
        obj.SetActive(false);
      }
    }
  }
}
