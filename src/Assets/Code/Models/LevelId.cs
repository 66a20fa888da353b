namespace Assets.Code.Models {
  /// <summary>
  /// Zero-based index of a level in its world. LevelNumber is the same level counted from one.
  /// </summary>
  public struct LevelId {
    public readonly int value;
    public LevelId(int value) { this.value = value; }

    public static implicit operator LevelId(LevelNumber n) => new LevelId(n.value - 1);
    public static bool operator ==(LevelId a, LevelId b) => a.value == b.value;
    public static bool operator !=(LevelId a, LevelId b) => a.value != b.value;
    public static bool operator ==(LevelId a, LevelNumber b) => a == (LevelId) b;
    public static bool operator !=(LevelId a, LevelNumber b) => a != (LevelId) b;
    public override bool Equals(object obj) => obj is LevelId l && l.value == value;
    public override int GetHashCode() => value;
    public override string ToString() => $"{nameof(LevelId)}({value})";
  }

  /// <summary>
  /// One-based level number, as shown to the player and used in labels.
  /// </summary>
  public struct LevelNumber {
    public readonly int value;
    public LevelNumber(int value) { this.value = value; }

    public static implicit operator LevelNumber(LevelId id) => new LevelNumber(id.value + 1);
    public override string ToString() => $"{nameof(LevelNumber)}({value})";
  }
}
