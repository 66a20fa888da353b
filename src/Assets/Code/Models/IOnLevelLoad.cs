/*
 * Single-method interface with a parameterless run(), named for level loading.
 */
namespace Assets.Code.Models {
  public interface IOnLevelLoad {
    void run();
  }
}
