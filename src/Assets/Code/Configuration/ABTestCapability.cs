
/*
 * Byte-backed enum naming the capabilities that A/B test settings refer to.
 */
namespace Assets.Code.Configuration {
  public enum ABTestCapability : byte {
    FPS, NewCarUnlockMode,
  }
}
