// Stand-in for the Unity engine: cameras, renderers, sprites, textures, fog, curves and audio (no drawing).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public enum FogMode { Linear = 1, ExponentialSquared = 3 }

  public static class RenderSettings {
    public static Color fogColor { get; set; }
    public static FogMode fogMode { get; set; }
    public static float fogDensity { get; set; }
    public static float fogStartDistance { get; set; }
    public static float fogEndDistance { get; set; }
    internal static void reset() {
      fogColor = new Color(0.5f, 0.5f, 0.5f); fogMode = FogMode.ExponentialSquared;
      fogDensity = 0.01f; fogStartDistance = 0; fogEndDistance = 300;
    }
    static RenderSettings() { reset(); }
  }

  public enum TransparencySortMode { Default, Orthographic }

  /// A camera sees what lies in its view box (looking along +z, rotation not taken into account).
  public sealed class Camera : Behaviour {
    public float farClipPlane = 1000, nearClipPlane = 0.3f, orthographicSize = 5, fieldOfView = 60, aspect = 16f / 9f, depth;
    public bool orthographic;
    public int cullingMask = -1;
    public TransparencySortMode transparencySortMode;

    /// The first enabled camera tagged "MainCamera", as in the engine.
    public static Camera main => all().FirstOrDefault(c => c.CompareTag("MainCamera"));
    /// The camera rendering right now (set during OnWillRenderObject).
    public static Camera current { get; private set; }
    static IEnumerable<Camera> all() => FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth);

    Vector2 halfSize(float distance) {
      var h = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
      return new Vector2(h * aspect, h);
    }

    /// Whether bounds lie within the view box of this camera.
    internal bool sees(Bounds b) {
      var p = transform.position;
      float zMin = p.z + nearClipPlane, zMax = p.z + farClipPlane;
      if (b.max.z < zMin || b.min.z > zMax) return false;
      var half = halfSize(Mathf.Clamp(b.center.z - p.z, nearClipPlane, farClipPlane));
      return b.max.x >= p.x - half.x && b.min.x <= p.x + half.x && b.max.y >= p.y - half.y && b.min.y <= p.y + half.y;
    }

    /// The render pass of a frame: OnWillRenderObject per camera that draws a renderer.
    internal static void renderAll() {
      var renderers = FindObjectsOfType<Renderer>();
      foreach (var cam in all().ToArray())
        foreach (var r in renderers)
          if (r && r.enabled && r.gameObject.activeInHierarchy && r.drawable && (cam.cullingMask & (1 << r.gameObject.layer)) != 0 && cam.sees(r.bounds)) {
            current = cam;
            foreach (var c in r.gameObject.components.ToArray()) Engine.send(c, "OnWillRenderObject");
            current = null;
          }
    }
  }

  public class Renderer : Component {
    public bool enabled = true;
    public string sortingLayerName = "Default";
    public Material sharedMaterial;
    internal override bool isEnabled => enabled;
    internal virtual bool drawable => true;
    /// Bounds of the drawn content in local space.
    internal virtual Bounds localBounds => new Bounds(Vector3.zero, Vector3.one);
    public Bounds bounds => transform.worldBounds(localBounds);
  }
  public sealed class MeshRenderer : Renderer { }
  public sealed class SpriteRenderer : Renderer {
    public Sprite sprite;
    public Color color = Color.white;
    public bool flipX, flipY;
    internal override bool drawable => sprite != null;
    internal override Bounds localBounds => sprite == null ? new Bounds() : sprite.bounds;
  }
  public sealed class MeshFilter : Component {
    public Mesh sharedMesh;
  }

  public class Material : Object {
  }
  public class Mesh : Object {
  }
  public sealed class Texture2D : Object {
    public int width { get; }
    public int height { get; }
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
  }
  public sealed class Sprite : Object {
    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }
    public Vector2 pivot { get; private set; }
    public float pixelsPerUnit { get; private set; }
    /// Local bounds: the rect in units, placed around the pivot.
    public Bounds bounds {
      get {
        var size = rect.size / pixelsPerUnit;
        return new Bounds((rect.size / 2 - pivot) / pixelsPerUnit, new Vector3(size.x, size.y, 0));
      }
    }
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
      new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
  }

  public static class Gizmos {
    public static void DrawWireCube(Vector3 center, Vector3 size) { }
  }

  [Serializable]
  public struct Keyframe {
    public float time, value, inTangent, outTangent;
  }

  /// A curve through keys, evaluated with Hermite interpolation between them.
  [Serializable]
  public class AnimationCurve {
    public Keyframe[] keys;
    public float Evaluate(float time) {
      if (keys.Length == 0) return 0;
      if (time <= keys[0].time) return keys[0].value;
      for (var i = 1; i < keys.Length; i++) {
        Keyframe a = keys[i - 1], b = keys[i];
        if (time > b.time) continue;
        float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
        return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
          + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
      }
      return keys[keys.Length - 1].value;
    }
  }

  public sealed class AudioClip : Object {
    /// The length in seconds the clip's asset holds, set as scene data.
    public float length;
  }

  /// Plays clips in time: isPlaying until the clip's length has passed (or forever when looping).
  public sealed class AudioSource : Behaviour {
    public AudioClip clip;
    public float volume = 1, pitch = 1;
    public bool loop, playOnAwake = true;
    public Audio.AudioMixerGroup outputAudioMixerGroup;
    double startedAt = double.NaN;
    public bool isPlaying =>
      !double.IsNaN(startedAt) && clip != null && (loop || Time.unscaledTimeD - startedAt < clip.length / Math.Max(pitch, 1e-3f));
    public void Play() => startedAt = Time.unscaledTimeD;
    public void Stop() => startedAt = double.NaN;
    public void Pause() => startedAt = double.NaN;
    public void PlayOneShot(AudioClip c, float volumeScale = 1) { }
    void Awake() { if (playOnAwake && clip != null) Play(); }
  }
}
