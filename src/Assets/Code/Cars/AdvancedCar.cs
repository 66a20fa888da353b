/*
 * Counts a car's flips while the play state is PLAYING, by adding up the signed change in body
 * angle at each physics step. Each full 360 degrees adds one backflip or one frontflip.
 * initAdvanced must run first: until then state is null and no turning is counted. A LOST state
 * clears perfectRun until the next initAdvanced.
 */
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>
  /// Counts full turns made while playing: counter-clockwise ones are backflips, clockwise ones
  /// frontflips. A run is perfect until the race is lost once.
  /// </summary>
  public class AdvancedCar : Car {
    public readonly RxRef<int> backflips = new RxRef<int>(), frontflips = new RxRef<int>();
    public readonly RxRef<bool> perfectRun = new RxRef<bool>(true);

    public bool startedDriving { get; private set; }

    IRxVal<PlayScreen.PlayState> state;
    float prevAngle, turned;

    public void initAdvanced(IRxVal<PlayScreen.PlayState> state) {
      this.state = state;
      backflips.value = frontflips.value = 0;
      perfectRun.value = true;
      startedDriving = false;
      prevAngle = body.transform.eulerAngles.z;
      turned = 0;
      state.subscribe(gameObject, s => {
        if (s == PlayScreen.PlayState.LOST) perfectRun.value = false;
      });
    }

    public override void updatePhysics(bool forward, bool back, float tilt) {
      if (forward && controllable) startedDriving = true;
      base.updatePhysics(forward, back, tilt);
    }

    protected override void fixedUpdate() {
      base.fixedUpdate();
      var angle = body.transform.eulerAngles.z;
      // DeltaAngle gives the shortest signed step, so going from 350 to 10 degrees adds +20, not
      // -340. Outside PLAYING, prevAngle still follows the body, so time spent outside PLAYING is
      // never counted.
      if (state != null && state.value == PlayScreen.PlayState.PLAYING) turned += Mathf.DeltaAngle(prevAngle, angle);
      prevAngle = angle;
      // At most one flip is counted per step; any turning past 360 carries over to the next step.
      if (turned >= 360) { backflips.value++; turned -= 360; }
      if (turned <= -360) { frontflips.value++; turned += 360; }
    }
  }
}
