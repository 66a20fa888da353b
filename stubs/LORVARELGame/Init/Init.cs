// Stand-in for the outside library's start-up helpers: delayed subsystems, init stage reporting and scope timing.
using System.Collections.Generic;
using System.Diagnostics;
using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.LORVARELGame.Init {
  public interface IDelayedInitSubsystem<A> {
    Future<A> future { get; }
  }

  /// Keeps the stages in the order they were reached, with the milliseconds since the first one.
  public class StageReporting<A> {
    readonly Stopwatch watch = Stopwatch.StartNew();
    public readonly List<KeyValuePair<A, long>> reached = new List<KeyValuePair<A, long>>();

    public void report(A stage) => reached.Add(new KeyValuePair<A, long>(stage, watch.ElapsedMilliseconds));
  }

  public interface ITiming {
    void openScope(string name);
    void scopeIteration();
    void closeScope();
  }

  public class Timing : ITiming {
    public struct Scope {
      public readonly string name;
      public readonly int iterations;
      public readonly long millis;
      public Scope(string name, int iterations, long millis) {
        this.name = name; this.iterations = iterations; this.millis = millis;
      }
    }

    readonly Stack<KeyValuePair<string, Stopwatch>> open = new Stack<KeyValuePair<string, Stopwatch>>();
    readonly Stack<int> iterations = new Stack<int>();
    public readonly List<Scope> closed = new List<Scope>();

    public void openScope(string name) {
      open.Push(new KeyValuePair<string, Stopwatch>(name, Stopwatch.StartNew()));
      iterations.Push(0);
    }

    public void scopeIteration() => iterations.Push(iterations.Pop() + 1);

    public void closeScope() {
      var scope = open.Pop();
      closed.Add(new Scope(scope.Key, iterations.Pop(), scope.Value.ElapsedMilliseconds));
    }
  }
}
