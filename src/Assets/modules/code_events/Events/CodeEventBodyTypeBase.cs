/*
 * Holds the Rigidbody2D body type setting and routes onEvent into changeBody. Each subclass then
 * decides which bodies receive that type, and CodeEventBodyTypeMultiple applies it to every body
 * in its array.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public abstract class CodeEventBodyTypeBase : CodeEvent
    {
        [SerializeField] protected RigidbodyType2D type;

        protected abstract void changeBody();

        public override void onEvent() => changeBody();
    }

    [AddComponentMenu("")]
    public sealed class CodeEventBodyTypeMultiple : CodeEventBodyTypeBase
    {
        [SerializeField, NotNull]
        private Rigidbody2D[] bodies;

        protected override void changeBody()
        {
            // Bodies are updated in array order, all with the same type.
            foreach (var body in bodies)
                body.bodyType = type;
        }
    }
}
