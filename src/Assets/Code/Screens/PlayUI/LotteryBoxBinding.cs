/*
 * Gathers the scene references for a lottery box and toggles emission on a group of particle
 * systems, which Awake caches and starts switched off.
 */
using com.beltelor.LORVARELLib.Extensions;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI
{
    public class RCTurboParticles : MonoBehaviour, com.beltelor.LORVARELLib.Components.Interfaces.IMB_Awake
    {
        [SerializeField]
        ParticleSystem[] particles;
        ParticleSystem.EmissionModule[] emissions;

        public void Awake()
        {
            // Unity emission modules are handles that write through to their particle system, so
            // cached copies still toggle it. setEmission reads this array, so it must not run
            // before Awake.
            emissions = particles.map(p => p.emission);
            setEmission(false);
        }

        public void setEmission(bool enabled)
        {
            for (var i = 0; i < emissions.Length; i++)
            {
                emissions[i].enabled = enabled;
            }
        }
    }
}

namespace Assets.Code.Screens.Lottery
{
    public class LotteryBoxBinding : MonoBehaviour
    {
        public DOTweenAnimation boxDoTween, boxShake;
        public ParticleSystem openingFlash, openingFlashBang;
        public Transform spinningShine;
        public ParticleSystem glitter;

        public GameObject box;

        public CarButtonLottery carButton;
        
        public bool opened;
    }
}
