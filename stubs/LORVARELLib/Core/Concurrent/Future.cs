// Stand-in for the outside library's futures and promises: single-assignment values with callbacks.
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELLib.Concurrent {
  public class Future<A> {
    Option<A> _value;
    List<Act<A>> listeners = new List<Act<A>>();

    internal Future() { }

    public Option<A> value => _value;

    internal bool tryComplete(A a) {
      if (_value.isSome) return false;
      _value = new Option<A>(a);
      var ls = listeners;
      listeners = null;
      foreach (var l in ls) l(a);
      return true;
    }

    public void onComplete(Act<A> f) {
      if (_value.isSome) f(_value.get);
      else listeners.Add(f);
    }

    public static Future<A> successful(A a) { var f = new Future<A>(); f.tryComplete(a); return f; }
    public static Future<A> unfulfilled => new Future<A>();
    public static Future<A> async(out Promise<A> promise) {
      var f = new Future<A>();
      promise = new Promise<A>(f);
      return f;
    }
    public static Future<A> async(Act<Promise<A>> body) {
      var f = async(out var p);
      body(p);
      return f;
    }

    public Future<B> flatMap<B>(Fn<A, Future<B>> fn) =>
      Future<B>.async(p => onComplete(a => fn(a).onComplete(p.complete)));
    public Future<B> collect<B>(Fn<A, Option<B>> fn) =>
      Future<B>.async(p => onComplete(a => { foreach (var b in fn(a)) p.complete(b); }));
    public Future<C> zip<B, C>(Future<B> other, Fn<A, B, C> fn) =>
      Future<C>.async(p => onComplete(a => other.onComplete(b => p.complete(fn(a, b)))));
    public Future<Tpl<A, B>> zip<B>(Future<B> other) => zip(other, F.t);

    public override string ToString() => $"Future({_value})";
  }

  public class Promise<A> {
    public readonly Future<A> future;
    internal Promise(Future<A> future) { this.future = future; }
    public void complete(A a) {
      if (!future.tryComplete(a)) throw new InvalidOperationException($"Promise already completed: {future}, new value {a}");
    }
    public bool tryComplete(A a) => future.tryComplete(a);
  }

  public static class Future {
    public static Future<A> a<A>(Act<Promise<A>> body) => Future<A>.async(body);
    public static Future<A> successful<A>(A a) => Future<A>.successful(a);
    public static Future<A> unfulfilled<A>() => Future<A>.unfulfilled;
  }

  public static class FutureExts {
    public static IRxVal<Option<A>> toRxVal<A>(this Future<A> f) {
      var rx = RxRef.a(f.value);
      f.onComplete(a => rx.value = new Option<A>(a));
      return rx;
    }

    public static IRxVal<A> toRxVal<A>(this Future<IRxVal<A>> f, A whileNotCompleted) =>
      f.toRxVal().flatMap(opt => opt.fold(() => RxVal.cached(whileNotCompleted), rx => rx));
  }
}
