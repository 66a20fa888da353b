using Assets.Code.Modules.Puzzle;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Shows the last puzzle part picked up, after the delay the part asks for.
  /// </summary>
  public class PuzzlePickUp : MonoBehaviour {
    public MeshFilter partView;
    public MeshRenderer partRenderer;

    public void partPickedUp(PuzzleBox box, Material material, Mesh partMesh, float delayUI, string worldId) {
      ASync.WithDelay(delayUI, () => {
        partView.sharedMesh = partMesh;
        partRenderer.sharedMaterial = material;
        partView.gameObject.SetActive(true);
      }, this);
    }
  }
}
