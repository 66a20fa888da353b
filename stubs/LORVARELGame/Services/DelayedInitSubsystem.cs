// Stand-in for a subsystem the outside library starts later: its future completes when the caller says so.
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.LORVARELGame.Services {
  public class DelayedInitSubsystem<A> : IDelayedInitSubsystem<A> {
    readonly Promise<A> promise;
    public Future<A> future { get; }

    public DelayedInitSubsystem() { future = Future<A>.async(out promise); }

    public void complete(A value) => promise.complete(value);
  }
}
