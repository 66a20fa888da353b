// Stand-in for the Unity engine: Transform and RectTransform.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  /// <summary>
  /// Keeps each object's position, rotation and scale relative to its parent and gets world values
  /// by composing them up the parent chain, while RectTransform works out its size from the parent
  /// rect, its anchors and sizeDelta. Space has only Self here, unlike Unity, which also has World.
  /// </summary>
  public enum Space { Self }

  public class Transform : Component, IEnumerable {
    Vector3 lp, ls = Vector3.one;
    Quaternion lr = Quaternion.identity;
    Transform _parent;
    internal readonly List<Transform> children = new List<Transform>();

    internal virtual void copyFrom(Transform o) { lp = o.lp; lr = o.lr; ls = o.ls; }
    internal void takeHierarchyOf(Transform o) {
      _parent = o._parent;
      if (_parent != null) _parent.children[_parent.children.IndexOf(o)] = this;
      foreach (var c in o.children) { c._parent = this; children.Add(c); }
      o.children.Clear();
    }
    internal void attach(Transform p) {
      _parent?.children.Remove(this);
      _parent = p;
      p?.children.Add(this);
    }
    /// This transform and its descendants, depth first; without inactive objects unless asked.
    internal IEnumerable<Transform> hierarchy(bool includeInactive = true) {
      if (!includeInactive && !gameObject.activeInHierarchy) yield break;
      yield return this;
      foreach (var c in children.ToArray())
        foreach (var t in c.hierarchy(includeInactive)) yield return t;
    }

    public Transform parent { get => _parent; set => SetParent(value, true); }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

    public void SetParent(Transform p, bool worldPositionStays) {
      var wasActive = gameObject.activeInHierarchy;
      Vector3 pos = position, scale = lossyScale;
      var rot = rotation;
      attach(p);
      if (worldPositionStays) {
        position = pos; rotation = rot;
        var ps = p == null ? Vector3.one : p.lossyScale;
        localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
      }
      if (wasActive != gameObject.activeInHierarchy) Engine.refresh(gameObject);
    }
    static float div(float a, float b) => b == 0 ? a : a / b;
    /// <summary>
    /// An object without a parent gives 0 here, and SetSiblingIndex leaves it alone, unlike Unity,
    /// where objects at the root of a scene also have an order among themselves that these calls
    /// read and change.
    /// </summary>
    public int GetSiblingIndex() => _parent == null ? 0 : _parent.children.IndexOf(this);
    public void SetSiblingIndex(int index) {
      if (_parent == null) return;
      _parent.children.Remove(this);
      _parent.children.Insert(Mathf.Clamp(index, 0, _parent.children.Count), this);
    }
    public Transform Find(string path) {
      var t = this;
      foreach (var part in path.Split('/')) {
        t = t.children.FirstOrDefault(c => c.name == part);
        if (t == null) return null;
      }
      return t;
    }

    public Vector3 localPosition { get => lp; set => lp = value; }
    public Quaternion localRotation { get => lr; set => lr = value.normalized; }
    public Vector3 localScale { get => ls; set => ls = value; }
    public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    public Vector3 position {
      get => _parent == null ? lp : _parent.TransformPoint(lp);
      set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
    }
    public Quaternion rotation {
      get => _parent == null ? lr : _parent.rotation * lr;
      set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls);

    public Vector3 TransformPoint(Vector3 p) {
      var local = lr * Vector3.Scale(ls, p) + lp;
      return _parent == null ? local : _parent.TransformPoint(local);
    }
    /// Axis-aligned world bounds of bounds in local space (rotation not taken into account).
    internal Bounds worldBounds(Bounds local) {
      var s = lossyScale;
      return new Bounds(TransformPoint(local.center), Vector3.Scale(local.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
    }
    public Vector3 InverseTransformPoint(Vector3 p) {
      var inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
      var v = Quaternion.Inverse(lr) * (inParent - lp);
      return new Vector3(div(v.x, ls.x), div(v.y, ls.y), div(v.z, ls.z));
    }

    public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => localRotation = lr * Quaternion.Euler(x, y, z);
  }

  /// A transform with a rect: its size comes from the parent rect, the anchors and sizeDelta.
  public sealed class RectTransform : Transform {
    Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f), _sizeDelta = new Vector2(100, 100);
    public Vector2 pivot = new Vector2(0.5f, 0.5f);

    internal override void copyFrom(Transform o) {
      base.copyFrom(o);
      if (o is RectTransform r) { _anchorMin = r._anchorMin; _anchorMax = r._anchorMax; _sizeDelta = r._sizeDelta; pivot = r.pivot; }
    }

    Rect parentRect => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
    Vector2 size => Vector2.Scale(parentRect.size, _anchorMax - _anchorMin) + _sizeDelta;
    public Rect rect { get { var s = size; return new Rect(-Vector2.Scale(pivot, s), s); } }
    public Vector2 sizeDelta { get => _sizeDelta; set => resize(() => _sizeDelta = value); }
    Vector2 anchorRef {
      get { var r = parentRect; return r.position + Vector2.Scale(r.size, _anchorMin + Vector2.Scale(_anchorMax - _anchorMin, pivot)); }
    }
    public Vector2 anchoredPosition {
      get => (Vector2) localPosition - anchorRef;
      set { var a = anchorRef; localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z); }
    }

    void resize(System.Action change) {
      var before = size;
      change();
      if (before != size) dimensionsChanged();
    }
    /// Sends OnRectTransformDimensionsChange here and down to the children whose size follows this one.
    internal void dimensionsChanged() {
      if (gameObject.activeInHierarchy)
        foreach (var c in gameObject.components.ToArray()) if (c.isEnabled) Engine.send(c, "OnRectTransformDimensionsChange");
      foreach (var c in children.ToArray())
        if (c is RectTransform r && r._anchorMin != r._anchorMax) r.dimensionsChanged();
    }
  }
}
