// Stand-in for the outside library's functional helpers: F (constructors), Tpl tuples, Ref and LazyVal.
using System;

namespace com.beltelor.LORVARELLib.Functional {
  public static class F {
    public static readonly Unit unit = Unit.instance;
    public static Option<A> some<A>(A a) => new Option<A>(a);
    public static Option<A> none<A>() => Option<A>.None;
    public static Option<A> opt<A>(A a) => a.opt();
    public static Either<A, B> left<A, B>(A a) => Either<A, B>.Left(a);
    public static Either<A, B> right<A, B>(B b) => Either<A, B>.Right(b);
    public static Tpl<A, B> t<A, B>(A a, B b) => new Tpl<A, B>(a, b);
    public static Tpl<A, B, C, D> t<A, B, C, D>(A a, B b, C c, D d) => new Tpl<A, B, C, D>(a, b, c, d);
    public static LazyVal<A> lazy<A>(Fn<A> f) => new LazyVal<A>(f);
    public static A[] emptyArray<A>() => Array.Empty<A>();
    public static bool and3(bool a, bool b, bool c) => a && b && c;
    public static Try<A> doTry<A>(Fn<A> f) {
      try { return new Try<A>(f()); }
      catch (Exception e) { return new Try<A>(e); }
    }
  }

  public class Tpl<P1, P2> {
    public readonly P1 _1; public readonly P2 _2;
    public Tpl(P1 p1, P2 p2) { _1 = p1; _2 = p2; }
  }

  public class Tpl<P1, P2, P3, P4> {
    public readonly P1 _1; public readonly P2 _2; public readonly P3 _3; public readonly P4 _4;
    public Tpl(P1 p1, P2 p2, P3 p3, P4 p4) { _1 = p1; _2 = p2; _3 = p3; _4 = p4; }
  }

  public class Ref<A> {
    readonly Fn<A> getter; readonly Act<A> setter;
    public Ref(Fn<A> getter, Act<A> setter) { this.getter = getter; this.setter = setter; }
    public A value { get => getter(); set => setter(value); }
  }

  public static class Ref {
    public static Ref<A> a<A>(Fn<A> getter, Act<A> setter) => new Ref<A>(getter, setter);
    public static Ref<A> a<A>(A initial) { var v = initial; return new Ref<A>(() => v, nv => v = nv); }
  }

  public class LazyVal<A> {
    readonly Lazy<A> lazy;
    public LazyVal(Fn<A> f) { lazy = new Lazy<A>(() => f()); }
    public A strict => lazy.Value;
  }
}
