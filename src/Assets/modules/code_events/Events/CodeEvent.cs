/*
 * Defines the base types for small inspector-configured actions that are fired through the onEvent
 * method. CodeEvent actions take no argument, and CodeEventGameObject actions receive the
 * GameObject involved. CodeEventBase auto-fills component references when Unity resets the
 * component in the editor. The CodeEventExts extensions let callers fire a whole array of events
 * at once and test whether an array has any entries.
 */
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    public abstract class CodeEventBase : AdvancedInspector.ComponentMonoBehaviour
    {
        /// <summary>
        /// Runs when the component is added or reset in the editor. Unity's own reset logic runs
        /// first, then reference fields are auto-filled.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            setDefaultValuesForReferences();
        }

        /// <summary>
        /// Scans every field for a serializable field whose type can be a Unity component. It fills
        /// that field with the first matching component on the same GameObject, and leaves fields
        /// with no match unchanged.
        /// </summary>
        private void setDefaultValuesForReferences()
        {
            var type = GetType();
            var fields = type.getAllFields();
            foreach (var field in fields)
            {
                if (field.isSerializable())
                {
                    var fieldType = field.FieldType;
                    if (fieldType.canBeUnityComponent())
                    {
                        var component = GetComponent(fieldType);
                        if (component)
                        {
                            field.SetValue(this, component);
                        }
                    }
                }
            }
        }
    }

    public abstract class CodeEvent : CodeEventBase
    {
        /// <summary>
        /// Shared zero-length default for CodeEvent array fields, so those fields start non-null
        /// without allocating a new array each time.
        /// </summary>
        [HideInInspector]
        public static readonly CodeEvent[] empty = new CodeEvent[0];
        public abstract void onEvent();
    }

    public abstract class CodeEventGameObject : CodeEventBase
    {
        public static CodeEventGameObject[] empty = new CodeEventGameObject[0];
        public abstract void onEvent(GameObject go);
    }

    public static class CodeEventExts
    {
        /// <summary>
        /// A null array is ignored. Otherwise each event fires once, in array order.
        /// </summary>
        public static void invoke(this CodeEvent[] evts)
        {
            if (evts == null) return;
            foreach (var evt in evts) evt.onEvent();
        }

        public static void invoke(this CodeEventGameObject[] evts, GameObject go)
        {
            if (evts == null) return;
            foreach (var evt in evts) evt.onEvent(go);
        }

        /// <summary>
        /// True only for a non-null array with at least one entry. Callers use this to skip
        /// scheduling or checks when there is nothing to fire.
        /// </summary>
        public static bool isSet<A>(this A[] evts) where A : CodeEventBase =>
            evts != null && evts.nonEmpty();
    }
}
