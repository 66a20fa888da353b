// Stand-in for the Unity engine: scenes (in memory), NetworkReader/NetworkWriter, AudioMixerGroup and FormerlySerializedAs.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement {
  public enum LoadSceneMode { Single }

  public struct Scene {
    public string name { get; internal set; }
    /// The root objects of the scene (objects kept with DontDestroyOnLoad are in none).
    public GameObject[] GetRootGameObjects() =>
      Engine.objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray();
  }

  /// One active scene at a time; LoadScene switches on the next frame, destroying the objects not kept.
  public static class SceneManager {
    static Scene active = new Scene { name = "Main" };
    static Scene? pending;
    public static event Action<Scene, LoadSceneMode> sceneLoaded;

    public static Scene GetActiveScene() => active;
    public static void LoadScene(int buildIndex) => LoadScene("Scene" + buildIndex);
    public static void LoadScene(string name) => pending = new Scene { name = name };

    internal static void loadPending() {
      if (pending == null) return;
      var previous = active;
      active = pending.Value;
      pending = null;
      foreach (var root in previous.GetRootGameObjects()) Engine.destroyNow(root);
      sceneLoaded?.Invoke(active, LoadSceneMode.Single);
    }
    internal static void reset() { active = new Scene { name = "Main" }; pending = null; }
  }
}

namespace UnityEngine.Networking {
  /// Writes primitives little-endian to a growing buffer.
  public class NetworkWriter {
    readonly MemoryStream stream = new MemoryStream();
    readonly BinaryWriter w;
    public NetworkWriter() { w = new BinaryWriter(stream); }
    public void Write(uint v) => w.Write(v);
    public byte[] ToArray() => stream.ToArray();
  }

  /// Reads what NetworkWriter wrote.
  public class NetworkReader {
    readonly BinaryReader r;
    public NetworkReader(byte[] buffer) { r = new BinaryReader(new MemoryStream(buffer)); }
    public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }
    public uint ReadUInt32() => r.ReadUInt32();
  }
}

namespace UnityEngine.Audio {
  public class AudioMixerGroup : Object {
  }
}

namespace UnityEngine.Serialization {
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
  public sealed class FormerlySerializedAsAttribute : Attribute {
    public FormerlySerializedAsAttribute(string oldName) { }
  }
}
