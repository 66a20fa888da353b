// Stand-in for one analytics service (Flurry, TD, Firebase or GA): records each event name with its params.
using System.Collections.Generic;
using System.Linq;

namespace com.beltelor.LORVARELGame.Services {
  public class SentEvent<P> {
    public readonly string name;
    public readonly IReadOnlyDictionary<string, P> parameters;
    public SentEvent(string name, IReadOnlyDictionary<string, P> parameters) {
      this.name = name;
      this.parameters = parameters;
    }
  }

  public class AnalyticsServiceStandIn<P> {
    public readonly string serviceName;
    public readonly List<SentEvent<P>> sent = new List<SentEvent<P>>();

    public AnalyticsServiceStandIn(string serviceName) { this.serviceName = serviceName; }

    /// The params are copied, so later changes to the caller's dictionary do not alter the record.
    public void record(string name, IDictionary<string, P> parameters) =>
      sent.Add(new SentEvent<P>(name, new Dictionary<string, P>(parameters ?? new Dictionary<string, P>())));

    public IEnumerable<string> names => sent.Select(e => e.name);
  }
}
