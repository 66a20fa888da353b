using Assets.Code.Modules.Puzzle;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Shows the last puzzle part picked up, after the delay the part asks for, and counts them.
  /// </summary>
  public class PuzzlePickUp : MonoBehaviour {
    public MeshFilter partView;
    public MeshRenderer partRenderer;

    public readonly RxRef<int> partsShown = new RxRef<int>();

    public void partPickedUp(PuzzleBox box, Material material, Mesh partMesh, float delayUI, string worldId) {
      ASync.WithDelay(delayUI, () => {
        partView.sharedMesh = partMesh;
        partRenderer.sharedMaterial = material;
        partView.gameObject.SetActive(true);
        partsShown.value++;
      }, this);
    }
  }
}
