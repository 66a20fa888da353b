// Stand-in for the outside library's coroutine helpers: ASync, Coroutine, CoroutineInterval, TimeScale.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Threading;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
  public enum TimeScale { Unity, Unscaled, fixedUpdate }

  public static class TimeScaleExts {
    public static float now(this TimeScale ts) {
      switch (ts) {
        case TimeScale.Unscaled: return Time.unscaledTime;
        case TimeScale.fixedUpdate: return Time.fixedTime;
        default: return Time.time;
      }
    }

    public static object yieldInstruction(this TimeScale ts) =>
      ts == TimeScale.fixedUpdate ? new WaitForFixedUpdate() : null;
  }

  public class Coroutine : IEnumerator {
    readonly IEnumerator enumerator;
    readonly MonoBehaviour behaviour;
    UnityEngine.Coroutine unityCoroutine;
    bool _finished;

    public Coroutine(MonoBehaviour behaviour, IEnumerator enumerator) {
      this.enumerator = enumerator;
      this.behaviour = behaviour;
      unityCoroutine = behaviour.StartCoroutine(this);
    }

    public object Current => enumerator.Current;
    public bool MoveNext() {
      if (_finished) return false;
      if (enumerator.MoveNext()) return true;
      _finished = true;
      return false;
    }
    public void Reset() => throw new NotSupportedException();

    public void stop() {
      if (_finished) return;
      if (behaviour && unityCoroutine != null) behaviour.StopCoroutine(unityCoroutine);
      _finished = true;
    }
  }

  public struct Percentage {
    public readonly float value;
    public Percentage(float value) { this.value = value; }
  }

  public class CoroutineInterval : System.Collections.Generic.IEnumerable<Percentage> {
    readonly Duration duration;
    readonly TimeScale timeScale;
    public CoroutineInterval(Duration duration, TimeScale timeScale = TimeScale.Unity) {
      this.duration = duration;
      this.timeScale = timeScale;
    }

    public System.Collections.Generic.IEnumerator<Percentage> GetEnumerator() {
      var start = timeScale.now();
      var length = duration.seconds;
      while (true) {
        var elapsed = timeScale.now() - start;
        var done = elapsed >= length;
        yield return new Percentage(done ? 1 : elapsed / length);
        if (done) yield break;
      }
    }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public static class ASync {
    class Helper : MonoBehaviour {
      public void Update() {
        if (this != _helper) return;
        mainThreadId = Thread.CurrentThread.ManagedThreadId;
        while (mainThreadActions.TryDequeue(out var a)) a();
      }
    }

    static Helper _helper;
    static int mainThreadId = Thread.CurrentThread.ManagedThreadId;
    static readonly ConcurrentQueue<Act> mainThreadActions = new ConcurrentQueue<Act>();

    static Helper helper { get {
      if (!_helper) {
        var go = new GameObject("ASync helper");
        UnityEngine.Object.DontDestroyOnLoad(go);
        _helper = go.AddComponent<Helper>();
      }
      return _helper;
    } }

    public static Coroutine StartCoroutine(IEnumerator e) => new Coroutine(helper, e);
    public static Coroutine StartCoroutine(MonoBehaviour behaviour, IEnumerator e) => new Coroutine((object) behaviour == null ? helper : behaviour, e);

    public static Coroutine WithDelay(float seconds, Act act, MonoBehaviour behaviour = null, TimeScale scale = TimeScale.Unity) =>
      StartCoroutine(behaviour, delayEnum(seconds, act, scale));
    public static Coroutine WithDelay(GameObject go, float seconds, Act act, TimeScale scale = TimeScale.Unity) =>
      new Coroutine(go.EnsureComponent<Helper>(), delayEnum(seconds, act, scale));

    public static Coroutine WithDelayFixedUpdate(GameObject go, float seconds, Act act) =>
      WithDelay(go, seconds, act, TimeScale.fixedUpdate);

    static IEnumerator delayEnum(float seconds, Act act, TimeScale scale) {
      var end = scale.now() + seconds;
      do yield return scale.yieldInstruction(); while (scale.now() < end);
      act();
    }

    public static Coroutine NextFrame(Act act) => StartCoroutine(nextFrameEnum(act));
    static IEnumerator nextFrameEnum(Act act) { yield return null; act(); }

    public static Coroutine EveryFrame(MonoBehaviour behaviour, Fn<bool> f) => StartCoroutine(behaviour, everyFrameEnum(f));
    static IEnumerator everyFrameEnum(Fn<bool> f) {
      do yield return null; while (f());
    }

    public static Coroutine EveryXSeconds(float seconds, Fn<bool> f, MonoBehaviour behaviour = null, TimeScale scale = TimeScale.Unity) =>
      StartCoroutine(behaviour, everyXSecondsEnum(seconds, f, scale));
    static IEnumerator everyXSecondsEnum(float seconds, Fn<bool> f, TimeScale scale) {
      var next = scale.now() + seconds;
      while (true) {
        yield return scale.yieldInstruction();
        if (scale.now() < next) continue;
        next += seconds;
        if (!f()) yield break;
      }
    }

    public static bool isMainThread => Thread.CurrentThread.ManagedThreadId == mainThreadId;

    public static void OnMainThread(Act act, bool runNowIfOnMainThread = true) {
      if (runNowIfOnMainThread && isMainThread) { act(); return; }
      mainThreadActions.Enqueue(act);
      if (isMainThread) _ = helper;
    }
  }
}
