using UnityEngine;

namespace Assets.modules.code_events.MoveTowards
{
    /// <summary>
    /// Moves t towards target every frame from the moment it is enabled, until it is there.
    /// </summary>
    public abstract class MoveTowardsBase : MonoBehaviour
    {
        [SerializeField]
        protected Transform t;

        [SerializeField]
        protected Transform target;

        private float elapsedTime;

        /// <summary>
        /// elapsedTime is the time moved before this step.
        /// </summary>
        protected abstract void run(float deltaTime, float elapsedTime);

        public void OnEnable()
        {
            elapsedTime = 0;
            if (!t) t = transform;
        }

        public void Update()
        {
            if (t.position == target.position) return;
            run(Time.deltaTime, elapsedTime);
            elapsedTime += Time.deltaTime;
        }

        public void OnValidate()
        {
            if (!t) t = transform;
        }
    }
}
