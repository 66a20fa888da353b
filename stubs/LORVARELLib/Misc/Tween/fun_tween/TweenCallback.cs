// Stand-in for the outside library's tween timeline callback: runs when the timeline passes its point.
using System;

namespace com.beltelor.LORVARELLib.Tween.fun_tween {
  public class TweenCallback {
    public struct Event {
      public readonly bool playingForwards;
      public Event(bool playingForwards) { this.playingForwards = playingForwards; }
    }

    public readonly Act<Event> callback;

    public TweenCallback(Act<Event> callback) { this.callback = callback; }

    /// Times are relative to the callback's point: it runs when the time leaves or crosses 0, so a
    /// step that ends on the point does not run it and the next one does.
    public void setRelativeTimePassed(float previousTimePassed, float timePassed) {
      var forwards = timePassed > previousTimePassed;
      if (forwards ? previousTimePassed <= 0 && timePassed > 0 : previousTimePassed >= 0 && timePassed < 0)
        callback(new Event(forwards));
    }
  }
}
