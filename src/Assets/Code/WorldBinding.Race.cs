using Assets.Code.Cars;
using Assets.Code.Screens.PlayUI;
using Assets.modules.module_sounds;

namespace Assets.Code {
  /// <summary>
  /// The race settings of a world: camera, car depth and the play UI.
  /// </summary>
  public partial class WorldBinding {
    /// <summary>
    /// Camera z at rest; it goes back cameraSpeedZoom further for each unit of car speed.
    /// </summary>
    public float initialCameraZoom = -20f, cameraSpeedZoom = 0.5f;
    /// <summary>
    /// Added to the camera's y over the car.
    /// </summary>
    public float cameraY = 2f;
    /// <summary>
    /// How fast the camera follows the car across and in depth.
    /// </summary>
    public float cameraMoveChangeSpeed = 5f, cameraZoomChangeSpeed = 2f;
    public float cameraFarClip = 1000f;
    public float carZ;
    public PlayUI playUIPrefab;
    /// <summary>
    /// What a level start of this world hands the play screen: the car, the riders and the sound
    /// of a clicked rider event.
    /// </summary>
    public BaseCar carPrefab;
    public FensaniaPatluAnims riders = new FensaniaPatluAnims();
    public SoundInfo drasatorEventClickedSound;
  }
}
