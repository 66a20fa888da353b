/*
 * On each event, sets the animation name of the assigned Spine SkeletonAnimation to the configured
 * name.
 */
using Spine.Unity;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class CodeEventSpineAnimationName : CodeEvent
    {
        [SerializeField]
        private SkeletonAnimation spineAnimation;
        /// <summary>
        /// The attribute reads the skeleton data of the spineAnimation field, so the animation name
        /// can be picked from that data in the inspector.
        /// </summary>
        [SerializeField]
        [SpineAnimation(dataField: "spineAnimation")]
        private string animationName;

        public override void onEvent()
        {
            spineAnimation.AnimationName = animationName;
        }
    }
}
