using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code
{
    /// <summary>
    /// On water: an object of a tag the world lists makes that tag's splash where it enters.
    /// </summary>
    public class WaterSplash : MonoBehaviour
    {
        static List<WorldBindingLevelPart.SplashParticleData> splashes = new List<WorldBindingLevelPart.SplashParticleData>();

        /// <summary>
        /// Particles emitted by a splash whose multiplier is 1.
        /// </summary>
        public int emitCount = 20;

        public static void initWorld(List<WorldBindingLevelPart.SplashParticleData> splashParticles) =>
            splashes = splashParticles;

        public void OnTriggerEnter2D(Collider2D other)
        {
            foreach (var splash in splashes)
            {
                if (!other.CompareTag(splash.tag)) continue;
                var go = Instantiate(splash.particle, other.transform.position, Quaternion.identity);
                foreach (var ps in go.GetComponentsInChildren<ParticleSystem>())
                    ps.Emit(Mathf.RoundToInt(emitCount * splash.emitCountMultiplier));
            }
        }
    }
}
