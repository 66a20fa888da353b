/*
 * On each event, picks one skin at random from the configured list. It rebuilds the Spine skeleton
 * from its existing data and applies the chosen skin by name. Each SkinField wraps one name so the
 * SpineSkin attribute can offer names from the spineAnimation field.
 */
using System;
using AdvancedInspector;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.validations;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class CodeEventSpineAnimationRandomSkin : CodeEvent
    {
        [Serializable]
        class SkinField
        {
            [SpineSkin(dataField: "spineAnimation")]
            public string name;
        }

        [SerializeField]
        private SkeletonAnimation spineAnimation;
        [SerializeField]
        [NonEmpty, Expandable(AlwaysExpanded = true), Collection(AlwaysExpanded = true)]
        private SkinField[] skins;

        public override void onEvent()
        {
            // random() gives an optional pick, so the loop body runs once when a skin was chosen
            // and not at all otherwise.
            foreach (var skinField in skins.random())
            {
                SkeletonData skeletonData = spineAnimation.skeleton.data;
                // A new Skeleton built from the same data starts from default state, so the
                // previous skin's attachments are not carried over before SetSkin.
                spineAnimation.skeleton = new Skeleton(skeletonData);
                spineAnimation.skeleton.SetSkin(skinField.name);
            }
        }
    }
}
