using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.Components.Interfaces;
using Spine.Unity;

namespace Assets.MiniScripts {
  /// <summary> Works only in OnEnable has to be in OnEnable. Baking animations on some gameObjects.
  /// When object gets active it will instantly play random animation from list. </summary>
  class SpineRandomAnimation : MonoBehaviour, IMB_OnEnable {
    [SerializeField, NotNull]
    SkeletonAnimation spineAnimation;
    [SerializeField]
    AnimationName[] animationNames;

    [AdvancedInspector.Inspect]
    void getReference() {
      spineAnimation = GetComponent<SkeletonAnimation>();
    }

    public void OnEnable() {
      if (animationNames.Length == 0) return;

      // This check is because of unity/mono behaviour.
      // https://stackoverflow.com/questions/37659021/migrigating-from-unity-5-2-x-to-unity-5-3-x-how-to-check-if-object-was-destroy
      if (spineAnimation.valid)
        spineAnimation.AnimationName = animationNames[Random.Range(0, animationNames.Length)].name;
    }

    [System.Serializable]
    struct AnimationName {
      /// <summary>
      /// dataField must match the spineAnimation field name for the inspector to list that
      /// skeleton's animations.
      /// </summary>
      [Spine.Unity.SpineAnimation(startsWith: "", dataField:"spineAnimation"), SerializeField]
      public string name;
    }
  }
}
