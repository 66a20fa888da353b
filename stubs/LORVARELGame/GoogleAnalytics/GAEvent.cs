// Stand-in for the outside library's Google Analytics event hit.
namespace com.beltelor.GoogleAnalytics {
  public struct GAEvent {
    public readonly string category, action;
    public GAEvent(string category, string action) {
      this.category = category;
      this.action = action;
    }
  }
}
