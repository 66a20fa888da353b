// Stand-in for the Unity engine: Debug, PlayerPrefs, Application, Handheld, Input and the script attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public enum LogType { Error, Warning, Log, Exception }

  /// Logs are printed and recorded in Debug.logs, which tests read.
  public static class Debug {
    public static readonly List<(LogType type, string message)> logs = new List<(LogType type, string message)>();
    public static bool isDebugBuild { get; set; } = true;
    static void log(LogType type, object message, Object context) {
      var text = message?.ToString() ?? "Null";
      logs.Add((type, text));
      Console.WriteLine($"[{type}] {text}");
    }
    public static void Log(object message, Object context = null) => log(LogType.Log, message, context);
    public static void LogWarning(object message, Object context = null) => log(LogType.Warning, message, context);
    public static void LogError(object message, Object context = null) => log(LogType.Error, message, context);
    public static void LogException(Exception exception, Object context = null) => log(LogType.Exception, exception, context);
  }

  /// Preferences kept in memory.
  public static class PlayerPrefs {
    static readonly Dictionary<string, object> values = new Dictionary<string, object>();
    public static void SetInt(string key, int value) => values[key] = value;
    public static void SetFloat(string key, float value) => values[key] = value;
    public static void SetString(string key, string value) => values[key] = value;
    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
    public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static bool HasKey(string key) => values.ContainsKey(key);
    public static void DeleteAll() => values.Clear();
  }

  public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
  public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

  /// Application state; tests may set platform, isEditor and internetReachability.
  public static class Application {
    public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
    public static bool isEditor { get; set; }
    public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    /// <summary>
    /// Settable here, with a fixed default. Unity's is read-only and comes from the player
    /// settings.
    /// </summary>
    public static string version { get; set; } = "1.0";
    public static int targetFrameRate { get; set; } = -1;
    /// No browser here: the URL is not opened.
    public static void OpenURL(string url) { }
    /// Sends OnApplicationQuit; the host ends the run.
    public static void Quit() => Engine.applicationQuit();
  }

  /// Vibrations are counted in Handheld.vibrations.
  public static class Handheld {
    public static int vibrations;
    public static void Vibrate() => vibrations++;
  }

  public enum KeyCode { None = 0, Escape = 27, A = 97, F = 102, R = 114 }

  /// Keys and mouse buttons that tests press for the current frame.
  public static class Input {
    public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    public static readonly HashSet<int> mouseButtons = new HashSet<int>();
    /// <summary>
    /// True in every frame while the key stays in keysDown, until a test removes it. Unity's
    /// GetKeyDown is true only in the frame the key is pressed.
    /// </summary>
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    public static bool GetMouseButton(int button) => mouseButtons.Contains(button);
  }

  [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
  [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute {
    public Type m_Type0;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
  }
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class AddComponentMenu : Attribute {
    public AddComponentMenu(string menuName, int order = 0) { }
  }
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class CreateAssetMenuAttribute : Attribute {
    public string menuName { get; set; }
  }
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines = 3, int maxLines = 3) { } }
}
