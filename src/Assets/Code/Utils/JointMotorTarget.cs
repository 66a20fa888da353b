using UnityEngine;

namespace Assets.Code.Utils
{
    /// <summary>
    /// Drives a hinge joint's motor so the joint turns to targetAngle.
    /// </summary>
    public class JointMotorTarget : MonoBehaviour
    {
        public HingeJoint2D joint;
        public float targetAngle;
        /// <summary>
        /// Motor speed in degrees per second for each degree off the target.
        /// </summary>
        public float speedPerDegree = 10f;

        public void FixedUpdate()
        {
            var motor = joint.motor;
            motor.motorSpeed = (targetAngle - joint.jointAngle) * speedPerDegree;
            joint.motor = motor;
            joint.useMotor = true;
        }
    }
}
