using System;
using Assets.Code.Models;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.scenes;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// One world as set up in the scene: its levels, cars, store item and the achievements of its
  /// levels. Saved progress keys start with the prefix.
  /// </summary>
  public partial class WorldBinding : MonoBehaviour {
    public enum AchievementType { BACKFLIPS, FRONTFLIPS, STAR, TIME }

    /// <summary>
    /// An achievement reached with at least `goal` flips or stars, or within `goal` seconds.
    /// </summary>
    [Serializable]
    public struct Achievement {
      public AchievementType type;
      public int goal;
      public override string ToString() => $"{type}:{goal}";
    }

    [Serializable]
    public struct LevelAchievements {
      public Achievement achievement1, achievement2;
      public override string ToString() => $"[{achievement1}, {achievement2}]";
    }

    public string prefix;
    public int numberOfLevels = 5;
    public bool advancedMode, alwaysUnlocked;
    public IAP iapData = new IAP();
    public CarSprites[] cars = new CarSprites[0];
    public WorldCarType[] carSpriteTypes = { WorldCarType.Car };
    /// <summary>
    /// By level id; read only in advanced mode.
    /// </summary>
    public LevelAchievements[] levelAchievements = new LevelAchievements[0];
    public int puzzlePartsCount;

    /// <summary>
    /// Puzzle parts of this world picked up so far; set by init.
    /// </summary>
    public PrefVal<int> puzzlePartsCollected { get; private set; }

    public void init() {
      puzzlePartsCollected = PrefVal.player.integer("puzzle|" + prefix, 0);
    }

    public LevelAchievements getAchievements(LevelId level) => levelAchievements[level.value];

    public string getLevelLabel(LevelNumber level) => prefix + "-" + level.value;

    public SceneName getSceneName(LevelNumber level) => new SceneName(getLevelLabel(level));

    public bool allPuzzlePartsCollected() => puzzlePartsCollected.value >= puzzlePartsCount;
  }
}
