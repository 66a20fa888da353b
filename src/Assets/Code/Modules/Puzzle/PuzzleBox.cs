using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Modules.Puzzle
{
    /// <summary>
    /// A puzzle part lying in a level; the car's body picks it up once.
    /// </summary>
    public class PuzzleBox : MonoBehaviour
    {
        public Material material;
        public Mesh partMesh;
        /// <summary>
        /// Seconds before the part shows in the play UI.
        /// </summary>
        public float delayUI = 0.5f;

        public void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.layer != (int) SRLayers.Body) return;
            foreach (var ps in PlayScreen.instance)
            {
                ps.puzzlePickedUp(this, material, partMesh, delayUI);
                ps.puzzlePartPickedUp.push(F.unit);
            }
            gameObject.SetActive(false);
        }
    }
}
