using UnityEngine;

namespace Assets.Code
{
    /// <summary>
    /// Sits on the scene object named "Level": the world's level settings and the line the death
    /// line and the camera floor are measured from.
    /// </summary>
    public class Level : MonoBehaviour
    {
        public WorldBindingLevelPart worldBindingLp;
        public bool useFinishDelay;
        public float finishDelaySeconds = 0.5f;
        public float bottomLineZ;
    }
}
