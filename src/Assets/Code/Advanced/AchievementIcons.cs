/*
 * Asset holding the achievement sprites, with a lookup from achievement type to sprite.
 */
using System;
using UnityEngine;

namespace Assets.Code.Advanced {
    public class AchievementIcons : ScriptableObject {
        public Sprite backFlip;
        public Sprite frontFlip;
        public Sprite star;
        public Sprite time;
        public Sprite levelFinished;
        public Sprite perfect;

        /// <summary>
        /// Only BACKFLIPS, FRONTFLIPS, STAR and TIME map to a sprite; any other type throws
        /// ArgumentOutOfRangeException, and the levelFinished and perfect sprites are never
        /// returned here.
        /// </summary>
        public Sprite iconByType(WorldBinding.AchievementType type) {
            switch (type) {
                case WorldBinding.AchievementType.BACKFLIPS: return this.backFlip;
                case WorldBinding.AchievementType.FRONTFLIPS: return this.frontFlip;
                case WorldBinding.AchievementType.STAR: return this.star;
                case WorldBinding.AchievementType.TIME: return this.time;
                default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
