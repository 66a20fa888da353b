/*
 * Checks the rider stop-spot events of a race scene, plus the component that forces one. Each
 * event test resets the engine, builds a RaceScene, places spots made by `spot` with steps made by
 * `step`, and drives up to them with `driveToSpotAndActivate`. It then checks the car and rider
 * positions, time scale, action button, coins and player controls. The forcer test checks its time
 * scale and when its hand object is shown.
 */
using System.Linq;
using Assets.Code.Cars;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;
using Xunit;
using Timeout = Assets.Code.Cars.DrasatorEvent.OnTimeout;

namespace Tests {
  public class RidersTests {
    /// <summary>
    /// Puts the rider at x and the second figure at x + 2, so step(14) gives 14 and 16, as the
    /// first test asserts. The timeout is wrapped as a present option.
    /// </summary>
    static DrasatorEvent.EventData step(float x, float timeout = 7, Timeout onTimeout = Timeout.ReturnToCar) =>
      new DrasatorEvent.EventData {
        fensania = new DrasatorEvent.AnimData { position = RaceScene.at("F spot", x).transform },
        patlu = new DrasatorEvent.AnimData { position = RaceScene.at("P spot", x + 2).transform },
        moveDuration = 0.5f, onTimeout = onTimeout, customTimeout = new UnityOptionFloat(timeout.some())
      };

    /// <summary>A stop spot: its trigger on the riders' event layer, the car's place 2 units on.</summary>
    static DrasatorEvent spot(float x, params DrasatorEvent.EventData[] steps) {
      var go = RaceScene.trigger(RaceScene.at("Spot", x), 4, 40);
      go.layer = (int) SRLayers.Drasator_event;
      var ev = go.AddComponent<DrasatorEvent>();
      // The car's target is 2 units past the trigger, so spot(10) parks the car body at x = 12.
      ev.carPosition = RaceScene.at("Car spot", x + 2).transform;
      ev.events = steps;
      return ev;
    }

    static Transform fensania => GameObject.Find("Fensania(Clone)").transform;
    /// <summary>
    /// Counts every object in the scene named as a spawned coin, so coins left from earlier events
    /// are counted too.
    /// </summary>
    static int coins => Object.FindObjectsOfType<Transform>().Count(t => t.name == "Coin prefab(Clone)");

    /// <summary>Drives on until the action button offers a spot, then presses it.</summary>
    static void driveToSpotAndActivate(RaceScene r) {
      // Go stays held only until the button appears, so the car stops near the spot instead of
      // driving through it.
      r.ui.goHeld = true;
      RaceScene.runUntil(() => r.ui.actionButton.activeSelf, 10);
      r.ui.goHeld = false;
      // Time is slowed to 0.5 while the spot is offered; it is checked to three decimals.
      Assert.Equal(0.5f, Time.timeScale, 3);
      Engine.click(r.ui.actionButton);
      Assert.False(r.ps.controlsActive);
    }

    [Fact]
    public void Rider_event_moves_car_plays_steps_on_advance_gives_coin_and_returns() {
      Engine.reset();
      var r = new RaceScene(200);
      var ev = spot(10, step(14), step(18));
      r.init();
      driveToSpotAndActivate(r);
      // One extra frame after canAdvance lets the car and riders settle before their positions are
      // read.
      RaceScene.runUntil(() => ev.canAdvance);
      Engine.frame();
      Assert.Equal(12, r.car.body.position.x, 0.001);
      Assert.Equal(new Vector3(14, 0, 0), fensania.position);
      Assert.Equal(new Vector3(16, 0, 0), GameObject.Find("Patlu(Clone)").transform.position);
      Assert.True(r.ui.actionButton.activeSelf);
      // Time is back at full speed once the event has taken over.
      Assert.Equal(1, Time.timeScale);

      // Two seconds without input leave the rider on step one, since the default timeout is 7.
      Engine.runFor(2);
      Assert.Equal(new Vector3(14, 0, 0), fensania.position);
      Engine.click(r.ui.actionButton);
      // Pressing advance plays step two at x = 18, and no coin exists until the event ends.
      RaceScene.runUntil(() => fensania.position.x > 17.9f);
      Assert.Equal(0, coins);
      RaceScene.runUntil(() => r.ps.controlsActive);
      var coin = GameObject.Find("Coin prefab(Clone)");
      // The coin appears about 15 units ahead of the car, within 0.5.
      Assert.Equal(r.car.body.position.x + 15, coin.transform.position.x, 0.5);
      // After returning, the rider sits at the car sprite's rider anchor.
      Assert.Equal(r.car.carSprites.GetComponentInChildren<DrasatorCarSpritesBinding>().fensaniaPosition.position, fensania.position);
      Assert.False(r.ui.actionButton.activeSelf);
      r.ui.goHeld = true;
      Engine.runFor(1);
      Assert.True(r.car.body.position.x > 14);
      Kit.noExceptions();
    }

