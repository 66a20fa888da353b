// Stand-in for the outside library's inspector-set float range.
using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.unity_serialization {
  [Serializable]
  public struct FRange {
    [SerializeField] float _from, _to;

    public FRange(float from, float to) { _from = from; _to = to; }

    /// A value between from and to, drawn with UnityEngine.Random.
    public float random => UnityEngine.Random.Range(_from, _to);
  }
}
