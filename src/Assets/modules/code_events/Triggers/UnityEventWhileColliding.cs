/*
 * Turns raw 2D contact with chosen layers into start, while and end colliding signals, checked
 * once per physics step. Contact counts as continuing for durationInFrames steps after touching
 * stops, which smooths over brief gaps. Each phase fires its code events first and then its
 * UnityEvent. Awake must run before FixedUpdate because it caches the body and sets the counter.
 */
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Triggers
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class UnityEventWhileColliding : MonoBehaviour, IMB_Awake, IMB_FixedUpdate
    {
        [SerializeField]
        private LayerMask layerMask;

        [Help(HelpType.Info, "Number of FixedUpdate frames not colliding until collision stops."), SerializeField]
        private int durationInFrames;

        [SerializeField, FormerlySerializedAs("startColliding")]
        private UnityEvent startCollidingUnityEvent;
        [SerializeField, FormerlySerializedAs("whileColliding")]
        private UnityEvent whileCollidingUnityEvent;
        [SerializeField, FormerlySerializedAs("endColliding")]
        private UnityEvent endCollidingUnityEvent;
        [SerializeField, NotNull, CreateDerived]
        private CodeEvent[] startCollidingCodeEvents = CodeEvent.empty;
        [SerializeField, NotNull, CreateDerived]
        private CodeEvent[] whileCollidingCodeEvents = CodeEvent.empty;
        [SerializeField, NotNull, CreateDerived]
        private CodeEvent[] endCollidingCodeEvents = CodeEvent.empty;

        private Rigidbody2D rigidbody2D;
        private bool prevColliding;
        /// <summary>
        /// Number of physics steps since contact was last seen, reset to 0 on any touch.
        /// </summary>
        private int framesNotColliding;

        public void Awake()
        {
            rigidbody2D = GetComponent<Rigidbody2D>();
            // Starting above the threshold means the first step without contact does not count as
            // colliding. Without it, a counter at 0 would fire the start events once at startup.
            framesNotColliding = durationInFrames + 1;
        }

        public void FixedUpdate()
        {
            var isColliding = rigidbody2D.IsTouchingLayers(layerMask);
            if (isColliding) framesNotColliding = 0;
            else framesNotColliding++;

            // Example with durationInFrames 2: touching at step 1 fires start and while. No touch
            // at steps 2 and 3 gives counts 1 and 2, which still fire while. At step 4 the count
            // is 3, so end fires.
            var justColliding = isColliding || framesNotColliding <= durationInFrames;

            if (justColliding)
            {
                if (!prevColliding)
                {
                    startCollidingCodeEvents.invoke();
                    // The null-conditional call skips a UnityEvent that was never deserialized.
                    startCollidingUnityEvent?.Invoke();
                }

                whileCollidingCodeEvents.invoke();
                whileCollidingUnityEvent?.Invoke();
            }
            else
            {
                if (prevColliding)
                {
                    endCollidingCodeEvents.invoke();
                    endCollidingUnityEvent?.Invoke();
                }
            }

            // Remembering this step's state is what makes start and end fire only on a change, not
            // every step.
            prevColliding = justColliding;
        }
    }
}
