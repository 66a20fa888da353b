using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.modules.code_events.Events;
using Code.Ads.GreedyGame;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;
using Xunit;
using FloatUnit = Assets.Code.Ads.GreedyGame.GreedyGameLORVARELManager.FloatUnit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
  /// <summary>Helpers the tests share: serialized fields read as a scene file holds them, a new run, new objects and game types by name, the back key, and checks.</summary>
  public static class Kit {
    public static B get<B>(this object obj, string name) => (B) obj.GetType().getAllFields().First(f => f.Name == name).GetValue(obj);

    /// <summary>A new run of the game: the engine reset, no native ad textures, and fresh float unit promises (static: one a run).</summary>
    public static Future<FloatUnit>[] newRun() {
      Engine.reset();
      GreedyGameBillboard.textures = GreedyGameCoin.textures = GreedyGameFinishFlag.textures = ImmutableList<Texture2D>.Empty;
      return new[] {
        Future<FloatUnit>.async(out GreedyGameFloatUnitStart.fetched),
        Future<FloatUnit>.async(out GreedyGameFloatUnitLevelSelect.fetched),
        Future<FloatUnit>.async(out GreedyGameFloatUnitCarSelect.fetched),
        Future<FloatUnit>.async(out GreedyGameFloatUnitLevelFinish.fetched) };
    }

    /// <summary>A new object holding a new component, named as given.</summary>
    public static C make<C>(string name = null) where C : Component =>
      new GameObject(name ?? typeof(C).Name).AddComponent<C>();

    /// <summary>The code events' namespace, for types named in full.</summary>
    public const string EV = "Assets.modules.code_events.Events.";

    static System.Type gameType(string name) => typeof(CodeEvent).Assembly.GetType(name, true);

    /// <summary>Adds one of the game's components by full type name: many are internal to the game, as a scene would hold them.</summary>
    public static C add<C>(GameObject go, string type) where C : Component => (C) go.AddComponent(gameType(type));

    /// <summary>A serialized record of one of the game's types, by full name, its fields set from name/value pairs.</summary>
    public static object rec(string type, params object[] kv) {
      var o = System.Activator.CreateInstance(gameType(type), true);
      for (var i = 0; i < kv.Length; i += 2) o.set((string) kv[i], kv[i + 1]);
      return o;
    }

    /// <summary>An array of one of the game's types, by full name.</summary>
    public static System.Array arr(string type, params object[] xs) {
      var a = System.Array.CreateInstance(gameType(type), xs.Length);
      for (var i = 0; i < xs.Length; i++) a.SetValue(xs[i], i);
      return a;
    }

    /// <summary>The back key pressed for one frame.</summary>
    public static void back() {
      Input.keysDown.Add(KeyCode.Escape);
      Engine.frame();
      Input.keysDown.Clear();
    }

    public static void near(Vector3 want, Vector3 got, float eps = 1e-3f) => Assert.True((want - got).magnitude < eps, $"{want} != {got}");

    /// <summary>Fails with their messages if any exception or error was logged.</summary>
    public static void noExceptions() {
      var bad = Debug.logs.Where(l => l.type == LogType.Exception || l.type == LogType.Error).Select(l => l.message).ToList();
      if (bad.Any()) Assert.Fail(string.Join("\n", bad));
    }
  }
}
