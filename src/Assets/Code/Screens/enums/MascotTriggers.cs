
/*
 * Mascot trigger names, kept lower-case as declared: talk, jump, scale, eyes, sad.
 */
namespace Assets.Code.Screens.enums {
  public enum MascotTriggers {
    talk, jump, scale, eyes, sad
  }
}
