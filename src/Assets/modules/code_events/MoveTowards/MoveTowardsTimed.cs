/*
 * Moves the transform t toward target so that it arrives after time seconds. Each step covers the
 * fraction of the remaining distance that matches this frame's share of the remaining time.
 * OnValidate keeps time from going negative.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.modules.code_events.MoveTowards
{
    public class MoveTowardsTimed : MoveTowardsBase, IMB_OnValidate
    {
        [SerializeField]
        private float time = 1;

        protected override void run(float deltaTime, float elapsedTime)
        {
            // Example: with time 1, elapsedTime 0.5 and deltaTime 0.02, the move covers 0.04 of
            // the remaining gap. Once elapsedTime reaches time, the divisor is 0 and the fraction
            // becomes infinite. Lerp clamps that to 1, so t snaps onto the target.
            t.position = Vector3.Lerp(t.position, target.position, deltaTime / Mathf.Max(time - elapsedTime, 0f));
        }

        public void OnValidate()
        {
            // Runs the base class validation first, then clamps a negative time to 0.
            base.OnValidate();
            if (time < 0) time = 0;
        }
    }
}
