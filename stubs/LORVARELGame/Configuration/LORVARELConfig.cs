// Stand-in for the outside library's remote config as fetched at start (the scripts only pass it on, so the document is not kept).
namespace com.beltelor.LORVARELGame.Configuration {
  public class LORVARELConfig {
    public LORVARELConfig(string document) { }
  }
}
