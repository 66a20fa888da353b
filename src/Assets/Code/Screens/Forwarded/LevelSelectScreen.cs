/*
 * Forwards the level-select panel's button clicks as levelStart, an observable of level ids that
 * subclasses may override.
 */
using AdvancedInspector;
using Assets.Code.Models;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
    [AdvancedInspectorAttribute(true)]
    public class LevelSelectScreen : ForwardedScreen {
        [SerializeField] public LevelSelectPanelBase levelSelectPanel;
        [SerializeField] public MissionPopupLevelSelect missionPopupLevelSelect;

        public virtual com.beltelor.LORVARELLib.Reactive.Observable<LevelId> levelStart {
            get { return levelSelectPanel.levelButtonClick; }
        }
    }
}
