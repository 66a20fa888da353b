/*
 * Reports the steps of a player's first race to both beltarix and Flurry. Each event pairs a dated
 * beltarix parameter set with one Flurry event whose name carries the action. The report extension
 * sends each action at most once, gating it on the race count and on a persisted set of actions
 * already sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.beltarix;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code
{
    public class AE_FirstRace :
        IBeltarixTDEvent,
        IFlurryEvents
    {
        /// <summary>
        /// The beltarix event's name, and the prefix of the Flurry event's name.
        /// </summary>
        public string eventName { get; } = "First_Race";
        public IDictionary<string, string> beltarixParams { get; }
        public ImmutableList<IFlurryEvent> flurryEvents { get; }

        public AE_FirstRace(AE_FirstRace.Action action)
        {
            beltarixParams = AE_DrasatorEvent.createParams()
                .addDate(DateTime.Now)
                .addAnd("Action", action.ToString());
            // Action.CutSceneStarts gives the Flurry name "First_Race_CutSceneStarts". The shared
            // minimal parameters are passed as is, so nothing should be added to that dictionary.
            flurryEvents = ImmutableList.Create<IFlurryEvent>(
                new FlurryEvent(string.Format("{0}_{1}", eventName, action), AE_DrasatorEvent.minimalFlurryParams_doNotMutate));
        }
        
        /// <summary>
        /// Actions are stored as bytes in the reported-actions preference, so reordering or
        /// inserting members shifts the meaning of actions already saved.
        /// </summary>
        public enum Action : byte
        {
            PlayFurfuriNagarWorldSelected,
            PlayFurfuriNagarLevel1Selected,
            Level1SelectCar,
            CutSceneStarts,
            CutSceneEnds,
            FirstAcceleratePress,
            First1stPuzzlePieceCollect,
            First2ndPuzzlePieceCollect,
            FirstBankRobberyPlay,
            FirstBankRobberySkip,
            Cleared,
            Failed,
            ClearedNext,
            ClearedHome,
            ClearedRetry,
            FirstRewardTap,
            AppAbandoned
        }
    }

    public static class AE_FirstRaceExts
    {
        private static readonly PrefVal<ImmutableHashSet<AE_FirstRace.Action>> reportedActions =
            PrefVal.player.hashSet("AE_FirstRaceExts_reportedActions",
                SerializedRW.byte_.mapTry((byte b) => (AE_FirstRace.Action) b, a => (byte)a));
        public static void report(this LORVARELAnalytics analytics, AE_FirstRace.Action action,
            bool checkRaceCount = true)
        {
            // && binds tighter than ||, so with checkRaceCount false the race count is ignored but
            // a repeated action is still skipped. With checkRaceCount true, race 2 skips every
            // action.
            if (checkRaceCount && DrasatorPrefs.instance.racesSinceInstallation != 1 ||
                reportedActions.value.Contains(action)) return;
            analytics.report(new AE_FirstRace(action));
            // The set is updated only after the report call, so the action is marked as sent once
            // it has been handed to analytics.
            reportedActions.value = reportedActions.value.Add(action);
        }
    }
}
