// Stand-in for the outside library's disposable trackers: they hold subscriptions and dispose them together.
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace com.beltelor.LORVARELLib.dispose {
  public interface IDisposableTracker : IDisposable {
    void track(IDisposable a);
  }

  public class DisposableTracker : IDisposableTracker {
    readonly List<IDisposable> list = new List<IDisposable>();
    public void track(IDisposable a) => list.Add(a);
    public void Dispose() {
      var copy = list.ToArray();
      list.Clear();
      foreach (var d in copy) d.Dispose();
    }
  }

  public class NeverDisposeDisposableTracker : IDisposableTracker {
    public static readonly NeverDisposeDisposableTracker instance = new NeverDisposeDisposableTracker();
    NeverDisposeDisposableTracker() { }
    public void track(IDisposable a) { }
    public void Dispose() { }
  }

  public class GameObjectDisposableTracker : MonoBehaviour, IDisposableTracker {
    readonly DisposableTracker tracker = new DisposableTracker();
    public void track(IDisposable a) => tracker.track(a);
    public void Dispose() => tracker.Dispose();
    public void OnDestroy() => tracker.Dispose();

    public static IDisposableTracker of(GameObject go) => go.EnsureComponent<GameObjectDisposableTracker>();
  }
}
