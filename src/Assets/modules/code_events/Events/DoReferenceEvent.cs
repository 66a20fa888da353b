/*
 * On each event, triggers every ReferenceEvent registered under this component's ID. If none are
 * found, it logs a warning and returns. The matches are copied into a pooled list first, and that
 * copy is triggered, so the loop is not affected if the looked-up collection changes during
 * triggering.
 */
using com.beltelor.LORVARELLib.Logger;
using Assets.modules.code_events.Triggers;
using Smooth.Pools;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    
    [AddComponentMenu("")]
    public class DoReferenceEvent : CodeEvent
    {
        [SerializeField]
        private string ID;

        public override void onEvent()
        {
            var all = ReferenceEvent.eventsByID(ID);
            if (all.Count == 0)
            {
                if (Log.d.isWarn()) Log.d.warn($"Could not find any events with ID [{ID}]");
                return;
            }
            var tmp = ListPool<ReferenceEvent>.Instance.Borrow();
            tmp.AddRange(all);
            foreach (var ev in tmp) ev.triggerEvents();
            // Returns the borrowed list to the pool after every matching event has fired.
            ListPool<ReferenceEvent>.Instance.Release(tmp);
        }
    }
}
