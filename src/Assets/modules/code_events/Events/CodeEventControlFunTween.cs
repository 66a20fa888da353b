/*
 * On each event, tells the assigned FunTweenManager to run the action chosen in the inspector.
 */
using com.beltelor.LORVARELLib.Tween.fun_tween.serialization.manager;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    public class CodeEventControlFunTween : CodeEvent
    {
        [SerializeField, NotNull]
        private FunTweenManager _manager;
        [SerializeField]
        private FunTweenManager.Action _action;

        public override void onEvent() => _manager.run(_action);
    }
}
