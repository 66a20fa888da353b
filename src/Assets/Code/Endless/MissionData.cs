using System;
using System.IO;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using WorldLevelId = Assets.Code.Endless.PlayerMissions.WorldLevelId;

namespace Assets.Code.Endless {
  /// <summary>
  /// A mission: what to do (type and goal), the level it is tied to if any, and the range of the
  /// player's top unlocked level in which it is offered.
  /// </summary>
  public struct MissionData {
    public readonly MissionType type;
    /// <summary>
    /// Coins, object id, meters or seconds, by type.
    /// </summary>
    public readonly int goal;
    public readonly Option<WorldLevelId> missionLevel;
    public readonly WorldLevelId minLevel;
    public readonly Option<WorldLevelId> maxLevel;

    public MissionData(
      MissionType type, int goal, Option<WorldLevelId> missionLevel, WorldLevelId minLevel, Option<WorldLevelId> maxLevel
    ) {
      this.type = type;
      this.goal = goal;
      this.missionLevel = missionLevel;
      this.minLevel = minLevel;
      this.maxLevel = maxLevel;
    }

    /// <summary>
    /// Offered only while the top unlocked level is within [minLevel, maxLevel].
    /// </summary>
    public bool inBounds(WorldLevelId topLevelUnlocked) =>
      topLevelUnlocked >= minLevel && maxLevel.fold(true, max => topLevelUnlocked <= max);

    public override string ToString() =>
      $"{nameof(MissionData)}[{type}, {nameof(goal)}: {goal}, {nameof(missionLevel)}: {missionLevel}, {minLevel}..{maxLevel}]";
  }

  /// <summary>
  /// A mission as set up in the inspector.
  /// </summary>
  [Serializable]
  public class MissionDataEditor {
    public bool isEnabled = true;
    public string description;
    public MissionType type;
    public int goal;
    public bool hasMissionLevel;
    public WorldLevelId missionLevel;
    public WorldLevelId minLevel = new WorldLevelId(1, 1);
    public bool hasMaxLevel;
    public WorldLevelId maxLevel;

    public MissionData data => new MissionData(
      type, goal,
      hasMissionLevel ? F.some(missionLevel) : F.none<WorldLevelId>(),
      minLevel,
      hasMaxLevel ? F.some(maxLevel) : F.none<WorldLevelId>()
    );

    public override string ToString() => $"{description} ({data})";
  }

  /// <summary>
  /// A picked mission with its full text: the editor's description and where to do it.
  /// </summary>
  public class MissionDataWithDesc {
    public readonly MissionData data;
    public readonly string description;

    public MissionDataWithDesc(MissionData data, string description) {
      this.data = data;
      this.description = description;
    }

    public MissionDataWithDesc(MissionDataEditor editor, string addedDescription)
      : this(editor.data, editor.description + addedDescription) {}

    /// <summary>
    /// Completing the highest level belongs to the world of the highest level; others to the
    /// world of their level.
    /// </summary>
    public bool isMissionForWorld(uint worldNr, WorldLevelId highestLevel) =>
      data.type == MissionType.CompleteHighestLevel
        ? highestLevel.worldNr == worldNr
        : data.missionLevel.exists(l => l.worldNr == worldNr);

    /// <summary>
    /// A mission without a level can be done on any level.
    /// </summary>
    public bool isMissionForWorldLevel(WorldLevelId current, WorldLevelId highestLevel) =>
      data.type == MissionType.CompleteHighestLevel
        ? current == highestLevel
        : data.missionLevel.fold(true, l => l == current);

    public override string ToString() => $"{nameof(MissionDataWithDesc)}[{description}, {data}]";
  }

  public class MissionDataWithDescRW : ISerializedRW<MissionDataWithDesc> {
    public byte[] serialize(MissionDataWithDesc m) {
      var stream = new MemoryStream();
      using (var w = new BinaryWriter(stream)) {
        w.Write((int) m.data.type);
        w.Write(m.data.goal);
        writeOpt(w, m.data.missionLevel);
        w.Write(m.data.minLevel.serialize());
        writeOpt(w, m.data.maxLevel);
        w.Write(m.description ?? "");
      }
      return stream.ToArray();
    }

    public Option<MissionDataWithDesc> deserialize(byte[] bytes) => F.doTry(() => {
      using (var r = new BinaryReader(new MemoryStream(bytes))) {
        var type = (MissionType) r.ReadInt32();
        var goal = r.ReadInt32();
        var missionLevel = readOpt(r);
        var minLevel = readLevel(r);
        var maxLevel = readOpt(r);
        var data = new MissionData(type, goal, missionLevel, minLevel, maxLevel);
        return new MissionDataWithDesc(data, r.ReadString());
      }
    }).value;

    static void writeOpt(BinaryWriter w, Option<WorldLevelId> level) {
      w.Write(level.isSome);
      foreach (var l in level) w.Write(l.serialize());
    }

    static WorldLevelId readLevel(BinaryReader r) => WorldLevelId.deserialize(r.ReadBytes(8)).getOrThrow;

    static Option<WorldLevelId> readOpt(BinaryReader r) =>
      r.ReadBoolean() ? F.some(readLevel(r)) : F.none<WorldLevelId>();
  }
}
