using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// A forwarder whose child comes from a list of prefabs, one per world in world order; worlds
  /// past the end of the list use its last prefab.
  /// </summary>
  public abstract class WorldScreenForwarder<Scr> : ScreenForwarder<Scr> where Scr : ForwardedScreen {
    [SerializeField] Scr[] worldScreens;

    protected override Scr getScreen(WorldModel world) =>
      worldScreens[Mathf.Min((int) world.worldNr, worldScreens.Length) - 1];
  }
}
