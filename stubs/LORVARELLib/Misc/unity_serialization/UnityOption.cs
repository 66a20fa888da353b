// Stand-in for the outside library's inspector-serializable optional values.
using System;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.unity_serialization {
  [Serializable]
  public abstract class UnityOption<A> {
    [SerializeField] bool _isSome;
    [SerializeField] A _value;

    protected UnityOption() { }
    protected UnityOption(Option<A> o) { _isSome = o.isSome; _value = o.getOrElse(default(A)); }

    public bool isSome => _isSome;
    public A __unsafeGetValue => _value;
    public Option<A> value => _isSome ? F.some(_value) : Option<A>.None;
  }

  [Serializable] public class UnityOptionFloat : UnityOption<float> {
    public UnityOptionFloat() { }
    public UnityOptionFloat(Option<float> o) : base(o) { }
  }
  [Serializable] public class UnityOptionVector2 : UnityOption<Vector2> {
    public UnityOptionVector2() { }
    public UnityOptionVector2(Option<Vector2> o) : base(o) { }
  }
  [Serializable] public class UnityOptionVector3 : UnityOption<Vector3> {
    public UnityOptionVector3() { }
    public UnityOptionVector3(Option<Vector3> o) : base(o) { }
  }
}
