// Stand-in for the Unity engine: the frame loop, message sending, coroutines and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
  /// Drives the stand-in engine frame by frame.
  public static class Engine {
    internal static readonly List<GameObject> objects = new List<GameObject>();
    static readonly List<KeyValuePair<Object, double>> toDestroy = new List<KeyValuePair<Object, double>>();

    /// One frame: Start, FixedUpdate steps with physics, Update, coroutines, LateUpdate, rendering, destruction.
    public static void frame(float deltaTime = 1f / 60f) {
      SceneManager.loadPending();
      Time.beginFrame(deltaTime);
      runStarts();
      while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-7) {
        Time.fixedTimeD += Time.fixedDeltaTime;
        Time.inFixedStep = true;
        runStarts();
        broadcast("FixedUpdate");
        Physics2D.step(Time.fixedDeltaTime);
        Coroutines.fixedSteps++;
        Coroutines.resume(Coroutines.Phase.Fixed);
        Time.inFixedStep = false;
      }
      runStarts();
      broadcast("Update");
      Coroutines.resume(Coroutines.Phase.Update);
      runStarts();
      broadcast("LateUpdate");
      destroyDue();
      Camera.renderAll();
      destroyDue();
    }
    public static void frames(int count, float deltaTime = 1f / 60f) { for (var i = 0; i < count; i++) frame(deltaTime); }
    public static void runFor(float seconds, float deltaTime = 1f / 60f) {
      var end = Time.unscaledTimeD + seconds - 1e-6;
      while (Time.unscaledTimeD < end) frame(deltaTime);
    }

    /// Destroys everything and resets Time, PlayerPrefs, Random, the scene, physics, logs and vibrations.
    public static void reset() {
      foreach (var go in objects.ToArray()) if (go.transform.parent == null) destroyNow(go);
      objects.Clear();
      toDestroy.Clear();
      Coroutines.clear();
      Physics2D.clear();
      Time.reset();
      PlayerPrefs.DeleteAll();
      Random.InitState(0);
      RenderSettings.reset();
      SceneManager.reset();
      Debug.logs.Clear();
      Handheld.vibrations = 0;
      Application.platform = RuntimePlatform.LinuxPlayer;
      Application.isEditor = false;
      Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
      Input.keysDown.Clear();
      Input.mouseButtons.Clear();
    }

    /// A pointer click on a UI object goes to the nearest click handlers up from the object.
    public static void click(GameObject go) {
      // No raycast and no press or release happen here: the given object gets the click directly.
      // Unity's EventSystem sends a click only after a press and a release over the same object,
      // found by raycast.
      if (!go || !go.activeInHierarchy) return;
      var data = new EventSystems.PointerEventData();
      var handler = handlerOf<EventSystems.IPointerClickHandler>(go);
      if (handler == null) return;
      foreach (var h in ((Component) handler).gameObject.GetComponents<EventSystems.IPointerClickHandler>())
        if (!(h is Behaviour b) || b.isActiveAndEnabled) h.OnPointerClick(data);
    }
    static T handlerOf<T>(GameObject go) where T : class {
      for (var t = go.transform; t != null; t = t.parent)
        foreach (var h in t.gameObject.GetComponents<T>())
          if (!(h is Behaviour b) || b.isActiveAndEnabled) return h;
      return null;
    }

    /// Sends OnValidate as the editor does after an inspector change.
    public static void validate(Component c) => send(c, "OnValidate");
    /// Sends Reset as the editor does when the component is reset.
    public static void resetComponent(Component c) => send(c, "Reset");
    /// The app going to the background (true) or coming back (false): OnApplicationPause to every active component.
    public static void applicationPause(bool paused) { foreach (var c in allComponents()) send(c, "OnApplicationPause", paused); }
    internal static void applicationQuit() { foreach (var c in allComponents()) send(c, "OnApplicationQuit"); }

    static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
    internal static MethodInfo findMethod(Type type, string name, int args) {
      if (methods.TryGetValue((type, name, args), out var m)) return m;
      for (var t = type; t != null && m == null; t = t.BaseType)
        m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
          .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethod);
      return methods[(type, name, args)] = m;
    }

    /// Calls the named method on the target if its type has one; exceptions are logged, as by the engine.
    internal static bool send(object target, string name, params object[] args) {
      var m = findMethod(target.GetType(), name, args.Length);
      if (m == null) return false;
      if (args.Length == 1 && args[0] != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(args[0])) return false;
      try {
        var result = m.Invoke(target, args);
        if (result is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
      }
      catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
      return true;
    }

    static IEnumerable<Component> allComponents() {
      foreach (var go in objects.ToArray())
        if (go.activeInHierarchy)
          foreach (var c in go.components.ToArray()) yield return c;
    }

    static void broadcast(string message) {
      foreach (var c in allComponents())
        if (c.started && c.enabledSent && !c.destroyed && c.gameObject.activeInHierarchy) send(c, message);
    }

    static void runStarts() {
      foreach (var c in allComponents())
        if (!c.started && c.enabledSent && !c.destroyed && c.gameObject.activeInHierarchy) { c.started = true; send(c, "Start"); }
    }

    /// Brings the components of a hierarchy in line with its active and enabled state: Awake, OnEnable, OnDisable.
    internal static void refresh(GameObject root) {
      foreach (var t in root.transform.hierarchy().ToArray())
        foreach (var c in t.gameObject.components.ToArray()) {
          if (c.destroyed) continue;
          if (c.gameObject.activeInHierarchy && !c.awoken) { c.awoken = true; send(c, "Awake"); }
          var want = !c.destroyed && c.gameObject.activeInHierarchy && c.isEnabled;
          if (want && !c.enabledSent) { c.enabledSent = true; send(c, "OnEnable"); }
          else if (!want && c.enabledSent) { c.enabledSent = false; send(c, "OnDisable"); }
          if (!c.gameObject.activeInHierarchy && c is MonoBehaviour mb) mb.StopAllCoroutines();
        }
    }

    internal static void destroyLater(Object obj, float t) {
      // Objects other than GameObjects and Components are marked destroyed at once, and t is
      // ignored. Unity's Object.Destroy delays any object by t seconds.
      if (obj is GameObject || obj is Component) toDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
      else obj.destroyed = true;
    }

    static void destroyDue() {
      var due = toDestroy.Where(p => p.Value <= Time.timeD + 1e-7).ToArray();
      foreach (var p in due) { toDestroy.Remove(p); if (p.Key) destroyNow(p.Key); }
    }

    internal static void destroyNow(Object obj) {
      if (obj is Component c) {
        // Throws here. Unity logs an error for this case and leaves the Transform in place.
        if (c is Transform) throw new InvalidOperationException("Can't destroy Transform component.");
        if (c.enabledSent) { c.enabledSent = false; send(c, "OnDisable"); }
        if (c.awoken) send(c, "OnDestroy");
        c.destroyed = true;
        c.gameObject.components.Remove(c);
        if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        return;
      }
      if (!(obj is GameObject go)) { obj.destroyed = true; return; }
      var all = go.transform.hierarchy().ToArray();
      foreach (var t in all)
        foreach (var comp in t.gameObject.components.ToArray())
          if (comp.enabledSent) { comp.enabledSent = false; send(comp, "OnDisable"); }
      foreach (var t in all)
        foreach (var comp in t.gameObject.components.ToArray())
          if (comp.awoken) send(comp, "OnDestroy");
      foreach (var t in all) {
        foreach (var comp in t.gameObject.components) {
          comp.destroyed = true;
          if (comp is MonoBehaviour mb) mb.StopAllCoroutines();
        }
        t.gameObject.destroyed = true;
        objects.Remove(t.gameObject);
      }
      go.transform.attach(null);
    }
  }

  public static class Time {
    internal static double timeD, unscaledTimeD, fixedTimeD;
    internal static bool inFixedStep;
    static float dt, unscaledDt;
    public static float timeScale { get; set; } = 1;
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static int frameCount { get; private set; }
    public static float time => (float) (inFixedStep ? fixedTimeD : timeD);
    public static float deltaTime => inFixedStep ? fixedDeltaTime : dt;
    public static float unscaledTime => (float) unscaledTimeD;
    public static float unscaledDeltaTime => unscaledDt;
    public static float fixedTime => (float) fixedTimeD;
    /// <summary>
    /// Follows the simulated unscaled clock, so it moves only by the deltas passed to frames.
    /// Unity's realtimeSinceStartup reads real elapsed time.
    /// </summary>
    public static float realtimeSinceStartup => (float) unscaledTimeD;

    internal static void beginFrame(float delta) {
      frameCount++;
      unscaledDt = delta;
      // The delta is scaled but never capped. Unity limits Time.deltaTime to
      // Time.maximumDeltaTime, a third of a second by default, and so limits the fixed steps one
      // frame can run. Here a long frame runs every fixed step it covers.
      dt = delta * timeScale;
      timeD += dt;
      unscaledTimeD += delta;
    }
    internal static void reset() {
      timeD = unscaledTimeD = fixedTimeD = 0;
      dt = unscaledDt = 0;
      frameCount = 0;
      timeScale = 1;
      fixedDeltaTime = 0.02f;
      inFixedStep = false;
    }
  }

  public sealed class WaitForSeconds {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }
  public sealed class WaitForFixedUpdate { }
  /// A running coroutine; yield it to wait until it ends.
  public sealed class Coroutine {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal Coroutine parent;
    internal bool done;
    internal Coroutines.Phase phase;
    internal int frame, fixedStep;
    internal double until;
    internal object waitingOn;
  }

  static class Coroutines {
    internal enum Phase { Update, Fixed }
    static readonly List<Coroutine> running = new List<Coroutine>();
    internal static int fixedSteps;

    internal static Coroutine start(MonoBehaviour owner, IEnumerator routine, Coroutine parent = null) {
      var c = new Coroutine { owner = owner, routine = routine, parent = parent };
      running.Add(c);
      advance(c);
      return c;
    }

    static void advance(Coroutine c) {
      while (true) {
        bool more;
        try { more = c.routine.MoveNext(); }
        catch (Exception e) { Debug.LogException(e); more = false; }
        if (!more) { finish(c); return; }
        c.frame = Time.frameCount; c.fixedStep = fixedSteps; c.until = 0; c.waitingOn = null; c.phase = Phase.Update;
        switch (c.routine.Current) {
          case WaitForSeconds w: c.until = Time.timeD + w.seconds; break;
          case WaitForFixedUpdate _: c.phase = Phase.Fixed; break;
          case Coroutine other: if (other.done) continue; c.waitingOn = other; other.parent = c; break;
          case IEnumerator nested:
            var child = start(c.owner, nested, c);
            if (child.done) continue;
            c.waitingOn = child;
            break;
        }
        return;
      }
    }

    static void finish(Coroutine c) {
      c.done = true;
      running.Remove(c);
      var p = c.parent;
      if (p != null && !p.done && p.waitingOn == c) { p.waitingOn = null; advance(p); }
    }

    internal static void resume(Phase phase) {
      foreach (var c in running.ToArray()) {
        if (c.done || c.phase != phase || c.waitingOn != null) continue;
        if (phase == Phase.Fixed ? c.fixedStep >= fixedSteps : c.frame >= Time.frameCount) continue;
        if (c.until > Time.timeD + 1e-7) continue;
        advance(c);
      }
    }

    internal static void stop(Coroutine c) {
      c.done = true;
      running.Remove(c);
      if (c.waitingOn is Coroutine child && child.parent == c) stop(child);
    }
    internal static void stopAll(MonoBehaviour owner) {
      foreach (var c in running.Where(c => ReferenceEquals(c.owner, owner)).ToArray()) stop(c);
    }

    internal static void clear() { running.Clear(); fixedSteps = 0; }
  }
}
