/*
 * On each event, sets the active state of the assigned GameObject to _enabled.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class EnableDisableGameObject : CodeEvent
    {
        [SerializeField] 
        private GameObject _gameObject;
        [SerializeField]
        private bool _enabled;

        public override void onEvent() => _gameObject.SetActive(_enabled);
    }
}
