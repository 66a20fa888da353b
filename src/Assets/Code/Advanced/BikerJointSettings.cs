/*
 * Stores, for each joint, one target angle per TargetType and applies them together.
 * setJointTarget indexes every targets array by the enum's ordinal, so NORMAL, FORWARD and BACK
 * read slots 0, 1 and 2.
 */
using System;
using AdvancedInspector;
using Assets.Code.Utils;
using UnityEngine;

namespace Assets.Code.Advanced
{
    [AdvancedInspector(true)]
    public class BikerJointSettings : MonoBehaviour
    {
        public JointSetting[] joints;

        [Serializable]
        [Expandable]
        public class JointSetting
        {
            public JointMotorTarget joint;

            /// <summary>
            /// Inspector readout of the live joint angle; shows 0 when no joint is assigned.
            /// </summary>
            [Inspect]
            [ReadOnly]
            // ReSharper disable once UnusedMember.Local // Used by Advanced Inspector
            private float current => joint != null && joint.joint != null ? joint.joint.jointAngle : 0f;

            /// <summary>
            /// Needs at least three entries, one per TargetType, or setJointTarget throws.
            /// </summary>
            [Collection(typeof(TargetType))]
            public float[] targets;
        }

        public enum TargetType {
            NORMAL, FORWARD, BACK
        }

        public void setJointTarget(TargetType type) {
            foreach (var pair in joints) {
                pair.joint.targetAngle = pair.targets[(int) type];
            }
        }
    }
}
