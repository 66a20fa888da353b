using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Play UI with the riders: the action button starts or advances the stop spot the car is at,
  /// the skip button speeds up the riders' animations, and the boost chosen in the boost popup
  /// runs once from the boost button. Pausing the race is reported.
  /// </summary>
  public class DrasatorPlayUI : PlayUI {
    public enum BoostType {
      NONE, BOOST, ROCKET, JUMP, SANDS_OF_TIME
    }

    public GameObject restartButton, homeButton, actionButton, skipButton, boostButton;
    public PuzzlePickUp puzzlePickUp;
    public BoostPopup boostPopup;
    public float boostSeconds = 3f, boostSpeed = 40f, jumpSpeed = 20f;

    public bool boostRunning { get; private set; }
    public Option<BoostType> chosenBoost { get; private set; } = F.none<BoostType>();

    Car car;
    DrasatorEvents drasatorEvents;
    IRxRef<bool> goEnabled, tiltEnabled, animationsSkippable;
    Action onBoostUsed;
    readonly TimeScaleMultiplier sandsOfTime = TimeScaleMultiplier.a(0.5f, false);

    public void init(
      Car car, DrasatorEvents drasatorEvents, Action onBoostUsed, LORVARELAnalytics analytics, GameCoinsModel coinsModel,
      Dictionary<BoostType, DrasatorBoostModel> boostModels, Camera camera, Option<Act<BoostType>> boostChosen,
      Subject<ScreenEvent> eventStream, IRxRef<bool> goEnabled, IRxRef<bool> tiltEnabled, IRxRef<bool> actionsEnabled,
      IRxRef<bool> animationsSkippable
    ) {
      this.car = car;
      this.drasatorEvents = drasatorEvents;
      this.onBoostUsed = onBoostUsed;
      this.goEnabled = goEnabled;
      this.tiltEnabled = tiltEnabled;
      this.animationsSkippable = animationsSkippable;

      // A step waiting for its advance takes the tap even though the event turned the controls off.
      actionButton.uiClick().subscribe(gameObject, _ => {
        if (actionsEnabled.value || drasatorEvents.getDrasatorEvent().exists(e => e.canAdvance)) drasatorEvents.activate();
      });
      skipButton.uiClick().subscribe(gameObject, _ => { foreach (var ps in PlayScreen.instance) ps.speedUpAnimations(true); });
      boostButton.uiClick().subscribe(gameObject, _ => useBoost());
      pauseState.subscribe(gameObject, state => {
        if (state == PauseState.PAUSED) analytics.report(new AE_DrasatorPauseGame(coinsModel.coins));
      });
      boostButton.SetActive(false);

      // With no boost but NONE unlocked the popup would never complete, so it is not shown.
      if (boostPopup && boostModels != null && boostModels.Values.Any(b => b.unlocked.value && b.type != BoostType.NONE)) {
        boostPopup.gameObject.SetActive(true);
        Future<DrasatorBoostModel>.async(p => new BoostPopup.Init(boostPopup, boostModels, p, boostButton.transform.position))
          .onComplete(model => {
            boostPopup.gameObject.SetActive(false);
            chosenBoost = model.type.some();
            boostButton.SetActive(true);
            foreach (var act in boostChosen) act(model.type);
          });
      }
    }

    public override PlayScreen.CarInput fixedUpdateControls() {
      var input = base.fixedUpdateControls();
      return new PlayScreen.CarInput(input.forward && goEnabled.value, input.back && goEnabled.value, tiltEnabled.value ? input.tilt : 0);
    }

    public void Update() {
      if (drasatorEvents == null) return;
      actionButton.SetActive(drasatorEvents.getDrasatorEvent().isSome);
      skipButton.SetActive(animationsSkippable.value);
    }

    /// <summary>
    /// BOOST and ROCKET drive the car at boostSpeed (the rocket without gravity), JUMP throws it
    /// up, SANDS_OF_TIME halves the time scale; each lasts boostSeconds.
    /// </summary>
    public void useBoost() {
      if (boostRunning || chosenBoost.isNone) return;
      var type = chosenBoost.get;
      chosenBoost = F.none<BoostType>();
      boostButton.SetActive(false);
      boostRunning = true;
      onBoostUsed();
      var body = car.body;
      switch (type) {
        case BoostType.JUMP: body.velocity = new Vector2(body.velocity.x, jumpSpeed); break;
        case BoostType.SANDS_OF_TIME: sandsOfTime.active = true; break;
        case BoostType.ROCKET: car.setGravityScale(0); break;
      }
      var drive = type == BoostType.BOOST || type == BoostType.ROCKET;
      ASync.EveryFrame(this, () => {
        if (drive) body.velocity = new Vector2(boostSpeed, type == BoostType.ROCKET ? 0 : body.velocity.y);
        return boostRunning;
      });
      ASync.WithDelay(boostSeconds, () => {
        boostRunning = false;
        sandsOfTime.active = false;
        if (type == BoostType.ROCKET) car.setGravityScale(1);
      }, this);
    }

    protected override void onDestroyed() {
      base.onDestroyed();
      sandsOfTime.active = false;
    }
  }
}
