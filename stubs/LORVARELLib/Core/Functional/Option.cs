// Stand-in for the outside library's Option type and its extensions.
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.LORVARELLib.Functional {
  public struct Option<A> : IEquatable<Option<A>>, IEnumerable<A> {
    public static readonly Option<A> None = new Option<A>();

    readonly A value;
    public readonly bool isSome;

    public Option(A value) { this.value = value; isSome = true; }

    public bool isNone => !isSome;
    public A get { get {
      if (isNone) throw new InvalidOperationException("Option#get on None");
      return value;
    } }

    public A getOrElse(A a) => isSome ? value : a;
    public A getOrElse(Fn<A> a) => isSome ? value : a();
    public B fold<B>(Fn<B> ifNone, Fn<A, B> ifSome) => isSome ? ifSome(value) : ifNone();
    public B fold<B>(B ifNone, Fn<A, B> ifSome) => isSome ? ifSome(value) : ifNone;
    public void voidFold(Act ifNone, Act<A> ifSome) { if (isSome) ifSome(value); else ifNone(); }
    public Option<B> map<B>(Fn<A, B> f) => isSome ? new Option<B>(f(value)) : Option<B>.None;
    public Option<B> flatMap<B>(Fn<A, Option<B>> f) => isSome ? f(value) : Option<B>.None;
    public Option<A> filter(Fn<A, bool> p) => isSome && p(value) ? this : None;
    public Option<A> filter(bool keep) => keep ? this : None;
    public bool exists(Fn<A, bool> p) => isSome && p(value);
    public void Do(Act<A> ifSome, Act ifNone = null) { if (isSome) ifSome(value); else ifNone?.Invoke(); }
    public Option<A> none => None;
    public Future<A> toFuture() => isSome ? Future.successful(value) : Future.unfulfilled<A>();

    public Option<A> tap(Act<A> f) { if (isSome) f(value); return this; }

    public IEnumerator<A> GetEnumerator() { if (isSome) yield return value; }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

    public static Option<A> operator |(Option<A> a, Option<A> b) => a.isSome ? a : b;
    public static bool operator true(Option<A> o) => o.isSome;
    public static bool operator false(Option<A> o) => o.isNone;

    public bool Equals(Option<A> other) =>
      isSome == other.isSome && (isNone || EqualityComparer<A>.Default.Equals(value, other.value));
    public override bool Equals(object obj) => obj is Option<A> o && Equals(o);
    public override int GetHashCode() => isSome ? EqualityComparer<A>.Default.GetHashCode(value) : 0;
    public override string ToString() => isSome ? $"Some({value})" : "None";
  }

  public static class OptionExts {
    public static Option<A> some<A>(this A a) => new Option<A>(a);
    public static Option<A> opt<A>(this A a) => a == null || a is UnityEngine.Object o && !o ? Option<A>.None : new Option<A>(a);
    public static Option<A> opt<A>(this bool condition, A a) => condition ? new Option<A>(a) : Option<A>.None;
    public static Option<A> flatten<A>(this Option<Option<A>> o) => o.isSome ? o.get : Option<A>.None;
  }
}
