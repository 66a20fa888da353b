using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.UI
{
    public class AspectRatioScaler : UIBehaviour
    {
        [SerializeField]
        Transform target;
        [SerializeField]
        float scaleFactor;
        [SerializeField]
        float maxWidth;
        [SerializeField]
        float minWidth;

        /// <summary>
        /// Recomputes the scale every time this rect is resized, so the target follows screen width
        /// changes.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();

            // Casting throws unless this component sits on a RectTransform.
            var rt = (RectTransform)transform;
            // Width between minWidth and maxWidth is mapped onto scaleFactor up to 1. Clamp01
            // keeps the result within 0 to 1, so the target is never scaled above 1.
            var scale = Mathf.Clamp01(
                MathUtils.remap(
                    rt.rect.width,
                    minWidth,
                    maxWidth,
                    scaleFactor,
                    1f
                    )
                );
            target.localScale = Vector3.one * scale;
        }
    }
}
