/*
 * Builds a popup of unlocked power-ups, shows each boost's tutorial card the first time that boost
 * is reached, and completes the caller's promise with the chosen boost model. All the work happens
 * in the Init constructor, which drives the serialized references of a BoostPopup. With exactly
 * one unlocked boost, no choice is asked and only its tutorial runs. With several, each unlocked
 * boost is cloned into a grid, and a tap runs the tutorial, flies the icon to a button position
 * and completes the promise once the animation ends. The icons list on the component keeps those
 * clones so the next run can destroy them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Bindings;
using Assets.Code.Models;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Utils;
using DG.Tweening;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using F = com.beltelor.LORVARELLib.Functional.F;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens {
  public class BoostPopup : MonoBehaviour {
    [SerializeField] Transform boostGrid;
    [SerializeField] List<BoostPopupData> boostList;

    [SerializeField] Image raycastBlock;
    [SerializeField] float animDuration = 1.0f;

    [SerializeField] Transform tutorialParent;
    [SerializeField] SinusoidMove animatedHandPrefab;
    /// <summary>
    /// Only the multi-boost branch replaces this with a fresh list of its own clones.
    /// </summary>
    List<BoostIconBinding> icons = new List<BoostIconBinding>();

    [Serializable]
    public struct BoostPopupData {
      public BoostIconBinding icon;
      public LoadingScreenBinding tutorial;
    }

    public class Init {
      readonly BoostPopup backing;
      const string tutorialTitleText = "New power up unlocked!";

      public Init(
        BoostPopup backing, 
        IDictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels, 
        Promise<DrasatorBoostModel> promise, 
        Vector3 buttonPos
      ) {
        this.backing = backing;

        backing.tutorialParent.gameObject.SetActive(false);//hide tutorial parent
        backing.raycastBlock.gameObject.SetActive(true); //reenable raycast block
        // The icons cloned by a previous run go before this run clones its own.
        foreach (var icon in backing.icons) Object.Destroy(icon.gameObject);

        // show active/inactive boost icons
        var unlockedBoosts = 
          boostModels
          .Where(b => 
            b.Value.unlocked.value &&
            !(b.Value.type == DrasatorPlayUI.BoostType.NONE)
          ).ToList();

        // With no unlocked boost the constructor returns here and the promise is never completed.
        if (!unlockedBoosts.Any()) return;
        
        // A single boost needs no choice: the matching boostList entry's tutorial runs, finishing
        // at once if already shown, and then the promise completes with that model. If no entry
        // matches, nothing completes.
        if (unlockedBoosts.Count == 1) {
          var model = unlockedBoosts[0].Value;

          foreach (var popup in backing.boostList.find(b => b.icon.boostType == model.type)) {
            tutorialFtr(model, popup).onComplete(a => promise.complete(model));
          }
        } else {
          const DrasatorPlayUI.BoostType noBoost = DrasatorPlayUI.BoostType.NONE;

          List <BoostIconBinding> instList = backing.icons = new List<BoostIconBinding>();

          // Key of the first unlocked boost whose tutorial is still unseen. When present, only
          // that icon is enabled and clickable, so new boosts are introduced one at a time; when
          // absent, every icon is clickable.
          var curBoost = unlockedBoosts.find(b => !b.Value.tutorialShown.value).map(b => b.Key);

          Option<SinusoidMove> handAnim = F.none<SinusoidMove>();
          foreach (var boost in backing.boostList) {
            var model = boostModels[boost.icon.boostType];
            if (model.unlocked.value && model.type != noBoost) {
              var boostIcon = boost.icon.clone(
                parent: backing.boostGrid
              );

              boostIcon.transform.localScale = Vector3.one * 1.5f;
              instList.Add(boostIcon);

              // Guards against repeated taps so each icon starts its tutorial and fly-out at most
              // once.
              var clicked = false;
              Act<Unit> onClick = _ => {
                if (clicked) return;

                clicked = true;

                foreach (var hand in handAnim) {
                  Object.Destroy(hand.gameObject);
                }

                // After the tutorial closes, the other icons hide and this icon tweens to
                // buttonPos while the raycast block fades. SetUpdate(true) makes both tweens run
                // on unscaled time, so they still play with Time.timeScale at zero.
                tutorialFtr(model, boost).onComplete(___ => {
                  foreach (var inst in instList) {
                    if (inst != boostIcon) inst.gameObject.SetActive(false);
                  }

                  boostIcon.transform.DOMove(buttonPos, backing.animDuration).SetUpdate(true);
                  backing.raycastBlock.DOFade(0, backing.animDuration).SetUpdate(true);

                  // Completion waits for the tween's duration. tryComplete matters when every icon
                  // is clickable: a second icon tapped before the first finishes must not complete
                  // the promise twice.
                  ASync.WithDelay(
                    backing.animDuration,
                    () => promise.tryComplete(model),
                    backing,
                    scale: TimeScale.Unscaled
                  );
                });
              };
              
              // fold gives true when no boost is pending; otherwise it colours the icon enabled or
              // disabled and returns whether this icon is the pending one.
              var clickable = curBoost.fold(true, newBoost => {
                var enable = newBoost == boostIcon.boostType;
                boostIcon.boostEnabledGradient.gameObject.SetActive(enable);
                boostIcon.boostDisabledGradient.gameObject.SetActive(!enable);
                
                if (enable) {
                  var anim = backing.animatedHandPrefab.clone(parent:boostIcon.transform);
                  // Cancels the prefab's own offset and drops the hand 150 units; for example, an
                  // offset of (0, 20, 0) gives (0, -170, 0).
                  anim.customPos = (-anim.offset + Vector3.down * 150).some();
                  handAnim = anim.some();
                }
                return enable; 
              });
              
              // Icons that are not clickable stay visible but get no handler; the subscription is
              // tied to the popup's GameObject.
              if (clickable) boostIcon.gameObject.EnsureComponent<UIClickForwarder>().onClick.subscribe(backing.gameObject, onClick);
            }
          }
        }
      }

      /// <summary>
      /// Completes at once if the model's tutorial was already shown. Otherwise it shows a clone of
      /// the boost's tutorial card and completes when tutorialParent is tapped.
      /// </summary>
      Future<Unit> tutorialFtr(DrasatorBoostModel model, BoostPopupData boost) =>
        model.tutorialShown.value.mapVal(shown => {
          if (shown) return Future<Unit>.successful(F.unit);
          else
            return Future<Unit>.async(
              p => {

                backing.tutorialParent.gameObject.SetActive(true);

                var b = boost.tutorial.clone(
                  parent: backing.tutorialParent.transform
                );

                b.title.text = tutorialTitleText;
                // Set when the card appears, not when it is tapped, so the tutorial counts as seen
                // even if it is never dismissed.
                model.tutorialShown.value = true;
                // Each tap closes only this tutorial: its subscription and its card go with it.
                ISubscription closed = null;
                closed = backing.tutorialParent.gameObject.uiClick()
                  .subscribe(
                    backing.tutorialParent.gameObject, __ => {
                      closed.unsubscribe();
                      Object.Destroy(b.gameObject);
                      backing.tutorialParent.gameObject.SetActive(false);
                      p.complete(F.unit);
                    }
                  );
              });
        });
    }
  }
}
