// Stand-in for the Unity engine: UnityEvent and UnityAction (runtime listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
  public delegate void UnityAction();
  public delegate void UnityAction<T0>(T0 arg0);
  public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

  [Serializable]
  public abstract class UnityEventBase {
    [NonSerialized] readonly List<Delegate> listeners = new List<Delegate>();
    protected void add(Delegate d) => listeners.Add(d);
    protected Delegate[] current => listeners.ToArray();
  }

  [Serializable]
  public class UnityEvent : UnityEventBase {
    public void AddListener(UnityAction call) => add(call);
    public void Invoke() { foreach (UnityAction d in current) d(); }
  }

  [Serializable]
  public class UnityEvent<T0> : UnityEventBase {
    public void AddListener(UnityAction<T0> call) => add(call);
    public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in current) d(arg0); }
  }

  [Serializable]
  public class UnityEvent<T0, T1> : UnityEventBase {
    public void AddListener(UnityAction<T0, T1> call) => add(call);
    public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> d in current) d(arg0, arg1); }
  }
}
