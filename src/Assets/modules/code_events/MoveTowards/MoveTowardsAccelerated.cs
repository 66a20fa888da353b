/*
 * Moves the transform t toward target, with speed growing linearly from initialSpeed as elapsed
 * time increases.
 */
using UnityEngine;

namespace Assets.modules.code_events.MoveTowards
{
    public class MoveTowardsAccelerated: MoveTowardsBase
    {
        [SerializeField]
        private float initialSpeed;

        [SerializeField]
        private float acceleration;

        protected override void run(float deltaTime, float elapsedTime)
        {
            // For example, with initialSpeed 2, acceleration 1 and elapsedTime 3, the speed is 5.
            // A deltaTime of 0.02 then gives a step of 0.1. MoveTowards never overshoots the
            // target.
            var speed = initialSpeed + acceleration * elapsedTime;
            var step = speed * deltaTime;
            t.position = Vector3.MoveTowards(t.position, target.position, step);
        }
    }
}
