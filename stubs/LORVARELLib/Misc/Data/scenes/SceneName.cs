// Stand-in for the outside library's SceneName: the name of a scene to load.
using System;

namespace com.beltelor.LORVARELLib.Data.scenes {
  [Serializable]
  public struct SceneName : IEquatable<SceneName> {
    public readonly string name;

    public SceneName(string name) { this.name = name; }

    public bool Equals(SceneName other) => name == other.name;
    public override bool Equals(object obj) => obj is SceneName s && Equals(s);
    public override int GetHashCode() => name?.GetHashCode() ?? 0;
    public override string ToString() => $"{nameof(SceneName)}({name})";
  }
}
