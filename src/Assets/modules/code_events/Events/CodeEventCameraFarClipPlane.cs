/*
 * Overrides or restores the main camera's far clip plane on each event. When cameraFarClip holds a
 * value, the current far plane is saved once and then replaced. When it is empty, the saved plane
 * is written back and the saved value is cleared. The saved original is static, so all instances
 * share one saved value.
 */
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class CodeEventCameraFarClipPlane : CodeEvent
    {
        [SerializeField, NotNull]
        private UnityOptionFloat cameraFarClip;
        /// <summary>
        /// Shared by every instance, so the first override records the true original even when
        /// several instances set different overrides.
        /// </summary>
        private static Option<float> originalCameraFarClip = Option<float>.None;

        public override void onEvent()
        {
            var mainCamera = Camera.main;
            // When Camera.main is null, for example with no camera tagged MainCamera, the event
            // does nothing.
            if (mainCamera)
            {
                cameraFarClip.value.voidFold(
                    () =>
                    {
                        // Runs only when an original was saved, so a restore without any earlier
                        // override leaves the camera unchanged.
                        foreach (var cameraClip in originalCameraFarClip)
                            mainCamera.farClipPlane = cameraClip;
                        originalCameraFarClip = Option<float>.None;
                    },
                    cameraClipOverride =>
                    {
                        // Example: a camera at 1000 gets an override to 50, saving 1000. A later
                        // override to 200 keeps 1000 saved, and a restore puts back 1000.
                        if (originalCameraFarClip.isNone) originalCameraFarClip = mainCamera.farClipPlane.some();
                        mainCamera.farClipPlane = cameraClipOverride;
                    }
                );
            }
        }
    }
}
