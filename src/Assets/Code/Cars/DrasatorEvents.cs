namespace Assets.Code.Cars {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using Assets.Code.Screens;
  using Assets.Code.Utils;
  using Assets.modules.module_sounds;
  using com.beltelor.LORVARELLib.Concurrent;
  using com.beltelor.LORVARELLib.Data;
  using com.beltelor.LORVARELLib.Extensions;
  using com.beltelor.LORVARELLib.Functional;
  using com.beltelor.LORVARELLib.Reactive;
  using Assets.modules.code_events.Events;
  using UnityEngine;
  using JetBrains.Annotations;

  /// <summary>
  /// Drives the riders through a DrasatorEvent's steps while the car stands at its spot.
  /// </summary>
  public class DrasatorEvents {
    private static readonly WaitForFixedUpdate waitFixed = new WaitForFixedUpdate();

    [NotNull] private readonly BaseCar car;
    [NotNull] private readonly PlayScreen ps;
    [NotNull] private readonly DrasatorCarSpritesBinding drasatorCarSprites;
    [NotNull] private readonly GameObject coinPrefab;
    [NotNull] private readonly DrasatorAnimations.Init initedFensania, initedPatlu;
    [NotNull] private readonly DrasatorAnimations.Init[] initedFensaniaPatlu;
    [NotNull] private readonly SoundInfo drasatorEventClickedSound;

    [NotNull] public IObservable<Unit> onActivateEvent => _onActivateEvent;
    [NotNull] private readonly Subject<Unit> _onActivateEvent = new Subject<Unit>();

    private readonly ToggleableMultiplier carVolumeMultiplier;
    private const float carVolumeSilencerMultiplier = 0.3f;

    private readonly TimeScaleMultiplier timeScale = TimeScaleMultiplier.a(0.5f);

    [NotNull]
    public Option<DrasatorEvent> getDrasatorEvent() {
      var ret = activeTarget.opt().flatMap(col => {
        var comp = col.GetComponent<DrasatorEvent>();
        // The trigger collider may sit on a child of the DrasatorEvent's object.
        if (!comp) comp = col.transform.parent.GetComponent<DrasatorEvent>();
        return comp.opt();
      });
      // Offered if it is unstarted or waiting for an advance, and never once canceled.
      return ret.filter(ce => (!ce.used || ce.canAdvance) && !ce.canceled);
    }

    private readonly List<Collider2D> activeColliders = new List<Collider2D>();
    private Collider2D activeTarget;

    private bool animationsRunning;

    public DrasatorEvents(
      BaseCar car, DrasatorAnimations animsFensania, DrasatorAnimations animsPatlu, PlayScreen ps,
      DrasatorCarSpritesBinding drasatorCarSprites, GameObject coinPrefab, SoundInfo drasatorEventClickedSound
    ) {
      this.car = car;
      this.ps = ps;
      this.drasatorCarSprites = drasatorCarSprites;
      this.coinPrefab = coinPrefab;
      this.drasatorEventClickedSound = drasatorEventClickedSound;

      // A car without custom audio has no volume to silence.
      if (car.carSprites.customAudio)
        carVolumeMultiplier = car.carSprites.customAudio.carVolumeMultiplier.createMultiplier(carVolumeSilencerMultiplier);

      car.gameObject.EnsureComponent<OnDisableObs>().onDisable.subscribeUnit(
        gameObject: car.gameObject, act: () => timeScale.active = false
      );

      initedFensania = new DrasatorAnimations.Init(animsFensania, drasatorCarSprites.driveAnimation, car.carSprites.alpha, drasatorCarSprites.fensaniaPosition);
      initedPatlu = new DrasatorAnimations.Init(animsPatlu, drasatorCarSprites.driveAnimation, car.carSprites.alpha, drasatorCarSprites.patluPosition);
      initedFensaniaPatlu = new[] { initedFensania, initedPatlu };

      car.body.gameObject.EnsureComponent<TriggerEnter2D>().triggerEnter.filter(filter).subscribe(
        gameObject: car.gameObject,
        act: c => {
          activeColliders.Add(c);
          refreshColliders();
        }
      );

      car.body.gameObject.EnsureComponent<TriggerExit2D>().triggerExit.filter(filter).subscribe(
        gameObject: car.gameObject,
        act: c => {
          // Only colliders that passed through triggerEnter are removed.
          if (activeColliders.Contains(c)) {
            activeColliders.Remove(c);
            refreshColliders();
          }
        }
      );

      ASync.EveryFrame(car, everyFrame);
    }

    public void activate() {
      foreach (var ce in getDrasatorEvent()) {
        drasatorEventClickedSound.play();
        // A waiting event only takes the advance flag, and no second routine starts.
        if (ce.canAdvance) {
          ce.nextStep();
          continue;
        }
        else {
          _onActivateEvent.push(F.unit);
          car.StartCoroutine(eventRoutine(ce));
        }
      }
    }

    public bool eventRunning;

    IEnumerator eventRoutine(DrasatorEvent ce) {
      if (carVolumeMultiplier != null) carVolumeMultiplier.active = true;
      ps.animationsSkippable.value = true;

      // Later steps fire buttonClicked only after their wait, further down.
      ce.events[0].buttonClicked.invoke();
      eventRunning = true;

      ce.used = true;
      ps.pauseShake = true;
      ps.setControlsActive(false);

      // move the car to the drasatorEvent position (keeping your old Y)
      {
        var rb = car.body;
        // Waits a physics step before reading the position, so the move starts from the current
        // physics state.
        yield return waitFixed;
        var startX = rb.position.x;
        var endX = ce.carPosition.position.x;
        // Takes 0.04 s per unit of X distance. For example, 50 units takes 2 s.
        foreach (var flc in new CoroutineInterval(Mathf.Abs(startX - endX) * 0.04f.seconds(), TimeScale.fixedUpdate)) {
          rb.MovePosition(new Vector2(Mathf.Lerp(startX, endX, flc.value), rb.position.y));
          yield return waitFixed;
        }
      }

      // Force xVelocity to 0 until the car is stopped, this is because currently the car is still "falling" in real time
      // has to be stopped Y wise and for 10 "frames"
      {
        var stopFrames = 0;
        // Gives up after 3 s. It finishes early after 10 fixed frames in a row with |vy| < 1, and
        // any faster frame resets the count.
        foreach (var flc in new CoroutineInterval(3.seconds(), TimeScale.fixedUpdate)) {
          car.body.velocity = new Vector2(0, car.body.velocity.y);
          if (Mathf.Abs(car.body.velocity.y) < 1) stopFrames++;
          else stopFrames = 0;
          if (stopFrames >= 10) break;
          yield return waitFixed;
        }
      }

      // Stops everyFrame snapping the riders back onto the car.
      animationsRunning = true;

      ce.beforeJump.invoke();
      foreach (var flc in new CoroutineInterval(ce.delayBeforeJump.seconds(), TimeScale.Unity)) yield return null;

      // Resumes from ce.step. After a cancel, step stays at the index of the step that did not
      // play. After a full run, it equals events.Length.
      for (; ce.step < ce.events.Length; ce.step++) {
        var firstStep = ce.step == 0;
        var step = ce.events[ce.step];

        if (!firstStep) {
          // Makes getDrasatorEvent offer this event again, so activate() routes to nextStep, and
          // makes everyFrame drop the slowdown.
          ce.canAdvance = true;
          ps.animationsSkippable.value = false;
          if (!step.autoStartEvent) {
            // wait for TIAP (or canceled)
            var wait = true;
            foreach (var flc in new CoroutineInterval(step.customTimeout.value.getOrElse(7f).seconds())) {
              if (ce.advanceStep || ce.canceled) {
                wait = false;
                break;
              }
              else yield return null;
            }
            if (wait) if (step.onTimeout == DrasatorEvent.OnTimeout.ReturnToCar) ce.canceled = true;
          }

          // A cancel skips this step and every later one.
          if (ce.canceled) break;

          step.buttonClicked.invoke();

          // Cleared here so an advance pressed during this step is not carried into the next wait.
          ce.canAdvance = false;
          ce.advanceStep = false;
          ps.animationsSkippable.value = true;
        }

        // Move drasator
        if (firstStep) {
          foreach (var ia in initedFensaniaPatlu) {
            // Plays the jump animation once.
            ia.animation.loop = false; // so we don't repeat jump event
          }
          ce.jumpStart.invoke();
          // jump animation
          // NOTE: I don't like that this is a race condition, since our movement is really 2 parts
          // movement in X by events and movement by physics when in air, to counter physics we'd have to provide
          // instead of velocity something else, like target position around which character can swing
          // and we don't want that
          var fensaniaJump = car.StartCoroutine(initedFensania.jumpOutRoutine(step.fensania.position.position, step.moveDuration));
          var patluJump = car.StartCoroutine(initedPatlu.jumpOutRoutine(step.patlu.position.position, step.moveDuration));
          // Yielding both coroutines in turn waits until both have finished, whichever ends first.
          yield return fensaniaJump;
          yield return patluJump;
        }
        else {
          // normal animation
          var fensaniaMove = car.StartCoroutine(initedFensania.goToSpotRoutine(step.fensania.position.position, step.moveDuration));
          var patluMove = car.StartCoroutine(initedPatlu.goToSpotRoutine(step.patlu.position.position, step.moveDuration));
          yield return fensaniaMove;
          yield return patluMove;
        }
        initedFensania.scaleMovement(step.fensania.lookForwards);
        initedPatlu.scaleMovement(step.patlu.lookForwards);
        // wait a bit
        foreach (var flc in new CoroutineInterval(step.delayBeforeAction.seconds())) yield return null;

        // idle animations
        var fensaniaIdle = car.StartCoroutine(initedFensania.eventAnimationRoutine(step.fensania));
        var patluIdle = car.StartCoroutine(initedPatlu.eventAnimationRoutine(step.patlu));

        step.actionStart.invoke();
        // we have this here so that when the middle road car blows its horn as we touch it,
        // we don't hear the horn, which was the case in peppa too
        yield return new WaitForSeconds(0.3f);
        step.action.invoke();

        yield return fensaniaIdle;
        yield return patluIdle;

        foreach (var flc in new CoroutineInterval(
          step.delayAfterAction.seconds()
        )) yield return null;
      }

      // Normally a coin appears unless the player cancelled. With lastEventIsEvil, it appears only
      // when the cancel came at the last step. For 3 steps, cancelling at step 2 gives a coin, and
      // playing all 3 (step == 3) gives none.
      var showCoin = ce.lastEventIsEvil ? ce.canceled & ce.step == ce.events.Length - 1 : !ce.canceled;
      if (showCoin) {
        var pos = new Vector3(15, 0, 0);
        // Spawned 15 units to the right of the car body.
        UnityEngine.Object.Instantiate(coinPrefab, (Vector3) car.body.position + pos, Quaternion.identity);
      }
      // recover back
      {
        var fensaniaResetRoutine = car.StartCoroutine(initedFensania.goBackRoutine());
        var patluResetRoutine = car.StartCoroutine(initedPatlu.goBackRoutine());
        yield return fensaniaResetRoutine;
        yield return patluResetRoutine;
      }

      ce.finishedEverything.invoke();

      ps.setControlsActive(true);
      ps.pauseShake = false;

      animationsRunning = false;
      timeScale.active = false;

      eventRunning = false;
      ps.animationsSkippable.value = false;
      if (carVolumeMultiplier != null) carVolumeMultiplier.active = false;
    }

    private bool everyFrame() {
      // we need this in case of non-hitting events
      refreshColliders();
      // Outside an event, the riders are pinned to their car seats every frame.
      if (!animationsRunning) {
        initedFensania.moveToCarPos();
        initedPatlu.moveToCarPos();
      }
      // time scale
      timeScale.active = getDrasatorEvent().map((ce) => !ce.canAdvance).getOrElse(false);
      return true;
    }

    private void refreshColliders() {
      // A destroyed or disabled target is removed with all its duplicates, since the same collider
      // can be added more than once.
      if (!activeTarget || !activeTarget.enabled) {
        while (activeColliders.Contains(activeTarget)) {
          activeColliders.Remove(activeTarget);
        }
      };
      // When the target is gone, the first remaining collider takes over.
      if (!activeColliders.Contains(activeTarget)) {
        activeTarget = null;
        if (activeColliders.Count > 0) {
          // note, this works fine since temporary collider
          // is always strictly added on top of the relevant collider so it's first
          activeTarget = activeColliders.First();
        }
      }
    }

    private bool filter(Collider2D collider) {
      return collider.gameObject.layer == (int)SRLayers.Drasator_event;
    }
  }
}
