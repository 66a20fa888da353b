/*
 * Tracks one world's progress: the highest completed level, play counts, best times and, in
 * advanced mode, star bitmasks. All of these are player prefs keyed by the binding prefix or by
 * level labels. The constructor builds the car skin list and loads the prefs. It then wires
 * unlocking: a purchase or the permanent flag sets `isUnlocked`, and the stored end date feeds a
 * separate timed deadline. `levelCompleted` is the main write path. It reports analytics, advances
 * progress, records the time and stars, then pushes `anyLevelCompletedObs`, which recomputes
 * `totalStars`.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.scenes;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Logger;
using Assets.Code.Endless;
using System.Collections.Specialized;

namespace Assets.Code.Models {
  public class WorldModel {
    public readonly WorldBinding binding;
    public readonly ImmutableArray<CarsSkinModel> carsSkinModels;
    public readonly ImmutableArray<CarsSkinModel> currentWorldCarsSkinModels;
    /// <summary>
    /// Starts false every run; unlockTemporary sets it, and the purchase and permanent-flag
    /// subscriptions call that.
    /// </summary>
    readonly IRxRef<bool> _isUnlocked = new RxRef<bool>(false);
    public IRxVal<bool> isUnlocked { get { return _isUnlocked; } }
    public readonly IRxRef<int> levelsCompleted;
    readonly IRxRef<bool> permanentlyUnlocked;
    readonly PrefVal<DateTime> unlockedEndDate;
    /// <summary>
    /// Indexed by 0-based level id with one entry per level. The achievements list is only filled
    /// in advanced mode.
    /// </summary>
    readonly List<PrefVal<int>> timesPlayed = new List<PrefVal<int>>();
    readonly List<PrefVal<float>> bestTimes = new List<PrefVal<float>>();
    public readonly Option<IAPState> purchaseInfoOpt;
    public readonly bool isAdvanced;
    public readonly Subject<Unit> anyLevelCompletedObs = new Subject<Unit>();
    public readonly IOnLevelLoad[] onLoadCallbacks;
    readonly List<PrefVal<int>> achievements = new List<PrefVal<int>>(); // bitmask (stars collected)
    public readonly LORVARELAnalytics analytics;

    public readonly RxRef<int> totalStars = new RxRef<int>(0);

    IDisposableTracker tracker = NeverDisposeDisposableTracker.instance;

    /// <summary>
    /// Time.time counts from app start, so the deadline has to be rebuilt each session;
    /// refreshTimed does that from the stored date.
    /// </summary>
    public bool isUnlockedTimed {
      // this method return true if unlock time has not passed
      get { return tempUnlockTime >= UnityEngine.Time.time; }
    }

    public WorldModel(
      Option<IAPStateProvider> iabOpt, WorldBinding binding,
      ImmutableArray<CarsSkinModel> cModels, LORVARELAnalytics analytics, uint worldNr
    ) {
      this.analytics = analytics;
      this.worldNr = worldNr;
      binding.init();

      // Keeps only skins that share at least one sprite type with this world's cars; RemoveAll
      // returns a new array.
      carsSkinModels = 
        cModels.RemoveAll(
          _ => !_.types.Intersect(binding.carSpriteTypes).Any()
        );

      // Adds a skin for each binding car not already present. The counter also counts skipped
      // cars, so only the world's first car is unlocked, and only if it had to be added.
      int i = 0;
      foreach (var carSprite in binding.cars) {
        i++;
        if (carsSkinModels.Any(c => c.prefab == carSprite))continue;
        var carSkinModel = CarsSkinModel.a(carSprite);
        carsSkinModels = carsSkinModels.Add(carSkinModel);
        if (i == 1) carSkinModel.unlockTemporary();
      }

      // Built from binding.cars alone, in binding order, without the filtering and merging above.
      currentWorldCarsSkinModels = binding.cars.Select(CarsSkinModel.a).ToImmutableArray();


      onLoadCallbacks = binding.GetComponents<IOnLevelLoad>();

      this.binding = binding;
      isAdvanced = binding.advancedMode;

      // The prefix keeps worlds from sharing prefs. levelsCompleted holds the highest completed
      // level number, counted from 1, with 0 meaning none.
      levelsCompleted = PrefVal.player.integer("completed|" + binding.prefix, 0);
      permanentlyUnlocked = PrefVal.player.boolean("permanent|" + binding.prefix, false);
      // A past end date gives a negative duration in refreshTimed, which Math.Max then ignores.
      unlockedEndDate = PrefVal.player.dateTime("time|" + binding.prefix, new DateTime(2000, 1, 1));

      {
        int levelIdx = 0;
        for (; levelIdx < binding.numberOfLevels; levelIdx++) {
          string levelLabel = getLevelLabel(new LevelId(levelIdx));
          timesPlayed.Add(PrefVal.player.integer("times|" + levelLabel, 0));
          // -1 means no time has been recorded.
          bestTimes.Add(PrefVal.player.flt("best-time|" + levelLabel, -1));
          if (isAdvanced) {
            achievements.Add(PrefVal.player.integer("achievments|" + levelLabel, 0));
          }
        }
      }

      purchaseInfoOpt = iabOpt.map(_ => _.getState(binding.iapData));
      foreach (var purchaseInfo in purchaseInfoOpt) {
        // Any Some unlocks the world; a later None does not lock it again.
        purchaseInfo.isPurchased.subscribe(tracker, purchased => {
          if (purchased.isSome) {
            unlockTemporary();
          }
        });
      }

      permanentlyUnlocked.subscribe(tracker, unlocked => {
        if (unlocked) unlockTemporary();
      });

      // refreshStars must run after the loop above, because it reads the achievement prefs loaded
      // there.
      refreshTimed();
      refreshStars();
      anyLevelCompletedObs.subscribe(tracker, _ => refreshStars());
    }

    static int one(bool val) { return val ? 1 : 0; }

    void refreshStars() {
      int total = 0;
      for (int i = 0; i < binding.numberOfLevels; i++) {
        // Counts completion plus three stars per level. A completed advanced level with all stars
        // adds 4, and a completed non-advanced level adds 1.
        total += getCompletedAchievements(new LevelId(i)).mapVal(t => one(t._1) + one(t._2) + one(t._3) + one(t._4));
      }
      totalStars.value = total;
    }

    public void unlockTemporary() { _isUnlocked.value = true; }
    public void unlockPermanently() { permanentlyUnlocked.value = true; }

    public void levelStarted(LevelId level) {
      timesPlayed[level.value].value++;

      if (isAdvanced) {
        var achievements = binding.getAchievements(level);
        if (Log.d.isDebug()) Log.d.debug("Achievements for level {0}: {1}".F(level, achievements));
      }
    }

    public Option<AdvancedLevelResult> levelCompleted(LevelNumber levelNumber, LevelCompletedData data) {
      // A win on level 3 while levelsCompleted is 2 is a first win.
      bool wasFirstWin = levelNumber.value > levelsCompleted.value;
      bool isProgress = data.won && wasFirstWin;

      analytics.report(new AE_LevelFinished(
        getLevelLabel(levelNumber), data.won, data.averageFPS,
        isProgress
          ? timesPlayed[levelNumber.value - 1].value.some()
          : Option<int>.None
      ));

      // For the endless level, progress is stored on any finish beyond current progress, won or
      // not.
      if (levelNumber.value == EndlessLevel.ENDLESS_LVL.value) {
        if (wasFirstWin) {
          levelsCompleted.value = levelNumber.value;
        }
      }

      // StarState is only relevant if advanced mode
      var starState = F.none<AdvancedLevelResult>();
      if (data.won) {
        if (isProgress) levelsCompleted.value = levelNumber.value;

        var levelId = (LevelId) levelNumber;
        PrefVal<float> bestTime = bestTimes[levelId.value];
        bool isNewBestTime = false;
        // A negative stored value means no time yet, so the first win always sets one; after that,
        // lower is better.
        if (bestTime.value < 0 || data.time < bestTime.value) {
          bestTime.value = data.time;
          isNewBestTime = true;
        }

        if (isAdvanced) {
          var achievement = achievements[levelId.value];

          var levelAchievements = binding.getAchievements(levelId);
          // Stars sit under masks 1, 2 and 4, and BitVector32's indexer takes a mask: a stored 5
          // means stars 1 and 3.
          var bits = new BitVector32(achievement.value);
          var star1Check = bits[1];
          var star2Check = bits[2];
          var star3Check = bits[4];
          var star1New = data.checkAchievement(levelAchievements.achievement1);
          var star2New = data.checkAchievement(levelAchievements.achievement2);
          // The third star comes from a perfect run instead of the binding's achievement list.
          var star3New = data.advanced.get.perfectRun;
          // Stars are OR-ed with the stored ones, so an earned star is never lost.
          bits[1] = star1Check || star1New;
          bits[2] = star2Check || star2New;
          bits[4] = star3Check || star3New;
          achievement.value = bits.Data;

          // Completion is GOT_NOW on every win; each star state combines whether it was held
          // before with whether this run earned it.
          starState = new AdvancedLevelResult(
            AdvancedLevelResult.StarState.GOT_NOW,
            AdvancedLevelResult.calcStarState(star1Check, star1New),
            AdvancedLevelResult.calcStarState(star2Check, star2New),
            AdvancedLevelResult.calcStarState(star3Check, star3New),
            newBestTime: isNewBestTime
          ).some();
        }

        // Pushed only on wins, which triggers refreshStars.
        anyLevelCompletedObs.push(F.unit);
      }
      // None for lost runs and for non-advanced worlds.
      return starState;
    }
    
    public Tpl<bool, bool, bool, bool> getCompletedAchievements(LevelId levelId) {
      // Level ids count from 0: with levelsCompleted 3, ids 0 to 2 are completed.
      bool wasCompleted = levelId.value+1 <= levelsCompleted.value;
      bool star1 = false, star2 = false, star3 = false;
      if (isAdvanced) {
        var achievement = achievements[levelId.value];
        var bits = new BitVector32(achievement.value);
        star1 = bits[1];
        star2 = bits[2];
        star3 = bits[4];
      }
      return F.t(wasCompleted, star1, star2, star3);
    }

    public bool canPlayLevel(LevelId levelId) {
      // The first uncompleted level is playable too: with levelsCompleted 3, ids 0 to 3 return
      // true.
      return levelId.value <= levelsCompleted.value;
    }

    public string getLevelLabel(LevelNumber levelNumber) {
      return binding.getLevelLabel(levelNumber);
    }

    public SceneName getSceneName(LevelNumber levelNumber) {
      return binding.getSceneName(levelNumber);
    }

    public ImmutableArray<CarsSkinModel> getSortedCarsSkinModels() {
      // OrderBy is stable and false sorts before true, so unlocked skins come first in their
      // existing order.
      return carsSkinModels
        .OrderBy(c => c.isUnlocked.value==false)
        .ToImmutableArray();
    }

    /// <summary>
    /// A race on this world as its analytics events tell it: the level (from 1; 0 for none) and
    /// the car: the first unlocked skin, which the race puts on, else the world's first car.
    /// </summary>
    public RaceEventData raceEventData(int level, bool isMissionLevel) => new RaceEventData(
      name, level, isMissionLevel,
      (getSortedCarsSkinModels().FirstOrDefault(c => c.isUnlocked.value)?.prefab ?? binding.cars.FirstOrDefault())?.uniqueId ?? ""
    );

    /// <summary>
    /// A deadline in Time.time seconds, 0 by default.
    /// </summary>
    public double tempUnlockTime { get; private set; }

    public void unlockTimed(double seconds) {
      // Only extends the deadline: at Time.time 100 with a deadline of 500, unlockTimed(60) leaves
      // 500.
      tempUnlockTime = Math.Max(tempUnlockTime, UnityEngine.Time.time + seconds);
    }

    /// <summary>
    /// Stores the later of the saved and given end dates, then turns it into a game-time deadline.
    /// </summary>
    public void unlockTimed(DateTime date) {
      var existingDate = unlockedEndDate.value;
      if (existingDate < date) unlockedEndDate.value = date;
      refreshTimed();
    }

    void refreshTimed() {
      unlockTimed(unlockedEndDate.value.Subtract(DateTime.Now).TotalSeconds);
    }

    public bool isCarUnlocked(CarSprites car) {
      // A car with no unlock condition needs 0 stars and always passes.
      return totalStars.value >= carRequiredStars(car);
    }

    public int carRequiredStars(CarSprites car) {
      var co = car.GetComponent<CarUnlockCondition>();
      // Unity's implicit bool on a component is false when none is attached.
      if (co) {
        return co.starCount;
      } else {
        return 0;
      }
    }

    /// <returns> The best time or -1 if there is no best time </returns>
    public float bestTime(LevelId levelId) { return bestTimes[levelId.value].value; }

    public string name { get { 
      return binding.prefix;
    } }

    public static int countLevelsCompleted(ImmutableArray<WorldModel> wmodels) {
      // Adds up each world's highest completed level number.
      return wmodels.Sum(worldModel => worldModel.levelsCompleted.value);
    }

    public override string ToString() { return "World[{0}]".F(name); }

    public readonly uint worldNr;
  }
}
