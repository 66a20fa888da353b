// Stand-in for the outside library's observables: IObservable (global, so it is found before System.IObservable, which it extends), Subscription, Observable, Subject, ObservableOps.
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

public interface IObservable<A> : System.IObservable<A> {
  ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent);
  ISubscription subscribe(GameObject gameObject, Act<A> act) => subscribe(GameObjectDisposableTracker.of(gameObject), act);
}

namespace com.beltelor.LORVARELLib.Reactive {
  public interface ISubscription : IDisposable {
    void unsubscribe();
  }

  public class Subscription : ISubscription {
    public static readonly ISubscription empty = new Subscription(() => { });
    Act onUnsubscribe;
    public Subscription(Act onUnsubscribe) { this.onUnsubscribe = onUnsubscribe; }
    public bool isSubscribed => onUnsubscribe != null;
    public void unsubscribe() {
      var a = onUnsubscribe;
      onUnsubscribe = null;
      a?.Invoke();
    }
    public void Dispose() => unsubscribe();
  }

  public class Observable<A> : IObservable<A> {
    readonly List<Tpl<Subscription, Act<A>>> subscribers = new List<Tpl<Subscription, Act<A>>>();
    readonly Fn<Act<A>, ISubscription> subscribeToSource;
    ISubscription sourceSubscription;

    protected Observable() { }
    public Observable(Fn<Act<A>, ISubscription> subscribeToSource) { this.subscribeToSource = subscribeToSource; }

    public int subscribersCount => subscribers.Count;

    protected void submit(A a) {
      foreach (var t in subscribers.ToArray())
        if (t._1.isSubscribed) t._2(a);
    }

    public virtual ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) {
      Subscription sub = null;
      sub = new Subscription(() => {
        subscribers.RemoveAll(t => t._1 == sub);
        if (subscribers.Count == 0 && sourceSubscription != null) {
          var s = sourceSubscription;
          sourceSubscription = null;
          s.unsubscribe();
        }
      });
      subscribers.Add(F.t(sub, onEvent));
      if (subscribeToSource != null && sourceSubscription == null) sourceSubscription = subscribeToSource(submit);
      tracker.track(sub);
      return sub;
    }

    public ISubscription subscribe(Act<A> onEvent) => subscribe(NeverDisposeDisposableTracker.instance, onEvent);

    public IDisposable Subscribe(IObserver<A> observer) =>
      subscribe(NeverDisposeDisposableTracker.instance, observer.OnNext);
  }

  public class Subject<A> : Observable<A> {
    public void push(A a) => submit(a);
  }

  public static class ObservableOps {
    public static ISubscription subscribe<A>(this System.IObservable<A> o, IDisposableTracker tracker, Act<A> onEvent) {
      return ((IObservable<A>) o).subscribe(tracker, onEvent);
    }

    public static ISubscription subscribe<A>(this System.IObservable<A> o, GameObject gameObject, Act<A> act) =>
      o.subscribe(GameObjectDisposableTracker.of(gameObject), act);

    public static ISubscription subscribeUnit(this System.IObservable<Unit> o, GameObject gameObject, Act act) =>
      o.subscribe(gameObject, _ => act());

    static Fn<Act<B>, ISubscription> from<A, B>(System.IObservable<A> o, Fn<Act<B>, Act<A>> f) =>
      push => o.subscribe(NeverDisposeDisposableTracker.instance, f(push));

    public static IObservable<B> map<A, B>(this System.IObservable<A> o, Fn<A, B> f) =>
      new Observable<B>(from<A, B>(o, push => a => push(f(a))));

    public static IObservable<A> filter<A>(this System.IObservable<A> o, Fn<A, bool> p) =>
      new Observable<A>(from<A, A>(o, push => a => { if (p(a)) push(a); }));

    public static IObservable<A> join<A>(this System.IObservable<A> o, System.IObservable<A> other) =>
      new Observable<A>(push => {
        var s1 = o.subscribe(NeverDisposeDisposableTracker.instance, push);
        var s2 = other.subscribe(NeverDisposeDisposableTracker.instance, push);
        return new Subscription(() => { s1.unsubscribe(); s2.unsubscribe(); });
      });
  }
}
