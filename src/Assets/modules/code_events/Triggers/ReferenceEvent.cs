/*
 * Keeps a static map from ID to the enabled components with that ID: enabling adds the component
 * to its list, disabling removes it, and eventsByID returns that live list.
 */
using System.Collections.Generic;
using Assets.modules.code_events.Events;
using UnityEngine;

namespace Assets.modules.code_events.Triggers
{
    /// <summary>
    /// Runs its events when a DoReferenceEvent names its ID. Only enabled ones are found.
    /// </summary>
    public class ReferenceEvent : MonoBehaviour
    {
        private static readonly Dictionary<string, List<ReferenceEvent>> byID = new Dictionary<string, List<ReferenceEvent>>();

        [SerializeField]
        private string ID;

        [SerializeField]
        private CodeEvent[] events = CodeEvent.empty;

        public static List<ReferenceEvent> eventsByID(string id)
        {
            List<ReferenceEvent> list;
            // An unknown ID gets an empty list stored, so callers never see null and later enables
            // land in that same list.
            if (!byID.TryGetValue(id, out list)) byID[id] = list = new List<ReferenceEvent>();
            return list;
        }

        public void OnEnable() => eventsByID(ID).Add(this);

        public void OnDisable() => eventsByID(ID).Remove(this);

        public void triggerEvents() => events.invoke();
    }
}
