// Stand-in for the outside library's seeded random numbers: Rng, Range, RngOption and shuffleRepeatedly.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Extensions {
  /// Integer range with both ends included.
  public struct Range {
    public readonly int from, to;
    public Range(int from, int to) { this.from = from; this.to = to; }
  }

  /// Immutable xorshift generator state.
  [Serializable]
  public struct Rng {
    public readonly ulong state;

    public Rng(ulong seed) { state = seed == 0 ? 0x9E3779B97F4A7C15UL : seed; }

    public static Rng now => new Rng((ulong) DateTime.Now.Ticks);

    Rng next { get {
      var x = state;
      x ^= x << 13; x ^= x >> 7; x ^= x << 17;
      return new Rng(x);
    } }

    /// A number from the range drawn with this state; newState gets the state that follows.
    public int nextIntInRange(Range range, ref Rng newState) {
      newState = next;
      return range.from + (int) (newState.state % (ulong) (range.to - range.from + 1));
    }
  }

  /// An inspector-set generator: the seed when one is set, else seeded from the clock on first use.
  [Serializable]
  public struct RngOption {
    [SerializeField] bool useSeed;
    [SerializeField] ulong seed;
    public Rng __rng;

    public Rng rng { get {
      if (__rng.state == 0) __rng = useSeed ? new Rng(seed) : Rng.now;
      return __rng;
    } }
  }

  public static class RngExts {
    /// Endless sequence: the elements in a random order, reshuffled after each full pass.
    public static IEnumerable<A> shuffleRepeatedly<A>(this IList<A> list, Rng rng) {
      if (list.Count == 0) yield break;
      var copy = new List<A>(list);
      while (true) {
        for (var i = copy.Count - 1; i > 0; i--) {
          var j = rng.nextIntInRange(new Range(0, i), ref rng);
          var t = copy[i]; copy[i] = copy[j]; copy[j] = t;
        }
        foreach (var a in copy) yield return a;
      }
    }
  }
}
