// Stand-in for the Unity engine: scenes (in memory), NetworkReader/NetworkWriter, AudioMixerGroup and FormerlySerializedAs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine.SceneManagement {
  public enum LoadSceneMode { Single, Additive }

  public struct Scene {
    public int buildIndex { get; internal set; }
    public string name { get; internal set; }
    /// The root objects of the scene (objects kept with DontDestroyOnLoad are in none).
    public GameObject[] GetRootGameObjects() =>
      Engine.objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray();
  }

  /// One active scene at a time; LoadScene switches on the next frame, destroying the objects not kept.
  public static class SceneManager {
    /// Scene names by build index; tests may fill it.
    public static readonly List<string> scenesInBuild = new List<string>();
    static Scene active = new Scene { buildIndex = 0, name = "Main" };
    static Scene? pending;
    internal static double loadedAt;
    public static event Action<Scene, LoadSceneMode> sceneLoaded;
    public static event Action<Scene, Scene> activeSceneChanged;

    public static Scene GetActiveScene() => active;
    public static void LoadScene(int buildIndex) =>
      pending = new Scene { buildIndex = buildIndex, name = buildIndex < scenesInBuild.Count ? scenesInBuild[buildIndex] : "Scene" + buildIndex };
    public static void LoadScene(string name) => pending = new Scene { buildIndex = scenesInBuild.IndexOf(name), name = name };

    internal static void loadPending() {
      if (pending == null) return;
      var previous = active;
      active = pending.Value;
      pending = null;
      foreach (var root in previous.GetRootGameObjects()) Engine.destroyNow(root);
      loadedAt = Time.timeD;
      activeSceneChanged?.Invoke(previous, active);
      sceneLoaded?.Invoke(active, LoadSceneMode.Single);
    }
    internal static void reset() { active = new Scene { buildIndex = 0, name = "Main" }; pending = null; loadedAt = 0; }
  }
}

namespace UnityEngine.Networking {
  /// Writes primitives little-endian to a growing buffer; strings as a UInt16 byte count and UTF-8.
  public class NetworkWriter {
    readonly MemoryStream stream = new MemoryStream();
    readonly BinaryWriter w;
    public NetworkWriter() { w = new BinaryWriter(stream); }
    public short Position => (short) stream.Position;
    public void Write(byte v) => w.Write(v);
    public void Write(sbyte v) => w.Write(v);
    public void Write(bool v) => w.Write(v);
    public void Write(short v) => w.Write(v);
    public void Write(ushort v) => w.Write(v);
    public void Write(int v) => w.Write(v);
    public void Write(uint v) => w.Write(v);
    public void Write(long v) => w.Write(v);
    public void Write(ulong v) => w.Write(v);
    public void Write(float v) => w.Write(v);
    public void Write(double v) => w.Write(v);
    public void Write(string v) { var b = Encoding.UTF8.GetBytes(v ?? ""); w.Write((ushort) b.Length); w.Write(b); }
    public byte[] ToArray() => stream.ToArray();
  }

  /// Reads what NetworkWriter wrote.
  public class NetworkReader {
    readonly BinaryReader r;
    readonly MemoryStream stream;
    public NetworkReader(byte[] buffer) { stream = new MemoryStream(buffer); r = new BinaryReader(stream); }
    public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }
    public uint Position => (uint) stream.Position;
    public int Length => (int) stream.Length;
    public byte ReadByte() => r.ReadByte();
    public sbyte ReadSByte() => r.ReadSByte();
    public bool ReadBoolean() => r.ReadBoolean();
    public short ReadInt16() => r.ReadInt16();
    public ushort ReadUInt16() => r.ReadUInt16();
    public int ReadInt32() => r.ReadInt32();
    public uint ReadUInt32() => r.ReadUInt32();
    public long ReadInt64() => r.ReadInt64();
    public ulong ReadUInt64() => r.ReadUInt64();
    public float ReadSingle() => r.ReadSingle();
    public double ReadDouble() => r.ReadDouble();
    public string ReadString() => Encoding.UTF8.GetString(r.ReadBytes(r.ReadUInt16()));
  }
}

namespace UnityEngine.Audio {
  public class AudioMixerGroup : Object {
  }
}

namespace UnityEngine.Serialization {
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
  public sealed class FormerlySerializedAsAttribute : Attribute {
    public string oldName { get; }
    public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
  }
}
