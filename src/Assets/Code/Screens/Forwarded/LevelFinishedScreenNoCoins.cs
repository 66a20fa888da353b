/*
 * Shows the level-finished screen without a coin award: after the base refresh it refreshes timers
 * with the completion data and its coins, then reveals the interstitial and buttons. A won level
 * delays that reveal by starAnimationsDuration, while a lost one reveals at once. Home sends the
 * car-select event.
 */
using System;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
    public class LevelFinishedScreenNoCoins : LevelFinishedScreen {
        /// <summary>
        /// Delay in seconds before the reveal, used only when the level was won.
        /// </summary>
        [SerializeField] protected float starAnimationsDuration = 1;

        protected override ScreenEvent onHomeClicked {
            get { return ScreenEventCarSelectClicked.instance; }
        }

        public override void refresh(
            LevelId levelId,
            LevelCompletedData data,
            Option<AdvancedLevelResult> advancedResult,
            Option<Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl,
            Option<uint> nextWorldUnlocked,
            Action<bool, bool> onExit
        ) {
            base
                .refresh(levelId, data, advancedResult, gameCoinsTpl, nextWorldUnlocked, onExit);

            refreshTimers(data, data.coins);

            if (data.won) {
                // The reveal is scheduled rather than called, so refresh returns before the
                // buttons appear.
                ASync.WithDelay(
                    starAnimationsDuration, showInterstitialAndButtons
                );
            }
            else {
                showInterstitialAndButtons();
            }
        }
    }
}
