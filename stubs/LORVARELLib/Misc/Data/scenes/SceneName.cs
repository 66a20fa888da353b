// Stand-in for the outside library's SceneName: the name of a scene to load.
using System;

namespace com.beltelor.LORVARELLib.Data.scenes {
  [Serializable]
  public struct SceneName {
    public readonly string name;

    public SceneName(string name) { this.name = name; }
  }
}
