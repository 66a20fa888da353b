using System.Collections.Immutable;
using System.Reflection;
using Assets.Code.Ads.GreedyGame;
using Code.Ads.GreedyGame;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;
using Xunit;
using FloatUnit = Assets.Code.Ads.GreedyGame.GreedyGameLORVARELManager.FloatUnit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
  /// <summary>What a scene file would hold: serialized fields set as the editor would.</summary>
  public static class Kit {
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static FieldInfo field(System.Type t, string name) {
      for (; t != null; t = t.BaseType) {
        var f = t.GetField(name, Fields | BindingFlags.DeclaredOnly);
        if (f != null) return f;
      }
      throw new MissingFieldException(name);
    }

    public static A set<A>(this A obj, string name, object value) {
      field(obj.GetType(), name).SetValue(obj, value);
      return obj;
    }

    public static B get<B>(this object obj, string name) => (B) field(obj.GetType(), name).GetValue(obj);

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
  }

  class MissingFieldException : System.Exception { public MissingFieldException(string n) : base(n) { } }
}
