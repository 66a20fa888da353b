/*
 * Component tagging a star object with an integer objectId.
 */
using UnityEngine;

namespace Assets.Code.Advanced
{
    public class AchievementStar : MonoBehaviour
    {
        public int objectId;
    }
}
