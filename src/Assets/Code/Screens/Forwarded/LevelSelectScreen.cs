using AdvancedInspector;
using Assets.Code.Common.Inventory;
using Assets.Code.Data;
using Assets.Code.Endless;
using Assets.Code.Garage.ScreenElements;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.ScreenElements;
using Assets.Code.Authentication;
using Assets.Code.ExternalUtilities;
using Assets.Code.Monetization.Services;
using Assets.Code.Screens.Forwarded.LevelSelectAchievements;
using Assets.Code.Services;
using Assets.Code.Wallet;
using LorbeNix;
using combinators;
using Assets.Code.UI;
using Assets.Code.Utilities;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using DG.Tweening;
using TypeSafe.Snowflake.Ids;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
    [AdvancedInspectorAttribute(true)]
    public class LevelSelectScreen : ForwardedScreen {
        /// <summary>
        /// Assigned in the inspector; levelStart reads it.
        /// </summary>
        [SerializeField] public LevelSelectPanelBase levelSelectPanel;
        [SerializeField] public MissionPopupLevelSelect missionPopupLevelSelect;

        /// <summary>
        /// Level-start clicks come straight from the panel's button stream, so levelSelectPanel
        /// must be assigned before anyone subscribes. Subclasses may override to supply another
        /// source.
        /// </summary>
        public virtual com.beltelor.LORVARELLib.Reactive.Observable<LevelId> levelStart {
            get { return levelSelectPanel.levelButtonClick; }
        }
    }
}
