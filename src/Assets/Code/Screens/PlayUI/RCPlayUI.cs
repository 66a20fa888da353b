using Assets.Code.Cars;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Play UI of a race against opponents: at the finish the place is 1 plus the opponents ahead.
  /// </summary>
  public class RCPlayUI : PlayUI {
    public Transform[] opponents = new Transform[0];

    readonly Subject<FinishPlace> _onRCFinished = new Subject<FinishPlace>();
    public Observable<FinishPlace> onRCFinished => _onRCFinished;

    public void init(Car car, IRxVal<PlayScreen.PlayState> state) {
      state.subscribe(gameObject, s => {
        if (s != PlayScreen.PlayState.FINISHED) return;
        uint place = 1;
        foreach (var o in opponents)
          if (o.position.x > car.body.transform.position.x) place++;
        _onRCFinished.push(new FinishPlace(place));
      });
    }
  }
}
