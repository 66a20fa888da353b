// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
  public class Object {
    static int nextId;
    internal readonly int id = ++nextId;
    internal bool destroyed;
    string _name = "";
    public virtual string name { get => _name; set => _name = value; }
    public int GetInstanceID() => id;

    /// Destroyed objects compare equal to null, like in the engine.
    public static bool operator ==(Object a, Object b) {
      bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
      return an || bn ? an && bn : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => o != null;
    public override bool Equals(object o) => o is Object ob ? this == ob : o == null && this == null;
    public override int GetHashCode() => id;
    public override string ToString() => $"{name} ({GetType().FullName})";

    public static void Destroy(Object obj, float t = 0) { if (obj) Engine.destroyLater(obj, t); }
    public static void DontDestroyOnLoad(Object target) {
      var go = target as GameObject ?? (target as Component)?.gameObject;
      if (go && go.transform.parent) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
      else if (go) go.keepOnLoad = true;
    }

    public static T Instantiate<T>(T original) where T : Object => (T) Instantiate((Object) original);
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object =>
      (T) Instantiate((Object) original, parent, worldPositionStays);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
      (T) Instantiate((Object) original, position, rotation);
    public static Object Instantiate(Object original) => Cloner.clone(original, t => { });
    public static Object Instantiate(Object original, Transform parent, bool worldPositionStays = false) =>
      Cloner.clone(original, t => t.SetParent(parent, worldPositionStays));
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
      Cloner.clone(original, t => { t.position = position; t.rotation = rotation; });

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    /// <summary>
    /// Only components are searched, so FindObjectsOfType(typeof(GameObject)) gives an empty array
    /// in this stub, unlike Unity, which returns the active GameObjects.
    /// </summary>
    public static Object[] FindObjectsOfType(Type type) =>
      Engine.objects.ToArray().Where(g => g.activeInHierarchy)
        .SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();
  }

  /// Clones objects like Instantiate: serialized fields copied, references inside the clone re-pointed to the clones.
  static class Cloner {
    public static Object clone(Object original, Action<Transform> place) {
      if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
      if (original is ScriptableObject so) {
        var copy = (ScriptableObject) ScriptableObject.CreateInstance(so.GetType());
        copyFields(so, copy, new Dictionary<Object, Object>());
        copy.name = so.name + "(Clone)";
        return copy;
      }
      // Any other Object, such as a Material or a Sprite, fails this cast and throws
      // InvalidCastException in this stub, unlike Unity, which clones it.
      var srcGo = original as GameObject ?? ((Component) original).gameObject;
      var map = new Dictionary<Object, Object>();
      var root = cloneGo(srcGo, map);
      root.name = srcGo.name + "(Clone)";
      root.transform.localPosition = srcGo.transform.position;
      root.transform.localRotation = srcGo.transform.rotation;
      foreach (var pair in map.ToArray()) if (pair.Key is Component c) copyFields(c, pair.Value, map);
      place(root.transform);
      Engine.objects.Add(root);
      foreach (var t in root.transform.hierarchy().Skip(1)) Engine.objects.Add(t.gameObject);
      Engine.refresh(root);
      return map[original];
    }

    static GameObject cloneGo(GameObject src, Dictionary<Object, Object> map) {
      var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, activeSelfRaw = src.activeSelf };
      map[src] = go;
      foreach (var c in src.components) {
        Component copy;
        if (c is Transform t) {
          if (c is RectTransform) go.addRaw(typeof(RectTransform));
          go.transform.copyFrom(t);
          copy = go.transform;
        }
        else copy = go.addRaw(c.GetType());
        map[c] = copy;
      }
      foreach (Transform child in src.transform) cloneGo(child.gameObject, map).transform.attach(go.transform);
      return go;
    }

    static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

    internal static void copyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0) {
      for (var t = from.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (serialized(f) && depth < 10) f.SetValue(to, copyValue(f.GetValue(from), map, depth));
      if (from is Behaviour b) ((Behaviour) to).enabledRaw = b.enabled;
    }

    /// Fills null serialized fields as the engine's serializer does: "" for strings, empty arrays and lists, new serializable objects.
    internal static void initSerialized(object o, int depth = 0) {
      for (var t = o.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (!serialized(f) || typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsValueType) continue;
          var ft = f.FieldType;
          var current = f.GetValue(o);
          if (current != null) {
            if (depth < 7 && !(current is string) && !(current is IList)) initSerialized(current, depth + 1);
            continue;
          }
          if (ft == typeof(string)) f.SetValue(o, "");
          else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
          else if (depth < 7 && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
            var v = Activator.CreateInstance(ft, true);
            if (!(v is IList)) initSerialized(v, depth + 1);
            f.SetValue(o, v);
          }
        }
    }

    static bool serialized(FieldInfo f) =>
      !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
      && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || (f.DeclaringType.Namespace?.StartsWith("UnityEngine") == true && typeof(Component).IsAssignableFrom(f.DeclaringType)))
      && serializable(f.FieldType);

    /// <summary>
    /// Arrays of arrays, lists of lists and multidimensional arrays pass this check in this stub,
    /// unlike Unity, whose serializer skips such fields.
    /// </summary>
    static bool serializable(Type t) =>
      t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
      || (t.IsArray && serializable(t.GetElementType()))
      || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && serializable(t.GetGenericArguments()[0]))
      || (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));

    static object copyValue(object v, Dictionary<Object, Object> map, int depth) {
      switch (v) {
        case null: return null;
        case Object o: return map.TryGetValue(o, out var n) ? n : o;
        case string _: return v;
        case Array a: {
          var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
          for (var i = 0; i < a.Length; i++) copy.SetValue(copyValue(a.GetValue(i), map, depth + 1), i);
          return copy;
        }
        case IList l when v.GetType().IsGenericType: {
          var copy = (IList) Activator.CreateInstance(v.GetType());
          foreach (var e in l) copy.Add(copyValue(e, map, depth + 1));
          return copy;
        }
      }
      var type = v.GetType();
      // Structs are returned as they are, so an Object reference held in a serializable struct
      // still points into the original hierarchy, unlike Unity, which re-points it to the clone.
      if (type.IsValueType) return v;
      var inst = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
        ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
      copyFields(v, inst, map, depth + 1);
      return inst;
    }
  }

  public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelfRaw = true, keepOnLoad;
    public string tag { get; set; } = "Untagged";
    public int layer { get; set; }
    public Transform transform { get; private set; }
    public GameObject gameObject => this;

    internal GameObject(string name, bool register) {
      this.name = name;
      transform = (Transform) addRaw(typeof(Transform));
      if (register) Engine.objects.Add(this);
    }
    public GameObject(string name) : this(name, true) { }

    public bool activeSelf => activeSelfRaw;
    public bool activeInHierarchy => !destroyed && activeSelfRaw && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) {
      if (activeSelfRaw == value) return;
      activeSelfRaw = value;
      Engine.refresh(this);
    }


    internal Component addRaw(Type type) {
      var c = (Component) Activator.CreateInstance(type, true);
      c.gameObjectRaw = this;
      Cloner.initSerialized(c);
      if (c is Transform t) {
        var old = transform;
        if (old != null) {
          t.copyFrom(old);
          t.takeHierarchyOf(old);
          components[0] = t;
          transform = t;
          return t;
        }
      }
      components.Add(c);
      return c;
    }

    public Component AddComponent(Type type) {
      foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
        if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
      var c = addRaw(type);
      Engine.refresh(this);
      return c;
    }
    public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

    public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
    public T GetComponent<T>() => (T) (object) GetComponent(typeof(T));
    public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
    public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();

    IEnumerable<Component> inChildren(Type type, bool includeInactive) =>
      transform.hierarchy(includeInactive).SelectMany(t => t.gameObject.GetComponents(type));
    IEnumerable<Component> inParent(Type type, bool includeInactive) {
      for (var t = transform; t != null; t = t.parent)
        if (includeInactive || t.gameObject.activeInHierarchy)
          foreach (var c in t.gameObject.GetComponents(type)) yield return c;
    }
    public Component GetComponentInChildren(Type type, bool includeInactive = false) => inChildren(type, includeInactive).FirstOrDefault();
    public T GetComponentInChildren<T>(bool includeInactive = false) => (T) (object) GetComponentInChildren(typeof(T), includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => inChildren(typeof(T), includeInactive).Cast<T>().ToArray();
    public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
    public Component GetComponentInParent(Type type, bool includeInactive = false) => inParent(type, includeInactive).FirstOrDefault();
    public T GetComponentInParent<T>(bool includeInactive = false) => (T) (object) GetComponentInParent(typeof(T), includeInactive);

    /// Finds an active object by name, or by path "A/B" (a leading "/" starts at a root).
    public static GameObject Find(string name) {
      var parts = name.TrimStart('/').Split('/');
      var rootOnly = name.StartsWith("/");
      foreach (var go in Engine.objects.ToArray()) {
        if (go.name != parts[0] || !go.activeInHierarchy || (rootOnly && go.transform.parent != null)) continue;
        if (parts.Length == 1) return go;
        var t = go.transform.Find(string.Join("/", parts.Skip(1)));
        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
      }
      return null;
    }
  }

  public class Component : Object {
    internal GameObject gameObjectRaw;
    internal bool awoken, started, enabledSent;
    public GameObject gameObject => gameObjectRaw;
    public Transform transform => gameObjectRaw.transform;
    public override string name { get => gameObjectRaw.name; set => gameObjectRaw.name = value; }
    public string tag { get => gameObjectRaw.tag; set => gameObjectRaw.tag = value; }
    internal virtual bool isEnabled => true;
    public bool CompareTag(string t) => gameObjectRaw.tag == t;
    public Component GetComponent(Type type) => gameObjectRaw.GetComponent(type);
    public T GetComponent<T>() => gameObjectRaw.GetComponent<T>();
    public T[] GetComponents<T>() => gameObjectRaw.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectRaw.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectRaw.GetComponentsInChildren<T>(includeInactive);
    public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObjectRaw.GetComponentsInChildren(includeInactive, results);
    public T GetComponentInParent<T>(bool includeInactive = false) => gameObjectRaw.GetComponentInParent<T>(includeInactive);
  }

  public class Behaviour : Component {
    internal bool enabledRaw = true;
    public bool enabled {
      get => enabledRaw;
      set { if (enabledRaw == value) return; enabledRaw = value; if (gameObject) Engine.refresh(gameObject); }
    }
    internal override bool isEnabled => enabledRaw;
    public bool isActiveAndEnabled => enabledRaw && enabledSent && gameObject.activeInHierarchy;
  }

  public class MonoBehaviour : Behaviour {

    public Coroutine StartCoroutine(IEnumerator routine) {
      if (!gameObject.activeInHierarchy) {
        Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
        return null;
      }
      return Coroutines.start(this, routine);
    }
    public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.stop(routine); }
    public void StopAllCoroutines() => Coroutines.stopAll(this);

  }

  public class ScriptableObject : Object {
    public static ScriptableObject CreateInstance(Type type) {
      var so = (ScriptableObject) Activator.CreateInstance(type, true);
      Cloner.initSerialized(so);
      Engine.send(so, "Awake");
      Engine.send(so, "OnEnable");
      return so;
    }
    public static T CreateInstance<T>() where T : ScriptableObject => (T) CreateInstance(typeof(T));
  }
}
