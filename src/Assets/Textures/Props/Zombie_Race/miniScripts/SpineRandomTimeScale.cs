/*
 * Gives the required SkeletonAnimation a random playback speed every time the object is enabled.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using Spine.Unity;
using UnityEngine;


namespace Assets.Textures.Props.Zombie_Race.miniScripts {
  [RequireComponent(typeof(SkeletonAnimation))]
  class SpineRandomTimeScale : MonoBehaviour, IMB_Awake, IMB_OnEnable {
    SkeletonAnimation skeletonAnimation;
    [SerializeField] Vector2 random = new Vector2(0.8f, 1.2f);

    /// <summary>
    /// Float Random.Range is inclusive at both ends, so the default range plays at 80% to 120%
    /// speed; Awake has already cached the component before this runs.
    /// </summary>
    public void OnEnable() { skeletonAnimation.timeScale = Random.Range(random.x, random.y); }

    public void Awake() {
      skeletonAnimation = this.gameObject.GetComponent<SkeletonAnimation>();
    }
  }
}
