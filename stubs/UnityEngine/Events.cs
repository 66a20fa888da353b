// Stand-in for the Unity engine: UnityEvent and UnityAction (runtime listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
  public delegate void UnityAction();

  [Serializable]
  public class UnityEvent {
    [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
    public void AddListener(UnityAction call) => listeners.Add(call);
    public void Invoke() { foreach (var d in listeners.ToArray()) d(); }
  }
}
