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

  /// Nothing reads the timings here, so none are taken.
  public class Timing : ITiming {
    public void openScope(string name) { }
    public void scopeIteration() { }
    public void closeScope() { }
  }
}
