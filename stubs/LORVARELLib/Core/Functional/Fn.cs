// Stand-in for the outside library's functional core: the Fn/Act delegates (it declares them in System), Unit and Fn helpers.
namespace System {
  public delegate void Act();
  public delegate void Act<in A>(A a);
  public delegate R Fn<out R>();
  public delegate R Fn<in A, out R>(A a);
  public delegate R Fn<in A, in B, out R>(A a, B b);
  public delegate R Fn<in A, in B, in C, out R>(A a, B b, C c);
}

namespace com.beltelor.LORVARELLib.Functional {
  public struct Unit {
    public static readonly Unit instance = new Unit();
  }

  public static class Fn {
    public static A keep1stArg<A, B>(A a, B b) => a;
  }
}
