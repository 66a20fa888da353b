using UnityEngine;

namespace Assets.Code.Endless
{
    /// <summary>
    /// One stretch of road: the car starts (or revives) at playerStartPos, and the next part joins
    /// at endPos.
    /// </summary>
    public class LevelPart : MonoBehaviour
    {
        public Transform playerStartPos;
        public Transform endPos;
    }
}
