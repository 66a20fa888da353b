/*
 * Project-relative asset paths, kept as PathStr constants in one place, for the current game
 * prefab, loading image, game icon and loader style.
 */
using com.beltelor.LORVARELLib.Filesystem;

namespace Assets.Code.BuildTools {
  public static class GameBuildPaths {
    public static readonly PathStr CURRENT_GAME_PREFAB_PATH = new PathStr(
      "Assets/Prefabs/Game Data/current game.prefab"
    );
    public static readonly PathStr LOADING_SCREEN_PATH = new PathStr(
      "Assets/Textures/Loading/loading.png"
    );
    public static readonly PathStr GAME_ICON_PATH = new PathStr(
      "Assets/Textures/UI/Game Icon/icon.png"
    );
    public static readonly PathStr LOADER_STYLE_PATH = new PathStr(
      "Assets/Prefabs/Game Data/Loader Style/LoaderStyle.asset"
    );
  }
}
