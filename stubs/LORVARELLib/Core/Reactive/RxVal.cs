// Stand-in for the outside library's reactive values: IRxVal/IRxRef, RxRef, RxVal and their operations.
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Reactive {
  public interface IRxVal<A> : IObservable<A> {
    A value { get; }
  }

  public interface IRxRef<A> : IRxVal<A> {
    new A value { get; set; }
  }

  public class RxRef<A> : Observable<A>, IRxRef<A> {
    A _value;
    public RxRef() : this(default) { }
    public RxRef(A initial) { _value = initial; }

    public virtual A value {
      get => _value;
      set {
        if (EqualityComparer<A>.Default.Equals(_value, value)) return;
        _value = value;
        submit(value);
      }
    }

    public override ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) {
      var sub = base.subscribe(tracker, onEvent);
      onEvent(_value);
      return sub;
    }
  }

  public static class RxRef {
    public static IRxRef<A> a<A>(A initial) => new RxRef<A>(initial);
  }

  public class RxVal<A> : Observable<A>, IRxVal<A> {
    readonly Fn<A> compute;
    readonly Ref<A> lastRef;

    public RxVal(Fn<A> compute, Fn<Act<Unit>, ISubscription> subscribeToSources)
      : this(compute, subscribeToSources, Ref.a(default(A))) { }

    RxVal(Fn<A> compute, Fn<Act<Unit>, ISubscription> subscribeToSources, Ref<A> lastRef)
      : base(push => {
        lastRef.value = compute();
        return subscribeToSources(_ => {
          var v = compute();
          if (EqualityComparer<A>.Default.Equals(v, lastRef.value)) return;
          lastRef.value = v;
          push(v);
        });
      }) {
      this.compute = compute;
      this.lastRef = lastRef;
    }

    public A value => subscribersCount > 0 ? lastRef.value : compute();

    public override ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) {
      var sub = base.subscribe(tracker, onEvent);
      onEvent(value);
      return sub;
    }
  }

  public static class RxVal {
    public static IRxVal<A> cached<A>(A value) => new RxRef<A>(value);

    internal static ISubscription onChange<A>(IRxVal<A> src, Act<Unit> f) {
      var first = true;
      return src.subscribe(NeverDisposeDisposableTracker.instance, _ => { if (first) first = false; else f(F.unit); });
    }

    internal static Fn<Act<Unit>, ISubscription> onAnyChange(params Fn<Act<Unit>, ISubscription>[] sources) => f => {
      var subs = Array.ConvertAll(sources, s => s(f));
      return new Subscription(() => { foreach (var s in subs) s.unsubscribe(); });
    };
  }

  public static class RxValOps {
    public static IRxVal<B> map<A, B>(this IRxVal<A> src, Fn<A, B> f) =>
      new RxVal<B>(() => f(src.value), push => RxVal.onChange(src, push));

    public static IRxVal<B> flatMap<A, B>(this IRxVal<A> src, Fn<A, IRxVal<B>> f) {
      IRxVal<B> inner = null;
      ISubscription innerSub = null;
      return new RxVal<B>(
        () => (innerSub != null ? inner : f(src.value)).value,
        push => {
          Act follow = () => {
            innerSub?.unsubscribe();
            inner = f(src.value);
            innerSub = RxVal.onChange(inner, push);
          };
          follow();
          var outer = RxVal.onChange(src, _ => { follow(); push(F.unit); });
          return new Subscription(() => { outer.unsubscribe(); innerSub?.unsubscribe(); innerSub = null; });
        });
    }

    public static IRxVal<C> zip<A, B, C>(this IRxVal<A> a, IRxVal<B> b, Fn<A, B, C> f) =>
      new RxVal<C>(() => f(a.value, b.value), RxVal.onAnyChange(p => RxVal.onChange(a, p), p => RxVal.onChange(b, p)));

    public static IRxVal<D> zip<A, B, C, D>(this IRxVal<A> a, IRxVal<B> b, IRxVal<C> c, Fn<A, B, C, D> f) =>
      new RxVal<D>(
        () => f(a.value, b.value, c.value),
        RxVal.onAnyChange(p => RxVal.onChange(a, p), p => RxVal.onChange(b, p), p => RxVal.onChange(c, p)));
  }
}
