// Stand-in for the outside library's FunTweenManager: plays a timeline of tween callbacks over frames.
using System;
using com.beltelor.LORVARELLib.Tween.fun_tween.serialization.tween_callbacks;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Tween.fun_tween.serialization.manager {
  public class FunTweenManager : MonoBehaviour {
    public enum Action : byte { PlayForwards, PlayBackwards, Resume, Stop, Reverse, Rewind }

    [Serializable]
    public class Entry {
      public float startsAt;
      public SerializedTweenCallback element;
      public Entry(float startsAt, SerializedTweenCallback element) { this.startsAt = startsAt; this.element = element; }
    }

    public Entry[] timeline = new Entry[0];
    public bool playing { get; private set; }
    public bool forwards { get; private set; } = true;
    public float timePassed { get; private set; }

    public float duration { get {
      var d = 0f;
      foreach (var e in timeline) d = Math.Max(d, e.startsAt);
      return d;
    } }

    public void run(Action action) {
      switch (action) {
        case Action.PlayForwards: timePassed = 0; play(true); break;
        case Action.PlayBackwards: timePassed = duration; play(false); break;
        case Action.Resume: playing = true; break;
        case Action.Stop: playing = false; break;
        case Action.Reverse: play(!forwards); break;
        case Action.Rewind: playing = false; setTimePassed(0); break;
      }
    }

    void play(bool forwards) { this.forwards = forwards; playing = true; }

    /// Moves the timeline, running every callback whose point lies between the old and new time
    /// (the new time may overshoot the ends, so that callbacks at the ends run once).
    public void setTimePassed(float time) {
      var previous = timePassed;
      timePassed = Mathf.Clamp(time, 0, duration);
      foreach (var e in timeline)
        e.element.callback.setRelativeTimePassed(previous - e.startsAt, time - e.startsAt);
    }

    /// A frame that reaches the end of the play passes it, so that the callbacks there run even when
    /// the frame lands exactly on it.
    public void Update() {
      if (!playing) return;
      var time = timePassed + (forwards ? Time.deltaTime : -Time.deltaTime);
      if (forwards ? time >= duration : time <= 0) time = forwards ? float.PositiveInfinity : float.NegativeInfinity;
      setTimePassed(time);
      if (forwards ? timePassed >= duration : timePassed <= 0) playing = false;
    }
  }
}
