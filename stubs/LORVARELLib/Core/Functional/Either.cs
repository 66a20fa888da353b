// Stand-in for the outside library's sum types: Either, Try, OneOf and These.
using System;

namespace com.beltelor.LORVARELLib.Functional {
  public struct Either<A, B> {
    readonly A _left; readonly B _right;
    public readonly bool isLeft;
    Either(A left, B right, bool isLeft) { _left = left; _right = right; this.isLeft = isLeft; }
    public static Either<A, B> Left(A a) => new Either<A, B>(a, default, true);
    public static Either<A, B> Right(B b) => new Either<A, B>(default, b, false);
    public static implicit operator Either<A, B>(A a) => Left(a);
    public static implicit operator Either<A, B>(B b) => Right(b);

    public bool isRight => !isLeft;
    public Option<A> leftValue => isLeft ? new Option<A>(_left) : Option<A>.None;
    public Option<B> rightValue => isRight ? new Option<B>(_right) : Option<B>.None;
    public C fold<C>(Fn<A, C> onLeft, Fn<B, C> onRight) => isLeft ? onLeft(_left) : onRight(_right);
    public override string ToString() => isLeft ? $"Left({_left})" : $"Right({_right})";
  }

  public struct Try<A> {
    readonly A _value;
    public readonly Exception exception;
    public Try(A value) { _value = value; exception = null; }
    public Try(Exception e) { _value = default; exception = e; }
    public bool isSuccess => exception == null;
    public Option<A> value => isSuccess ? new Option<A>(_value) : Option<A>.None;
    public A getOrThrow => isSuccess ? _value : throw exception;
  }

  public struct OneOf<A, B, C> {
    public enum Choice : byte { A, B, C }
    readonly A _a; readonly B _b; readonly C _c;
    public readonly Choice whichOne;
    public OneOf(A a) { _a = a; _b = default; _c = default; whichOne = Choice.A; }
    public R fold<R>(Fn<A, R> onA, Fn<B, R> onB, Fn<C, R> onC) =>
      whichOne == Choice.A ? onA(_a) : whichOne == Choice.B ? onB(_b) : onC(_c);
  }

  public struct These<A, B> {
    public readonly A a;
    public readonly Option<B> b;
    public These(A a) { this.a = a; b = Option<B>.None; }
    public These(A a, B b) { this.a = a; this.b = new Option<B>(b); }
    public Tpl<A, Option<B>> asTuple() => F.t(a, b);
  }
}
