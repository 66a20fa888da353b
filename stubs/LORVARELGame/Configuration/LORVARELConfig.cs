// Stand-in for the outside library's remote config document as fetched at start.
namespace com.beltelor.LORVARELGame.Configuration {
  public class LORVARELConfig {
    public readonly string document;
    public LORVARELConfig(string document) { this.document = document; }
  }
}
