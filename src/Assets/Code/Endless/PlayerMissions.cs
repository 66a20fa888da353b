/*
 * Chooses the player's current mission and keeps it in player prefs. currentMission returns the
 * stored mission; when none is stored, it tries the next eligible funnel entry and then a random
 * enabled mission. resetMission records the finished mission's type and clears the stored mission,
 * so the next call chooses again. init supplies the world names that prefix level descriptions.
 * WorldLevelId orders levels by world, then level, and serializes as two uint32 values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Code.Endless {
  
  [Serializable]
  public class PlayerMissions {

    [SerializeField] MissionDataEditor[] missionFunnel;
    [SerializeField] MissionDataEditor[] missions;
    string[] worldNames;

    [AdvancedInspector.Inspect]
    void printMissions() {
      Debug.Log(missions.Select(m => m.ToString()).mkString("\n"));
    }
    
    public void init(string[] worldNames) {
      this.worldNames = worldNames;
    }
        
    [Serializable]
    public struct WorldLevelId: IComparable<WorldLevelId>, IEquatable<WorldLevelId> {
      public uint worldNr;
      public uint levelNr;

      public LevelId levelId => new LevelNumber((int)levelNr);

      public WorldLevelId(uint worldNr, uint levelNr) {
        this.levelNr = levelNr;
        this.worldNr = worldNr;
      }

      public static WorldLevelId convertNrToWorldLevelId(uint worldNr, uint levelId) {
        // Adds one to the index to make level numbers 1-based, e.g. world 2 with index 0 becomes
        // 2-1.
        return new WorldLevelId(worldNr, levelId + 1);
      }

      public byte[] serialize() {
        // Yields 8 bytes, worldNr then levelNr, in BitConverter's machine byte order; deserialize
        // reads them back from offsets 0 and 4.
        return BitConverter.GetBytes(worldNr).concat(BitConverter.GetBytes(levelNr));
      }

      public static Try<WorldLevelId> deserialize(byte[] bytes) {
        // An array shorter than 8 bytes makes ToUInt32 throw, and doTry returns that failure as a
        // Try.
        return F.doTry(() => new WorldLevelId(
          BitConverter.ToUInt32(bytes, 0),
          BitConverter.ToUInt32(bytes, 4)
        ));
      }

      /// <summary>
      /// Writes the two fields in the same order that the NetworkReader overload reads them.
      /// </summary>
      internal void serialize(NetworkWriter w) {
        w.Write(worldNr);
        w.Write(levelNr);
      }

      internal static WorldLevelId deserialize(NetworkReader r) {
        return new WorldLevelId(r.ReadUInt32(), r.ReadUInt32());
      }

      #region Equality members and comparison

      public bool Equals(WorldLevelId other) {
        return worldNr == other.worldNr && levelNr == other.levelNr;
      }

      public override bool Equals(object obj) {
        if (obj == null) return false;
        return obj is WorldLevelId && Equals((WorldLevelId)obj);
      }

      public override int GetHashCode() {
        unchecked {
          // Multiplying worldNr by 397 keeps swapped pairs apart: 1-2 hashes to 397^2 = 399, while
          // 2-1 hashes to 794^1 = 795.
          return ((int)worldNr*397) ^ ((int)levelNr);
        }
      }

      public int CompareTo(WorldLevelId other) {
        int cmp = worldNr.CompareTo(other.worldNr);
        return cmp != 0 ? cmp : levelNr.CompareTo(other.levelNr);
      }

      #endregion

      public static bool operator <(WorldLevelId lhs, WorldLevelId rhs) { return lhs.CompareTo(rhs) < 0; }
      public static bool operator >(WorldLevelId lhs, WorldLevelId rhs) { return lhs.CompareTo(rhs) > 0; }
      public static bool operator <=(WorldLevelId lhs, WorldLevelId rhs) { return lhs.CompareTo(rhs) <= 0; }
      public static bool operator >=(WorldLevelId lhs, WorldLevelId rhs) { return lhs.CompareTo(rhs) >= 0; }
      /// <summary>
      /// Going through CompareTo agrees with Equals, because both compare the same two fields.
      /// </summary>
      public static bool operator ==(WorldLevelId lhs, WorldLevelId rhs) { return lhs.CompareTo(rhs) == 0; }
      public static bool operator !=(WorldLevelId lhs, WorldLevelId rhs) { return lhs.CompareTo(rhs) != 0; }

      public override string ToString() {
        return $"{worldNr}-{levelNr}";
      }
    }
    
    /// <summary>
    /// Stores the last finished mission type as its int code, with -1 written for None, and is
    /// created lazily on first use.
    /// </summary>
    readonly LazyVal<PrefVal<Option<MissionType>>> _lastMissionType = F.lazy(() => PrefVal.player.custom(
        "last_mission", Option<MissionType>.None,
        missionOpt => missionOpt.fold(-1, mission => (int) mission).ToString(),
        j => {
          // Any text that does not parse, or any code not defined in MissionType, reads back as
          // None.
          return F.some(j.parseInt().rightValue.flatMap(code => Enum.IsDefined(typeof(MissionType), code) ? F.some((MissionType) code) : Option<MissionType>.None));
        }));

    PrefVal<Option<MissionType>> lastMissionType => _lastMissionType.strict;
    /// <summary>
    /// The persisted current mission, read and written through MissionDataWithDescRW; None means a
    /// new one must be chosen.
    /// </summary>
    readonly LazyVal<PrefVal<Option<MissionDataWithDesc>>> _currentMission = F.lazy(() =>
      PrefVal.player.opt<MissionDataWithDesc>("current_mission",  Option<MissionDataWithDesc>.None, new MissionDataWithDescRW()));
    
    /* Initialize missions. Use contents of current missions container for this. */
    public Option<MissionDataWithDesc> currentMission(
      PlayerMissions.WorldLevelId topLevelUnlocked, ICollection<WorldModel> worlds
    ) {
      var currentMission = _currentMission.strict.value;
      if (currentMission.isNone) {
        // The funnel is tried first, and the random pool is used only when it yields None.
        var mission = nextFunnelMission(topLevelUnlocked, worlds) || randomMission(topLevelUnlocked, worlds);

        if (Log.d.isInfo()) {
          Log.d.info($"_currentMission.value {_currentMission.strict.value} , mission {mission}");
        }
        // A None result is stored too, so the next call searches again.
        _currentMission.strict.value = mission;
        return mission;
      }
      return currentMission;
    }

    public void resetMission() {
      // Runs only when a mission is stored; its type becomes lastMissionType so that randomMission
      // avoids repeating it.
      foreach (var cm in _currentMission.strict.value) {
        lastMissionType.value = F.some(cm.data.type);
      }
      _currentMission.strict.value = Option<MissionDataWithDesc>.None;
    }

    /// <summary>
    /// True only for a mission tied to a world's puzzle level while that world is unlocked and
    /// still lacks puzzle parts.
    /// </summary>
    static bool skipMissionForPuzzleLevel(MissionData data, ICollection<WorldModel> worlds) =>
    data.missionLevel.isSome && data.missionLevel.get.levelId == EndlessLevel.PUZZLE_LEVEL &&
    worlds.Any(world => world.worldNr == data.missionLevel.get.worldNr && world.isUnlocked.value && !world.binding.allPuzzlePartsCollected());

    Option<MissionDataWithDesc> nextFunnelMission(
      PlayerMissions.WorldLevelId topLevelUnlocked, ICollection<WorldModel> worlds
    ) {
      // Walks the ordered funnel from the persisted counter. The counter is incremented before the
      // eligibility checks, so skipped entries are consumed for good.
      while (missionFunnel.Length > DrasatorPrefs.instance.missionFunnelMissonsCompleted.value) {
        var mission = missionFunnel[DrasatorPrefs.instance.missionFunnelMissonsCompleted.value];
        var data = mission.data;
        DrasatorPrefs.instance.missionFunnelMissonsCompleted.value++;

        if (!data.inBounds(topLevelUnlocked)) continue;

        if (data.type == MissionType.CompleteHighestLevel) {
          if (topLevelUnlocked.worldNr != 1) continue;
          // Because the counter is already incremented, entry i needs the top level in world 1 to
          // be i+1; e.g. entry 2 needs 1-3.
          if (topLevelUnlocked.levelNr != DrasatorPrefs.instance.missionFunnelMissonsCompleted.value) continue;
        }
        
        if (skipMissionForPuzzleLevel(data, worlds)) continue;
        
        return missionDataWithDesc(topLevelUnlocked, mission).some();
      }

      return F.none<MissionDataWithDesc>();
    }
    
    Option<MissionDataWithDesc> randomMission(PlayerMissions.WorldLevelId topLevelUnlocked, ICollection<WorldModel> worlds) {
      // Keeps enabled in-bounds missions and drops CompleteHighestLevel when the top level is
      // endless. It also drops missions whose level is above the top unlocked level (missions
      // without a level pass) and blocked puzzle missions.
      var validMissions = missions
        .Where(mission => mission.isEnabled && mission.data.inBounds(topLevelUnlocked) && 
                          (mission.data.type != MissionType.CompleteHighestLevel || topLevelUnlocked.levelId!=EndlessLevel.ENDLESS_LVL) &&
                          mission.data.missionLevel.fold(true, lvl => topLevelUnlocked >= lvl) &&
                          !skipMissionForPuzzleLevel(mission.data, worlds)
        ).ToList();

      // A type is drawn first and then a mission of that type, so each distinct type is equally
      // likely whatever its mission count. When there is more than one type, the last finished
      // type is excluded; e.g. types A and B with last A leave only B.
      var randomMissionType = validMissions.Select(m => m.data.type).Distinct().mapVal(
        types => {
          if (types.Count() > 1) {
            foreach (var type in lastMissionType.value) return types.ToList().Where(t => t != type);    
          }
          return types;
        }
      ).ToArray().random();

      foreach (var type in randomMissionType) {
        var unsorted = validMissions.Where(m => m.data.type == type).ToArray();
        // Returns on the first pass; the loop only unwraps the Option, which is None when no
        // mission is valid.
        return unsorted.random().map(rnd => missionDataWithDesc(topLevelUnlocked, rnd));
      }
      return Option<MissionDataWithDesc>.None;
    }

    MissionDataWithDesc missionDataWithDesc(WorldLevelId topLevelUnlocked, MissionDataEditor mission) {
      // Stays empty for a mission without a level unless it is CompleteHighestLevel, which
      // describes the top unlocked level.
      var desc = "";
      if (mission.data.type == MissionType.CompleteHighestLevel)
        desc = getAddedDescription(topLevelUnlocked);
      else
        foreach (var level in mission.data.missionLevel)
          desc = getAddedDescription(level);
      return new MissionDataWithDesc(mission, desc);
    }

    string getAddedDescription(WorldLevelId level) {
      // worldNr is 1-based and indexes worldNames at worldNr-1, e.g. world 3 reads worldNames[2];
      // the body runs only when get yields a name.
      foreach (var worldString in worldNames.get((int) level.worldNr - 1)) {
        if (level.levelId == EndlessLevel.ENDLESS_LVL)
          return $" {worldString} Endless Level";
        else if (level.levelId == EndlessLevel.PUZZLE_LEVEL)
          return $" {worldString} Puzzle Level";
        else return $" {worldString} Level {level.levelNr}";
      }

      // Reached when no world name was found, so the description is left empty.
      return "";
    }
  }

}