    [Fact]
    public void Rider_event_timeout_plays_or_returns_and_cancel_gives_no_coin() {
      Engine.reset();
      var r = new RaceScene(200);
      // Step two (x 18) auto-plays after 0.5; step three (x 22) ends the event at its 0.5 timeout
      // instead of playing.
      var timed = spot(10, step(14), step(18, 0.5f, Timeout.AutoPlayEvent), step(22, 0.5f, Timeout.ReturnToCar));
      var cancelled = spot(40, step(44), step(48));
      r.init();

      // AutoPlayEvent plays the step unasked; ReturnToCar ends the event at its timeout.
      driveToSpotAndActivate(r);
      var furthest = 0f;
      // Records the rider's furthest x on every frame until control comes back.
      RaceScene.runUntil(() => { furthest = Mathf.Max(furthest, fensania.position.x); return r.ps.controlsActive; });
      // A maximum of 18, never 22, shows that step two played and step three was skipped. The
      // event is left canceled at step index 2.
      Assert.Equal(18, furthest, 0.001);
      Assert.True(timed.canceled);
      Assert.Equal(2, timed.step);
      Assert.Equal(0, coins);

      driveToSpotAndActivate(r);
      RaceScene.runUntil(() => cancelled.canAdvance);
      var start = Time.time;
      // Cancelling right when advancing is possible must hand control back in under 3 seconds. The
      // rider never passes the first step at 44, and no coin is given.
      cancelled.cancelEvent();
      RaceScene.runUntil(() => { furthest = Mathf.Max(furthest, fensania.position.x); return r.ps.controlsActive; });
      Assert.True(Time.time - start < 3);
      Assert.Equal(44, furthest, 0.001);
      Assert.Equal(0, coins);
      Assert.False(r.ui.actionButton.activeSelf);
      Kit.noExceptions();
    }

    [Fact]
    public void DrasatorEventForcer_slows_time_and_shows_hand_unless_clicked() {
      Engine.reset();
      // The hand is assigned while the object is inactive, so it is in place before the
      // component's Awake and OnEnable run.
      DrasatorEventForcer forcerWith(GameObject hand) {
        var go = new GameObject("Forcer");
        go.SetActive(false);
        var f = go.AddComponent<DrasatorEventForcer>().set("animatedHand", hand);
        go.SetActive(true);
        return f;
      }
      var hand = new GameObject("Hand");
      var forcer = forcerWith(hand);
      Assert.False(hand.activeSelf);
      forcer.forceEvent();
      // Forcing slows time to 0.1.
      Assert.Equal(0.1f, Time.timeScale, 3);
      Engine.runFor(1);
      // The hand is still hidden after runFor(1) and only appears after a further runFor(20).
      Assert.False(hand.activeSelf);
      Engine.runFor(20);
      Assert.True(hand.activeSelf);
      // Clicking hides the hand and restores time to 1.
      forcer.clickEvent();
      Assert.False(hand.activeSelf);
      Assert.Equal(1, Time.timeScale);

      // Clicked before the wait is over: no hand, and forcing again does nothing.
      var hand2 = new GameObject("Hand 2");
      var quick = forcerWith(hand2);
      quick.forceEvent();
      quick.clickEvent();
      // A second force after the click leaves time at 1, and the hand never shows.
      quick.forceEvent();
      Assert.Equal(1, Time.timeScale);
      Engine.runFor(20);
      Assert.False(hand2.activeSelf);
      Kit.noExceptions();
    }
  }
}
