/*
 * Scales every Transform in the target array to one shared uniform factor whenever this
 * RectTransform's size changes. The factor is computed from the rect's width exactly as in
 * AspectRatioScaler, so the two components behave alike for one target or many.
 */
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.UI
{
    public class AspectRatioScalerArray : UIBehaviour
    {
        [SerializeField]
        Transform[] target;
        [SerializeField]
        float scaleFactor;
        [SerializeField]
        float maxWidth;
        [SerializeField]
        float minWidth;

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();

            // The cast needs this object to carry a RectTransform; a plain Transform makes it
            // throw.
            var rt = (RectTransform)transform;
            var scale = Mathf.Clamp01(
                MathUtils.remap(
                    rt.rect.width,
                    minWidth,
                    maxWidth,
                    scaleFactor,
                    1f
                    )
                );
            // Every entry gets the same scale. An empty array leaves nothing to change.
            foreach (var trans in target)
            {
                trans.localScale = Vector3.one * scale;
            }
        }
    }
}
